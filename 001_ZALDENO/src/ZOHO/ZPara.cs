using System;
using System.Collections.Generic;

namespace ZALDENO.ZOHO
{
	/// <summary>
	/// Parameter bag of every Zoho call. Members named in lower case are Zoho's own query (or
	/// form) parameter names and are sent as they are when set; members named in Pascal case are
	/// the program's own settings (paths, ids, client-side filters) and are never sent as query
	/// parameters. Value types are nullable so that "not set" is not sent.
	/// </summary>
	public class ZPara
	{
		#region Zoho query parameters
		public int? page { get; set; }
		public int? per_page { get; set; }
		public string sort_column { get; set; }
		public string sort_order { get; set; }
		public string sort_by { get; set; }
		public string search_text { get; set; }
		public string filter_by { get; set; }
		public string date_start { get; set; }
		public string date_end { get; set; }
		public string start_date { get; set; }
		public string end_date { get; set; }
		public string contact_type { get; set; }
		public string transaction_type { get; set; }
		public string branch_ids { get; set; }
		public string account_id { get; set; }
		public string item_id { get; set; }
		public string batch_in_id { get; set; }
		public string name_contains { get; set; }
		public string sku { get; set; }
		public string entity { get; set; }
		public string tax_group_id { get; set; }
		public bool? is_tcs_request { get; set; }
		public bool? is_tds_request { get; set; }
		public string criteria { get; set; }
		public string searchParams { get; set; }
		public string parent_id { get; set; }
		public string filename { get; set; }
		public string organization_id { get; set; }
		#endregion

		#region OAuth token request (form fields)
		public string grant_type { get; set; }
		public string client_id { get; set; }
		public string client_secret { get; set; }
		public string redirect_uri { get; set; }
		public string code { get; set; }
		#endregion

		/// <summary>
		/// Token for ZohoHttpClient.get; sent in the Authorization header, never in the URL.
		/// </summary>
		public string authtoken { get; set; }

		/// <summary>
		/// WorkDrive paging, sent as page[limit] and page[offset].
		/// </summary>
		public int? page_limit_wd { get; set; }
		public int? page_offset_wd { get; set; }

		#region Program's own settings
		/// <summary>
		/// Record id when a ZPara is passed to Get instead of an id.
		/// </summary>
		public string ModuleId { get; set; }

		/// <summary>
		/// Overrides the model's ModuleName (Zoho Analytics: the eZAModuleName of the call).
		/// </summary>
		public string ModuleName { get; set; }

		/// <summary>
		/// Client-side filters of ZU.GetList; LastModifiedTimeFrom is also sent to Zoho as
		/// last_modified_time.
		/// </summary>
		public DateTime? LastModifiedTimeFrom { get; set; }
		public DateTime? LastModifiedTimeTo { get; set; }
		public DateTime? CreatedTimeFrom { get; set; }
		public DateTime? CreatedTimeTo { get; set; }
		public DateTime? Start_DateTime { get; set; }
		public DateTime? End_DateTime { get; set; }

		/// <summary>
		/// WorkDrive: local file to upload, whether an existing name is overwritten, and the
		/// parent path parts of a listing (files/{URLParentId}/{URLParentName}).
		/// </summary>
		public string ContentPath { get; set; }
		public bool? WorkDriveOverrideNameExist { get; set; }
		public string URLParentId { get; set; }
		public string URLParentName { get; set; }

		/// <summary>
		/// Zoho Analytics: v1 (owner e-mail, workspace and report names) and v2 (workspace, view,
		/// organisation and bulk export job ids).
		/// </summary>
		public string OwnerEmailId { get; set; }
		public string WorkspaceName { get; set; }
		public string ReportName { get; set; }
		public string WorkspaceId { get; set; }
		public string BulkViewId { get; set; }
		public string ZAnalyticsOrgId { get; set; }
		public string ExportJobId { get; set; }

		/// <summary>
		/// Files attached to a queued WhatsApp message (stored as this object's JSON).
		/// </summary>
		public List<string> lstWAFilePath { get; set; }
		#endregion
	}

	/// <summary>
	/// One Zoho People search condition; ZU.GetPeopleZPara joins them into searchParams.
	/// </summary>
	public class ZPeoplePara
	{
		public string searchField { get; set; }
		public string searchOperator { get; set; }
		public string searchText { get; set; }
	}
}
