namespace ZALDENO.ZOHO
{
	/// <summary>
	/// A comment (history entry) of a Zoho document.
	/// </summary>
	public class Comment
	{
		public string comment_id { get; set; }
		public string description { get; set; }
		public string commented_by { get; set; }
		public string date { get; set; }
	}

	/// <summary>
	/// An e-way bill generated for a Zoho document.
	/// </summary>
	public class Ewaybill
	{
		public string ewaybill_id { get; set; }
		public string ewaybill_number { get; set; }
		public string ewaybill_date { get; set; }
		public string ewaybill_status { get; set; }
	}
}
