/*
 * Models for Zoho's warehouse settings: a page of warehouses with its paging context, and one
 * warehouse with its stock, batches and serial numbers.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class WarehouseList
	{
		/// <summary>
		/// Kept as public fields, since ZohoAPI reads ModuleName and ObjectName through GetField,
		/// which looks up fields only.
		/// </summary>
		public string ModuleName = "settings/warehouses";

		public string ObjectName = "warehouses";

		public WarehouseList()
		{
			warehouses = new List<Warehouse>();
		}

		public string ErrorMessage { get; set; }

		public List<Warehouse> warehouses { get; set; }

		public PageContext page_context { get; set; }
	}

	public class Warehouse
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string warehouse_id { get; set; }
		public string warehouse_name { get; set; }
		public double initial_stock { get; set; }
		public double? initial_stock_rate { get; set; }
		public List<Batches> batches { get; set; }
		public List<string> serial_numbers { get; set; }

		public string ModuleName = "settings/warehouses";

		/// <summary>
		/// Read takes the answer's "warehouse" object as this record when the answer holds one
		/// there.
		/// </summary>
		public string ObjectName = "warehouse";
	}
}
