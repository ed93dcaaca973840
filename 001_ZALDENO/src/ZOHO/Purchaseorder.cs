/*
 * Holds three record shapes with no list wrapper: a purchase order, a package and a transfer
 * order. Each one carries its number, date, status and LineItem lines. Each also pairs a
 * ModuleName path segment with the ObjectName key of one record. Package is also the entry type of
 * Salesorder.packages.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class Purchaseorder
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string purchaseorder_id { get; set; }
		public string purchaseorder_number { get; set; }
		public string date { get; set; }
		public string status { get; set; }
		public string vendor_name { get; set; }
		public string delivery_customer_name { get; set; }
		public string reference_number { get; set; }
		public string payment_terms_label { get; set; }
		public double sub_total { get; set; }
		public double discount_amount { get; set; }
		public double total { get; set; }
		public List<LineItem> line_items { get; set; }
		public List<CustomField> custom_fields { get; set; }
		/// <summary>
		/// Only a billing address is read here. A purchase order answer's shipping address, if
		/// sent, is not kept.
		/// </summary>
		public Address billing_address { get; set; }

		public string ModuleName = "purchaseorders";

		public string ObjectName = "purchaseorder";
	}

	public class Package
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string package_id { get; set; }
		public string package_number { get; set; }
		public string date { get; set; }
		public string status { get; set; }
		public string salesorder_number { get; set; }
		public string customer_name { get; set; }
		/// <summary>
		/// Lines reuse LineItem, so each starts with an empty discounts list. Missing doubles such
		/// as quantity read 0.
		/// </summary>
		public List<LineItem> line_items { get; set; }

		public string ModuleName = "packages";

		public string ObjectName = "package";
	}

	public class TransferOrder
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		/// <summary>
		/// ObjectName here is "transfer_order" with an underscore while ModuleName is
		/// "transferorders". Neither string can be derived from the other, so change both together
		/// with the API.
		/// </summary>
		public string transfer_order_id { get; set; }
		public string transfer_order_number { get; set; }
		public string date { get; set; }
		public string status { get; set; }
		public string from_warehouse_name { get; set; }
		public string to_warehouse_name { get; set; }
		public List<LineItem> line_items { get; set; }

		public string ModuleName = "transferorders";

		public string ObjectName = "transfer_order";
	}
}
