using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class ItemList
	{
		public string ModuleName = "items";

		public string ObjectName = "items";

		public ItemList()
		{
			items = new List<LineItem>();
		}

		public string ErrorMessage { get; set; }

		public List<LineItem> items { get; set; }

		public PageContext page_context { get; set; }
	}

	/// <summary>
	/// An item (GET items/{item_id}) and, with the same members, a line of a document
	/// (line_items).
	/// </summary>
	public class LineItem
	{
		/// <summary>
		/// Zoho leaves discounts out of a line that has none; the voucher builder walks the list.
		/// </summary>
		public LineItem()
		{
			discounts = new List<APMultipleDiscount>();
		}

		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string item_id { get; set; }
		public string name { get; set; }
		public string description { get; set; }
		public string sku { get; set; }
		public string unit { get; set; }
		public string hsn_or_sac { get; set; }
		public string product_type { get; set; }
		public string account_name { get; set; }
		public string debit_or_credit { get; set; }
		public string category_id { get; set; }
		public string category_name { get; set; }
		public string warehouse_name { get; set; }
		public string tax_name { get; set; }
		public double tax_percentage { get; set; }
		public double tax_amount { get; set; }
		public bool is_taxable { get; set; }
		public double quantity { get; set; }
		public double rate { get; set; }
		public double amount { get; set; }
		public double item_total { get; set; }
		public string discount { get; set; }
		public double discount_amount { get; set; }
		public List<APMultipleDiscount> discounts { get; set; }
		public bool? is_combo_product { get; set; }
		public bool? track_batch_number { get; set; }
		public bool? track_serial_number { get; set; }
		public List<Batches> batches { get; set; }
		public List<string> serial_numbers { get; set; }
		public List<Warehouse> warehouses { get; set; }
		public List<ItemTaxPreference> item_tax_preferences { get; set; }
		public List<CustomField> custom_fields { get; set; }
		public List<CustomField> item_custom_fields { get; set; }
		public List<Document> documents { get; set; }

		public string ModuleName = "items";

		public string ObjectName = "item";
	}

	/// <summary>
	/// A composite item (GET compositeitems/{composite_item_id}) and its component lines.
	/// </summary>
	public class CompositeItem
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string composite_item_id { get; set; }
		public string name { get; set; }
		public string sku { get; set; }
		public List<LineItem> composite_component_items { get; set; }
		public List<CustomField> custom_fields { get; set; }

		public string ModuleName = "compositeitems";

		public string ObjectName = "composite_item";
	}

	public class Batches
	{
		public string batch_in_id { get; set; }
		public string batch_number { get; set; }
		public string external_batch_number { get; set; }
		public string manufacturer_date { get; set; }
		public string expiry_date { get; set; }
		public double? in_quantity { get; set; }
		public double? out_quantity { get; set; }
	}

	public class ItemTaxPreference
	{
		public string tax_id { get; set; }
		public string tax_name { get; set; }
		public double tax_percentage { get; set; }

		/// <summary>
		/// Zoho's tax specification: 1 intra-state, 2 inter-state.
		/// </summary>
		public int tax_type { get; set; }
	}

	/// <summary>
	/// A line discount when several discounts apply; discount_percent carries a "%" sign.
	/// </summary>
	public class APMultipleDiscount
	{
		public double discount_amount { get; set; }
		public string discount_percent { get; set; }
	}

	/// <summary>
	/// A document (file) attached to a Zoho record.
	/// </summary>
	public class Document
	{
		public string document_id { get; set; }
		public string file_type { get; set; }
	}

	public class UnitList
	{
		public string ModuleName = "settings/units";

		public string ObjectName = "units";

		public UnitList()
		{
			units = new List<Unit>();
		}

		public string ErrorMessage { get; set; }

		public List<Unit> units { get; set; }

		public PageContext page_context { get; set; }
	}

	/// <summary>
	/// A unit of measure and its GST unit quantity code (uqc).
	/// </summary>
	public class Unit
	{
		public string unit { get; set; }
		public string uqc { get; set; }

		public string ModuleName = "settings/units";

		public string ObjectName = "unit";
	}
}
