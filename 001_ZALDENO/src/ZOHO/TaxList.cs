using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class TaxList
	{
		public string ModuleName = "settings/taxes";

		public string ObjectName = "taxes";

		public TaxList()
		{
			taxes = new List<Tax>();
		}

		public string ErrorMessage { get; set; }

		public List<Tax> taxes { get; set; }

		public PageContext page_context { get; set; }
	}

	/// <summary>
	/// A tax of the organisation's settings and, with the same members, a tax line of a document.
	/// </summary>
	public class Tax
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string tax_id { get; set; }
		public string tax_name { get; set; }
		public double tax_percentage { get; set; }
		public double tax_amount { get; set; }
		public string tax_specific_type { get; set; }
		public bool is_selected { get; set; }

		public string ModuleName = "settings/taxes";

		public string ObjectName = "tax";
	}

	/// <summary>
	/// A tax group (GET settings/taxgroups/{tax_group_id}) and the taxes it is made of.
	/// </summary>
	public class TaxGroup
	{
		public TaxGroup()
		{
			taxes = new List<Tax>();
		}

		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public List<Tax> taxes { get; set; }

		public string ModuleName = "settings/taxgroups/{tax_group_id}";

		public string ObjectName = "tax_group";
	}
}
