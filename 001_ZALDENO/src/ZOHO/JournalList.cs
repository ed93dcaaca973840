/*
 * Holds the shapes that Zoho's journal answers are read into. JournalList wraps one page of
 * journals with its paging block, and Journal carries one entry with its lines, tax lines, total
 * and timestamps. ObjectName is "journals" for a page and "journal" for one record.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class JournalList
	{
		public string ModuleName = "journals";

		public string ObjectName = "journals";

		public JournalList()
		{
			journals = new List<Journal>();
		}

		public string ErrorMessage { get; set; }

		public List<Journal> journals { get; set; }

		public PageContext page_context { get; set; }
	}

	public class Journal
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string journal_id { get; set; }
		public string entry_number { get; set; }
		public string journal_date { get; set; }
		public string status { get; set; }
		public string reference_number { get; set; }
		public string notes { get; set; }
		public double total { get; set; }
		public string currency_code { get; set; }
		public string currency_symbol { get; set; }
		public double exchange_rate { get; set; }
		/// <summary>
		/// Lines reuse LineItem, so each one starts with the empty discounts list that LineItem's
		/// constructor creates.
		/// </summary>
		public List<LineItem> line_items { get; set; }
		public List<Tax> taxes { get; set; }
		public DateTime? created_time { get; set; }
		public DateTime? last_modified_time { get; set; }

		public string ModuleName = "journals";

		public string ObjectName = "journal";
	}
}
