/*
 * Zoho chart of accounts entries are held in two shapes: ChartOfAccountList holds a page of
 * ChartOfAccount entries with a paging block, and each entry carries its type and a
 * parent_account_id linking it to a parent account. ModuleName and ObjectName are plain fields,
 * with the item's ObjectName set to chart_of_account.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class ChartOfAccountList
	{
		public string ModuleName = "chartofaccounts";

		public string ObjectName = "chartofaccounts";

		/// <summary>
		/// Starts empty, so a new instance holds zero accounts, not null.
		/// </summary>
		public ChartOfAccountList()
		{
			chartofaccounts = new List<ChartOfAccount>();
		}

		public string ErrorMessage { get; set; }

		public List<ChartOfAccount> chartofaccounts { get; set; }

		public PageContext page_context { get; set; }
	}

	public class ChartOfAccount
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string account_id { get; set; }
		public string account_name { get; set; }
		public string account_type { get; set; }
		public string parent_account_id { get; set; }

		public string ModuleName = "chartofaccounts";

		public string ObjectName = "chart_of_account";
	}
}
