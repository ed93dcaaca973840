using System.Collections.Generic;

namespace ZALDENO.ZOHO.Analytics
{
	/// <summary>
	/// Zoho Analytics (v1) export of a report in JSON: {"response":{"result":{...}}}. Its path is
	/// built from the owner, workspace and report names of the ZPara.
	/// </summary>
	public class AnalyticDataTable
	{
		public string ErrorMessage { get; set; }

		public AnalyticResponse response { get; set; }
	}

	public class AnalyticResponse
	{
		public Result result { get; set; }
	}

	/// <summary>
	/// Column names and the rows, each a list of cell texts in column order.
	/// </summary>
	public class Result
	{
		public List<string> column_order { get; set; }
		public List<List<string>> rows { get; set; }
	}

	/// <summary>
	/// Zoho Analytics (v2) answer of a row insert / update (path from ZPara.ModuleName "rows").
	/// </summary>
	public class ZAResponseV2
	{
		public string ErrorMessage { get; set; }

		public string status { get; set; }
		public string summary { get; set; }
		public object data { get; set; }
	}
}
