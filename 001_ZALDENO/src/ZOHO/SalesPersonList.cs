/*
 * Holds the shapes that Zoho's salesperson answers are read into. SalesPersonList wraps one page
 * with its paging block, and SalesPerson carries an id and a name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZALDENO.ZOHO
{
	public class SalesPersonList
	{
		public string ModuleName = "salespersons";

		/// <summary>
		/// The name of the list property (read by ZU); Zoho's JSON key is "salespersons".
		/// </summary>
		public string ObjectName = "lstSalesPerson";

		public SalesPersonList()
		{
			lstSalesPerson = new List<SalesPerson>();
		}

		public string ErrorMessage { get; set; }

		/// <summary>
		/// The attribute ties the JSON key to this property, so renaming the property needs
		/// ObjectName changed to match, but not the key.
		/// </summary>
		[JsonProperty("salespersons")]
		public List<SalesPerson> lstSalesPerson { get; set; }

		public PageContext page_context { get; set; }
	}

	public class SalesPerson
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string salesperson_id { get; set; }
		public string salesperson_name { get; set; }

		public string ModuleName = "salespersons";

		public string ObjectName = "salesperson";
	}
}
