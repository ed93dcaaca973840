using System.Collections.Generic;

namespace ZALDENO.ZOHO.CRM
{
	/// <summary>
	/// Tags to add to (or remove from) Zoho CRM records:
	/// POST {module}/actions/{action}?ids=...&amp;tag_names=...
	/// </summary>
	public class CRMTag
	{
		/// <summary>
		/// CRM module api name, e.g. "Leads".
		/// </summary>
		public string module { get; set; }

		/// <summary>
		/// "add_tags" or "remove_tags".
		/// </summary>
		public string action { get; set; }

		public List<string> ids { get; set; }
		public List<string> tag_names { get; set; }
	}
}
