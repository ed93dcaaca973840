/*
 * Zoho bills are held in two shapes: BillList holds a page of Bill items with a paging block, and
 * each Bill carries a bill's header, amounts, taxes, TDS and TCS, addresses and custom fields.
 * ModuleName and ObjectName are plain fields, plural on the list and singular on an item.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class BillList
	{
		public string ModuleName = "bills";

		public string ObjectName = "bills";

		/// <summary>
		/// Starts empty, so a new BillList has zero bills, not null.
		/// </summary>
		public BillList()
		{
			bills = new List<Bill>();
		}

		public string ErrorMessage { get; set; }

		public List<Bill> bills { get; set; }

		public PageContext page_context { get; set; }
	}

	public class Bill
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string bill_id { get; set; }
		public string bill_number { get; set; }
		public string status { get; set; }
		/// <summary>
		/// date and due_date are kept as the text sent, and only created_time and
		/// last_modified_time are parsed into DateTime?, null when absent.
		/// </summary>
		public string date { get; set; }
		public string due_date { get; set; }
		public string payment_terms_label { get; set; }
		public string vendor_id { get; set; }
		public string vendor_name { get; set; }
		public string reference_number { get; set; }
		public string branch_name { get; set; }
		/// <summary>
		/// Money fields are double, so an absent value reads as 0 and cannot be told from a real 0.
		/// </summary>
		public double total { get; set; }
		public double balance { get; set; }
		public double amount_applied { get; set; }
		public string source_of_supply { get; set; }
		public string currency_code { get; set; }
		public string currency_symbol { get; set; }
		public double exchange_rate { get; set; }
		/// <summary>
		/// Nullable, so an answer without the flag leaves it null rather than false.
		/// </summary>
		public bool? is_inclusive_tax { get; set; }
		public List<LineItem> line_items { get; set; }
		public List<Tax> taxes { get; set; }
		public Address billing_address { get; set; }
		public Address shipping_address { get; set; }
		public string notes { get; set; }
		public string gst_treatment { get; set; }
		public string gst_no { get; set; }
		public List<CustomField> custom_fields { get; set; }
		/// <summary>
		/// discount and the TDS and TCS percents are text, unlike discount_amount, tds_amount and
		/// tcs_amount, which are numbers.
		/// </summary>
		public string discount { get; set; }
		public double discount_amount { get; set; }
		public string discount_account_id { get; set; }
		public double tds_amount { get; set; }
		public string tds_tax_name { get; set; }
		public string tds_tax_id { get; set; }
		public string tds_percent { get; set; }
		public double tcs_amount { get; set; }
		public string tcs_tax_name { get; set; }
		public string tcs_tax_id { get; set; }
		public string tcs_percent { get; set; }
		public double shipping_charge { get; set; }
		public string shipping_charge_tax_percentage { get; set; }
		public double adjustment { get; set; }
		public double sub_total { get; set; }
		public double tax_total { get; set; }
		public DateTime? created_time { get; set; }
		public DateTime? last_modified_time { get; set; }

		public string ModuleName = "bills";

		public string ObjectName = "bill";
	}
}
