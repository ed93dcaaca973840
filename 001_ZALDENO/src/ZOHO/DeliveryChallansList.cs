/*
 * Holds delivery challan data. DeliveryChallansList wraps a DeliveryChallan list with its
 * PageContext. Each DeliveryChallan holds header fields, customer and tax details, line items,
 * totals, linked invoices, warehouses, e-way bills, custom fields and template data.
 * BooksRelatedList, HeaderContext and NameValueLink are smaller shapes for untyped rows, their
 * header entries and value-with-link pairs. Both challan classes carry fixed ModuleName and
 * ObjectName strings, and ObjectName on the list class equals the name of its collection property.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class DeliveryChallansList
	{
		public string ModuleName = "deliverychallans";

		public string ObjectName = "deliverychallans";

		/// <summary>
		/// Starts deliverychallans as an empty list, so a new instance can be enumerated before any
		/// data is assigned.
		/// </summary>
		public DeliveryChallansList()
		{
			deliverychallans = new List<DeliveryChallan>();
		}

		public List<DeliveryChallan> deliverychallans { get; set; }
		public PageContext page_context { get; set; }
	}

	public class DeliveryChallan
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string deliverychallan_id { get; set; }

		public List<Document> documents { get; set; }

		public string crm_owner_id { get; set; }

		public string crm_custom_reference_id { get; set; }

		public string zcrm_potential_id { get; set; }

		public string zcrm_potential_name { get; set; }

		public string deliverychallan_number { get; set; }

		public string date { get; set; }

		/// <summary>
		/// Flags declared bool? have three states, so null stays distinct from false; the plain
		/// double fields such as exchange_rate and discount instead hold 0 when never set.
		/// </summary>
		public bool? is_pre_gst { get; set; }

		public string invoice_conversion_type { get; set; }

		public string challan_type { get; set; }

		public string reference_number { get; set; }

		public string customer_id { get; set; }

		public string customer_name { get; set; }

		public List<string> contact_persons { get; set; }

		public string gst_no { get; set; }

		public string gst_treatment { get; set; }

		public string tax_treatment { get; set; }

		public string place_of_supply { get; set; }

		public string tax_specification { get; set; }

		public bool? is_taxable { get; set; }

		public string tax_authority_id { get; set; }

		public string tax_exemption_id { get; set; }

		public string tax_authority_name { get; set; }

		public string tax_exemption_code { get; set; }

		public string currency_id { get; set; }

		public string currency_code { get; set; }

		public string currency_symbol { get; set; }

		/// <summary>
		/// Non-nullable, so an unset exchange_rate reads as 0 rather than null; code that divides
		/// or multiplies by it sees 0 in that case.
		/// </summary>
		public double exchange_rate { get; set; }

		public double discount { get; set; }

		public double? discount_applied_on_amount { get; set; }

		public bool? is_discount_before_tax { get; set; }

		public string discount_type { get; set; }

		public bool? is_inclusive_tax { get; set; }

		public string tax_rounding { get; set; }

		public string status { get; set; }

		public string challan_status { get; set; }

		public string invoiced_status { get; set; }

		public int? invoiced_dc_status { get; set; }

		public bool? warn_convert_to_open { get; set; }

		public bool? is_eway_bill_required { get; set; }

		public bool? has_fulfilled_qty { get; set; }

		public string branch_id { get; set; }

		public string branch_name { get; set; }

		public List<LineItem> line_items { get; set; }

		/// <summary>
		/// sub_total and total are plain doubles, while sub_total_inclusive_of_tax and tax_total
		/// are nullable; a caller summing them must handle null for the latter two only.
		/// </summary>
		public double sub_total { get; set; }

		public double? sub_total_inclusive_of_tax { get; set; }

		public double? tax_total { get; set; }

		public double total { get; set; }

		public double adjustment { get; set; }

		public string adjustment_description { get; set; }

		public List<Tax> taxes { get; set; }

		public int? price_precision { get; set; }

		public List<Comment> comments { get; set; }

		public List<Invoice> invoices { get; set; }

		public List<Warehouse> warehouses { get; set; }

		public Address shipping_address { get; set; }

		public List<Ewaybill> ewaybills { get; set; }

		public string notes { get; set; }

		public string terms { get; set; }

		public bool? has_qty_returned { get; set; }

		public List<CustomField> custom_fields { get; set; }

		public CustomFieldHash custom_field_hash { get; set; }

		public string template_id { get; set; }

		public string template_name { get; set; }

		public string page_width { get; set; }

		public string page_height { get; set; }

		public string orientation { get; set; }

		public string template_type { get; set; }

		/// <summary>
		/// Held as DateTime? so a challan without these timestamps keeps null instead of
		/// DateTime.MinValue.
		/// </summary>
		public DateTime? created_time { get; set; }

		public DateTime? last_modified_time { get; set; }

		public string created_by_id { get; set; }

		public string attachment_name { get; set; }

		public string html_string { get; set; }

		/// <summary>
		/// Same module string as on DeliveryChallansList, while ObjectName here is the singular
		/// form.
		/// </summary>
		public string ModuleName = "deliverychallans";

		public string ObjectName = "deliverychallan";
	}
	/// <summary>
	/// Untyped table shape: data rows are dynamic, so their members are resolved only at run time
	/// and a misspelled member fails then, not at compile time.
	/// </summary>
	public class BooksRelatedList
	{
		public List<dynamic> data { get; set; }
		public List<HeaderContext> header_context { get; set; }
	}
	/// <summary>
	/// One header entry, pairing a key with a value string and an align string.
	/// </summary>
	public class HeaderContext
	{
		public string value { get; set; }
		public string key { get; set; }
		public string align { get; set; }
	}
	/// <summary>
	/// A value string with a link; isExternal flags the link separately from the text.
	/// </summary>
	public class NameValueLink
	{
		public bool isExternal { get; set; }
		public string link { get; set; }
		public string value { get; set; }
	}

}
