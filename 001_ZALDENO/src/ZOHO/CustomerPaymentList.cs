/*
 * Holds the shapes that Zoho's customer payment answers are read into. CustomerPaymentList wraps
 * one page of payments with its paging block, and CustomerPayment carries one payment with the
 * invoices listed on it. ModuleName is the path segment, and ObjectName is the JSON key:
 * "customerpayments" for a page, "payment" for one record.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class CustomerPaymentList
	{
		public string ModuleName = "customerpayments";

		public string ObjectName = "customerpayments";

		public CustomerPaymentList()
		{
			customerpayments = new List<CustomerPayment>();
		}

		public string ErrorMessage { get; set; }

		public List<CustomerPayment> customerpayments { get; set; }

		public PageContext page_context { get; set; }
	}

	public class CustomerPayment
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string payment_id { get; set; }
		public string payment_number { get; set; }
		public string date { get; set; }
		public string customer_id { get; set; }
		public string customer_name { get; set; }
		public string account_id { get; set; }
		public string account_name { get; set; }
		public string payment_mode { get; set; }
		public string reference_number { get; set; }
		public string description { get; set; }
		public string branch_name { get; set; }
		public double amount { get; set; }
		public double unused_amount { get; set; }
		public double tax_amount_withheld { get; set; }
		public string tax_account_name { get; set; }
		public string currency_code { get; set; }
		public string currency_symbol { get; set; }
		public double exchange_rate { get; set; }
		/// <summary>
		/// Each entry reuses the full Invoice shape, but only the members the answer sends are
		/// filled. The others keep their defaults, such as 0 for the doubles.
		/// </summary>
		public List<Invoice> invoices { get; set; }
		public DateTime? created_time { get; set; }
		public DateTime? last_modified_time { get; set; }

		public string ModuleName = "customerpayments";

		public string ObjectName = "payment";
	}
}
