using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	/// <summary>
	/// The transactions of one batch of an item (report; filtered by item_id and batch_in_id).
	/// </summary>
	public class rptBatchTransactions
	{
		public string ModuleName = "reports/batchtransactions";

		public string ObjectName = "batch_transactions";

		public rptBatchTransactions()
		{
			batch_transactions = new List<rptBatch>();
		}

		public string ErrorMessage { get; set; }

		public List<rptBatch> batch_transactions { get; set; }

		public PageContext page_context { get; set; }
	}

	/// <summary>
	/// One batch transaction row, used as the source of the batch placeholders.
	/// </summary>
	public class rptBatch
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string item_id { get; set; }
		public string item_name { get; set; }
		public string sku { get; set; }
		public string batch_in_id { get; set; }
		public string batch_number { get; set; }
		public string external_batch_number { get; set; }
		public string manufacturer_date { get; set; }
		public string expiry_date { get; set; }
		public string date { get; set; }
		public string transaction_type { get; set; }
		public string transaction_number { get; set; }
		public string warehouse_name { get; set; }
		public double quantity { get; set; }

		public string ModuleName = "reports/batchtransactions";

		public string ObjectName = "batch_transaction";

		/// <summary>
		/// Turns Zoho's yyyy-MM-dd dates of the row into the program's display format
		/// (CS.ddMMyyyy) before the row fills placeholders. Empty or unreadable dates stay as
		/// they are.
		/// </summary>
		public void SetValue()
		{
			date = ToDisplayDate(date);
			manufacturer_date = ToDisplayDate(manufacturer_date);
			expiry_date = ToDisplayDate(expiry_date);
		}

		static string ToDisplayDate(string Date)
		{
			DateTime dt;
			if (string.IsNullOrEmpty(Date) || !DateTime.TryParse(Date, out dt)) return Date;
			return dt.ToString(CS.ddMMyyyy);
		}
	}
}
