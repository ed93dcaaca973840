/*
 * Holds the shapes that Zoho's contact answers are read into. ContactList wraps one page of
 * contacts with its paging block, Contact carries one record with its addresses, balances and
 * contact persons, and ContactPerson holds each person's phones and primary flag. The snake_case
 * properties follow the JSON keys, while ModuleName gives the path segment and ObjectName the key
 * that holds a page or one record.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class ContactList
	{
		public string ModuleName = "contacts";

		public string ObjectName = "contacts";

		public ContactList()
		{
			// Starts with an empty list, so code that reads contacts before an answer fills it
			// gets no items instead of null.
			contacts = new List<Contact>();
		}

		public string ErrorMessage { get; set; }

		public List<Contact> contacts { get; set; }

		public PageContext page_context { get; set; }
	}

	public class Contact
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string contact_id { get; set; }
		public string contact_name { get; set; }
		public string company_name { get; set; }
		public string contact_category { get; set; }
		public string first_name { get; set; }
		public string last_name { get; set; }
		public string email { get; set; }
		public string phone { get; set; }
		public string mobile { get; set; }
		public string website { get; set; }
		public string pan_no { get; set; }
		public string gst_no { get; set; }
		public string gst_treatment { get; set; }
		public string tax_treatment { get; set; }
		public string tax_name { get; set; }
		public string pricebook_name { get; set; }
		public string place_of_contact { get; set; }
		public string country_code { get; set; }
		/// <summary>
		/// Nullable, so a contact whose answer has no limit keeps null and is not read as a limit
		/// of zero.
		/// </summary>
		public double? credit_limit { get; set; }
		public double opening_balance_amount { get; set; }
		public double outstanding_receivable_amount { get; set; }
		public double final_receivable_amount { get; set; }
		public double outstanding_payable_amount { get; set; }
		public Address billing_address { get; set; }
		public Address shipping_address { get; set; }
		public List<ContactPerson> contact_persons { get; set; }

		public string ModuleName = "contacts";

		public string ObjectName = "contact";
	}

	public class ContactPerson
	{
		public bool is_primary_contact { get; set; }
		public string phone { get; set; }
		public string mobile { get; set; }
	}
}
