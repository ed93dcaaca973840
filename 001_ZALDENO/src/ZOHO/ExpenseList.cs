/*
 * Holds the shapes that Zoho's expense answers are read into. ExpenseList wraps one page of
 * expenses with its paging block, and Expense carries one expense with its accounts, vendor,
 * customer, lines, tax lines and amounts. ObjectName is "expenses" for a page and "expense" for
 * one record, both under the module "expenses".
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class ExpenseList
	{
		public string ModuleName = "expenses";

		public string ObjectName = "expenses";

		public ExpenseList()
		{
			expenses = new List<Expense>();
		}

		public string ErrorMessage { get; set; }

		public List<Expense> expenses { get; set; }

		public PageContext page_context { get; set; }
	}

	public class Expense
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string expense_id { get; set; }
		public string date { get; set; }
		public string status { get; set; }
		public string account_name { get; set; }
		public string paid_through_account_name { get; set; }
		public string vendor_id { get; set; }
		public string vendor_name { get; set; }
		public string customer_id { get; set; }
		public string customer_name { get; set; }
		public string reference_number { get; set; }
		public string description { get; set; }
		public double total { get; set; }
		public double amount { get; set; }
		/// <summary>
		/// Nullable, so an expense whose answer lacks the flag keeps null instead of counting as
		/// tax-exclusive. The timestamps below stay null the same way.
		/// </summary>
		public bool? is_inclusive_tax { get; set; }
		public string currency_code { get; set; }
		public string currency_symbol { get; set; }
		public double exchange_rate { get; set; }
		public List<LineItem> line_items { get; set; }
		public List<Tax> taxes { get; set; }
		public DateTime? created_time { get; set; }
		public DateTime? last_modified_time { get; set; }

		public string ModuleName = "expenses";

		public string ObjectName = "expense";
	}
}
