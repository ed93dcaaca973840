/*
 * Holds a paged list of branches. BranchList wraps a Branches list with its PageContext, and each
 * Branches entry describes one branch with contact, tax, numbering-group and address data; both
 * classes carry fixed ModuleName and ObjectName strings.
 */
using System.Collections.Generic;
using ZALDENO;
namespace ZALDENO.ZOHO
{
	public class BranchList
	{
		public string ModuleName = "branches";

		public string ObjectName = "branches";

		/// <summary>
		/// Starts branches as an empty list, so code reading a freshly constructed instance can
		/// enumerate it without a null check.
		/// </summary>
		public BranchList()
		{
			branches = new List<Branches>();
		}

		public string ErrorMessage { get; set; }

		public List<Branches> branches { get; set; }

		public PageContext page_context { get; set; }
	}

	public class Branches
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string branch_id { get; set; }

		public string branch_name { get; set; }

		public string contact_name { get; set; }

		public string email { get; set; }

		public string fax { get; set; }

		public string phone { get; set; }

		public string tax_reg_no { get; set; }

		public string tax_settings_id { get; set; }

		public string website { get; set; }

		/// <summary>
		/// Plain bool rather than bool?, so these flags can only be true or false and cannot record
		/// that a value was never set.
		/// </summary>
		public bool is_branch_active { get; set; }

		public bool is_primary_branch { get; set; }

		public string autonumbergenerationgroup_id { get; set; }

		public string autonumbergenerationgroup_name { get; set; }

		public Address address { get; set; }

		public string ModuleName = "branches/editpage";

		public string ObjectName = "branch";
	}
}
