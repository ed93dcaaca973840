using System.Collections.Generic;

namespace ZALDENO.BooksReport
{
	/// <summary>
	/// Zoho Books balance sheet report (GET reports/balancesheet).
	/// </summary>
	public class BalanceSheetList
	{
		public string ModuleName = "reports/balancesheet";

		public string ObjectName = "balance_sheet";

		public BalanceSheetList()
		{
			balance_sheet = new List<AccountTransaction>();
		}

		public string ErrorMessage { get; set; }

		public List<AccountTransaction> balance_sheet { get; set; }
	}

	/// <summary>
	/// A node of the report: a section or an account, with its total and its child nodes.
	/// </summary>
	public class AccountTransaction
	{
		public string name { get; set; }
		public double total { get; set; }
		public List<AccountTransaction> account_transactions { get; set; }
	}
}
