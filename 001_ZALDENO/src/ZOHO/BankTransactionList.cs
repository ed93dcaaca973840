/*
 * Zoho bank transactions are held in two shapes: BankTransactionList wraps a page of
 * BankTransaction items with a paging block, and each item is one transaction. ModuleName and
 * ObjectName are plain fields, plural on the list and singular on an item.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class BankTransactionList
	{
		public string ModuleName = "banktransactions";

		public string ObjectName = "banktransactions";

		/// <summary>
		/// Starts the list empty, so a new instance counts zero transactions rather than being
		/// null.
		/// </summary>
		public BankTransactionList()
		{
			banktransactions = new List<BankTransaction>();
		}

		public string ErrorMessage { get; set; }

		public List<BankTransaction> banktransactions { get; set; }

		public PageContext page_context { get; set; }
	}

	public class BankTransaction
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string transaction_id { get; set; }
		public string transaction_type { get; set; }
		/// <summary>
		/// date stays the text sent, while created_time and last_modified_time are parsed into
		/// nullable DateTime values that stay null when absent.
		/// </summary>
		public string date { get; set; }
		public string status { get; set; }
		public string debit_or_credit { get; set; }
		public string reference_number { get; set; }
		public string description { get; set; }
		public string from_account_name { get; set; }
		public string to_account_name { get; set; }
		public string customer_id { get; set; }
		public string customer_name { get; set; }
		/// <summary>
		/// Amounts are double, so an absent amount reads as 0 and cannot be told from a real 0.
		/// </summary>
		public double amount { get; set; }
		public double total { get; set; }
		public double running_balance { get; set; }
		public string currency_code { get; set; }
		public string currency_symbol { get; set; }
		public double exchange_rate { get; set; }
		public DateTime? created_time { get; set; }
		public DateTime? last_modified_time { get; set; }

		public string ModuleName = "banktransactions";

		public string ObjectName = "banktransaction";
	}
}
