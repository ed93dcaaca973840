/*
 * Data shapes for matching uncategorized bank transactions. BankTransactionMatch carries the
 * account, statement ids, a TransactionsTobeMatched list, error and code/message text, and a fixed
 * module path and object name.
 */
using System.Collections.Generic;
namespace ZALDENO.Zoho
{
	public class BankTransactionMatch
	{
		public string ErrorMessage { get; set; }

		public string code { get; set; }
		public string message { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }
		/// <summary>
		/// statement_ids is one string, while the transactions beside it are held as a list of id
		/// and type pairs.
		/// </summary>
		public string statement_ids { get; set; }
		public List<TransactionsTobeMatched> transactions_to_be_matched { get; set; }
		public string account_id { get; set; }
		public string ModuleName = "banktransactions/uncategorized/match";
		public string ObjectName = "bankaccount";
	}
	public class TransactionsTobeMatched
	{
		public string transaction_id { get; set; }
		public string transaction_type { get; set; }
	}
}
