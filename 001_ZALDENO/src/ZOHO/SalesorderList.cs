/*
 * Holds the shapes that Zoho's sales order answers are read into. SalesorderList wraps one page of
 * orders with its paging block, and Salesorder carries one order with its lines, packages, custom
 * fields and addresses. ObjectName is "salesorders" for a page and "salesorder" for one record.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class SalesorderList
	{
		public string ModuleName = "salesorders";

		public string ObjectName = "salesorders";

		public SalesorderList()
		{
			salesorders = new List<Salesorder>();
		}

		public string ErrorMessage { get; set; }

		public List<Salesorder> salesorders { get; set; }

		public PageContext page_context { get; set; }
	}

	public class Salesorder
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string salesorder_id { get; set; }
		public string salesorder_number { get; set; }
		public string date { get; set; }
		public string status { get; set; }
		public string customer_id { get; set; }
		public string customer_name { get; set; }
		public string reference_number { get; set; }
		public double sub_total { get; set; }
		public double discount_amount { get; set; }
		public double total { get; set; }
		public List<LineItem> line_items { get; set; }
		/// <summary>
		/// Entries use the Package class, so any change to Package also changes how these entries
		/// are read.
		/// </summary>
		public List<Package> packages { get; set; }
		public List<CustomField> custom_fields { get; set; }
		public Address billing_address { get; set; }
		public Address shipping_address { get; set; }

		public string ModuleName = "salesorders";

		public string ObjectName = "salesorder";
	}
}
