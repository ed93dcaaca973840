/*
 * Zoho bank accounts are held in two shapes: a list answer, which holds BankAccount items and a
 * paging block, and a single account. ModuleName and ObjectName are plain fields, plural on the
 * list and singular on an item.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class BankAccountList
	{
		public string ModuleName = "bankaccounts";

		public string ObjectName = "bankaccounts";

		/// <summary>
		/// Starts the list empty, so a new instance holds zero accounts, not null.
		/// </summary>
		public BankAccountList()
		{
			bankaccounts = new List<BankAccount>();
		}

		public string ErrorMessage { get; set; }

		public List<BankAccount> bankaccounts { get; set; }

		public PageContext page_context { get; set; }
	}

	public class BankAccount
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string account_id { get; set; }
		public string account_name { get; set; }
		public double balance { get; set; }

		public string ModuleName = "bankaccounts";

		public string ObjectName = "bankaccount";
	}
}
