/*
 * Address serves two mappings at once. Its lower-case members take Zoho's JSON fields, while the
 * members marked with ModelPropertyAttribute name the columns of the Address table.
 * ContactAddresses wraps one contact's address list, along with the endpoint path and the JSON
 * member name used to read it.
 */
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	/// <summary>
	/// An address in two shapes: Zoho's JSON address (lower-case members) and the local Address
	/// table row (attributed members, written by ZU.SyncOrganization through DX).
	/// </summary>
	[ModelAttribute("Address", true)]
	public class Address : IModel
	{
		/// <summary>
		/// AddressId is the only member whose attribute string begins with "identity" rather than
		/// "insert".
		/// </summary>
		[ModelPropertyAttribute("AddressId", "identity-select-delete-update")]
		public int? AddressId { get; set; }

		[ModelPropertyAttribute("Address1", "insert-select-delete-update")]
		public string Address1 { get; set; }

		[ModelPropertyAttribute("Address2", "insert-select-delete-update")]
		public string Address2 { get; set; }

		[ModelPropertyAttribute("Pincode", "insert-select-delete-update")]
		public int? Pincode { get; set; }

		[ModelPropertyAttribute("CityId", "insert-select-delete-update")]
		public int? CityId { get; set; }

		[ModelPropertyAttribute("StateId", "insert-select-delete-update")]
		public int? StateId { get; set; }

		[ModelPropertyAttribute("CountryId", "insert-select-delete-update")]
		public int? CountryId { get; set; }

		/// <summary>
		/// These members have no ModelPropertyAttribute and carry Zoho's JSON values. zip is text
		/// here while Pincode is int?, so a Zoho zip must be parsed before it can fill the table
		/// row.
		/// </summary>
		public string address_id { get; set; }
		public string attention { get; set; }
		public string address { get; set; }
		public string street_address1 { get; set; }
		public string street_address2 { get; set; }
		public string street2 { get; set; }
		public string city { get; set; }
		public string state { get; set; }
		public string zip { get; set; }
		public string country { get; set; }
		public string phone { get; set; }
		public string fax { get; set; }
	}

	/// <summary>
	/// The extra addresses of a contact (GET contacts/{contact_id}/address).
	/// </summary>
	public class ContactAddresses
	{
		/// <summary>
		/// The "{contact_id}" placeholder must be replaced with the contact's id before the path
		/// can be requested.
		/// </summary>
		public string ModuleName = "contacts/{contact_id}/address";

		/// <summary>
		/// Names the JSON member that holds the list, which matches the addresses property.
		/// </summary>
		public string ObjectName = "addresses";

		public ContactAddresses()
		{
			// The list starts empty rather than null, so an answer with no addresses member reads
			// as a contact with no extra addresses.
			addresses = new List<Address>();
		}

		public string ErrorMessage { get; set; }

		public List<Address> addresses { get; set; }
	}
}
