namespace ZALDENO.ZOHO
{
	/// <summary>
	/// Paging block of a Zoho Books / Invoice / Inventory list answer ("page_context").
	/// ZU.GetList asks for the next page while has_more_page is true.
	/// </summary>
	public class PageContext
	{
		public bool has_more_page { get; set; }
	}

	/// <summary>
	/// Paging block of a Zoho CRM list answer ("info").
	/// </summary>
	public class Info
	{
		public bool more_records { get; set; }
	}
}
