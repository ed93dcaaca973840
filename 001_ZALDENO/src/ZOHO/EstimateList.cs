/*
 * Holds the shapes that Zoho's estimate answers are read into. EstimateList wraps one page of
 * estimates with its paging block, and Estimate carries one estimate with its lines, custom
 * fields, totals and mail viewing times. ObjectName is "estimates" for a page and "estimate" for
 * one record.
 */
using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	public class EstimateList
	{
		public string ModuleName = "estimates";

		public string ObjectName = "estimates";

		public EstimateList()
		{
			estimates = new List<Estimate>();
		}

		public string ErrorMessage { get; set; }

		public List<Estimate> estimates { get; set; }

		public PageContext page_context { get; set; }
	}

	public class Estimate
	{
		public string ErrorMessage { get; set; }

		public string OrganizationId { get; set; }

		public string OrganizationName { get; set; }

		public string estimate_id { get; set; }
		public string estimate_number { get; set; }
		public string date { get; set; }
		public string expiry_date { get; set; }
		public string status { get; set; }
		public string customer_name { get; set; }
		public double sub_total { get; set; }
		public double discount_amount { get; set; }
		public double total { get; set; }
		public List<LineItem> line_items { get; set; }
		public List<CustomField> custom_fields { get; set; }
		/// <summary>
		/// Null when the answer has no time. The _formatted string beside it is a separate key and
		/// is not worked out from this value.
		/// </summary>
		public DateTime? mail_first_viewed_time { get; set; }
		public string mail_first_viewed_time_formatted { get; set; }
		public DateTime? mail_last_viewed_time { get; set; }
		public string mail_last_viewed_time_formatted { get; set; }

		public string ModuleName = "estimates";

		public string ObjectName = "estimate";
	}
}
