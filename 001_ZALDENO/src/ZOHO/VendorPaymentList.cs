/*
 * Holds the shapes that Zoho's vendor payment answers are read into. VendorPaymentList wraps one
 * page of payments with its paging block, and VendorPayment carries one payment with its accounts,
 * amounts and the bills listed on it. ObjectName is "vendorpayments" for a page and
 * "vendorpayment" for one record.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class VendorPaymentList
	{
		public string ModuleName = "vendorpayments";

		public string ObjectName = "vendorpayments";

		public VendorPaymentList()
		{
			vendorpayments = new List<VendorPayment>();
		}

		public string ErrorMessage { get; set; }

		public List<VendorPayment> vendorpayments { get; set; }

		public PageContext page_context { get; set; }
	}

	public class VendorPayment
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string payment_id { get; set; }
		public string payment_number { get; set; }
		public string date { get; set; }
		public string vendor_id { get; set; }
		public string vendor_name { get; set; }
		public string account_id { get; set; }
		public string account_name { get; set; }
		public string paid_through_account_name { get; set; }
		public string payment_mode { get; set; }
		public string reference_number { get; set; }
		public string description { get; set; }
		public string branch_name { get; set; }
		public double amount { get; set; }
		public double balance { get; set; }
		public string currency_code { get; set; }
		public string currency_symbol { get; set; }
		public double exchange_rate { get; set; }
		/// <summary>
		/// No constructor creates this list, so it stays null when the answer has no bills key.
		/// Check it before walking the entries.
		/// </summary>
		public List<Bill> bills { get; set; }
		public DateTime? created_time { get; set; }
		public DateTime? last_modified_time { get; set; }

		public string ModuleName = "vendorpayments";

		public string ObjectName = "vendorpayment";
	}
}
