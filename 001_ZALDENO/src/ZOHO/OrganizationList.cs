/*
 * Holds the shapes that Zoho's organisation answers are read into. OrganizationList wraps the
 * organisations with a paging block, and Organization carries one with its address, plan and
 * custom fields. Its OrganizationId lets the program override Zoho's id.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class OrganizationList
	{
		public string ModuleName = "organizations";

		public string ObjectName = "organizations";

		public OrganizationList()
		{
			organizations = new List<Organization>();
		}

		public string ErrorMessage { get; set; }

		public List<Organization> organizations { get; set; }

		public PageContext page_context { get; set; }
	}

	/// <summary>
	/// A Zoho organisation (GET organizations/{organization_id}).
	/// </summary>
	public class Organization
	{
		public string ErrorMessage { get; set; }

		private string _OrganizationId;

		/// <summary>
		/// Set by the program; until then Zoho's own organization_id.
		/// </summary>
		public string OrganizationId
		{
			// Example: with nothing set and organization_id "600" from Zoho, the getter returns
			// "600". After setting "A1" it returns "A1", and setting null again restores the
			// fallback.
			get { return _OrganizationId ?? organization_id; }
			set { _OrganizationId = value; }
		}

		public string OrganizationName { get; set; }

		public string organization_id { get; set; }
		public string name { get; set; }
		public string email { get; set; }
		public string phone { get; set; }
		public string website { get; set; }
		public string plan_name { get; set; }
		public string plan_period { get; set; }
		public Address address { get; set; }
		public List<CustomField> custom_fields { get; set; }

		public string ModuleName = "organizations";

		public string ObjectName = "organization";
	}
}
