using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utility;
using ZALDENO.ZOHO.CRM;

namespace ZALDENO.ZOHO
{
	/// <summary>
	/// Zoho REST client behind ZU.Get / GetList / Create / ... . The path of a call is the model's
	/// ModuleName field (or ZPara.ModuleName): "{name}" parts are filled from the ZPara member of
	/// that name, a record id fills a "{...}" part left over or is appended as "/id". Books,
	/// Invoice and Inventory calls carry organization_id; the set ZPara parameters follow in the
	/// query. The token goes in the header "Authorization: Zoho-oauthtoken token". An answer that
	/// is not a success (HTTP status, or a Books / Invoice / Inventory "code" other than 0) throws
	/// an Exception whose message is Zoho's message: the ZU callers catch it, refresh the token
	/// once and retry, then put the message in ErrorMessage.
	/// </summary>
	public static class ZohoAPI
	{
		/// <summary>
		/// Base of Zoho's API hosts (data centre). The apps' paths follow it: books/v3/,
		/// invoice/v3/, inventory/v1/, crm/v2/, workdrive/api/v1/, expense/v1/.
		/// </summary>
		public static string BaseURL = "https://www.zohoapis.in/";

		/// <summary>
		/// Last URL called for Zoho Books, for Zoho Inventory, and for any other app (error log).
		/// </summary>
		public static string LastZBUrl { get; private set; }
		public static string LastZIUrl { get; private set; }
		public static string LastZUrl { get; private set; }

		/// <summary>
		/// One record: GET {module}/{id}; objModuleOrId is the id, or a ZPara with ModuleId and
		/// path parameters. The answer's object under the model's ObjectName becomes T.
		/// </summary>
		public static T Get<T>(object objModuleOrId, string AuthToken, string OrganizationId, bool IsTrackLog, string Source, eZohoApp ZohoApp, ZPara objZPara) where T : new()
		{
			ZPara objIdPara = objModuleOrId as ZPara;
			string Id = objIdPara != null ? objIdPara.ModuleId : Convert.ToString(objModuleOrId);
			T objModule = new T();
			string URL = GetURL(ZohoApp, GetModuleName(objModule, objIdPara ?? objZPara), Id, OrganizationId, objIdPara, objZPara);
			string Body = Send(HttpMethod.Get, URL, AuthToken, null, ZohoApp, OrganizationId, objIdPara ?? objZPara, IsTrackLog, Source);
			return Read<T>(Body, GetField(objModule, "ObjectName"));
		}

		/// <summary>
		/// One page of a list: GET {module}?organization_id=..&amp;page=..&amp;per_page=.. The whole
		/// answer (list, page_context) becomes T. Zoho Analytics reports are read here too.
		/// </summary>
		public static T GetList<T>(ZPara objZPara, string AuthToken, string OrganizationId, bool IsTrackLog, string Source, eZohoApp ZohoApp) where T : new()
		{
			string URL = GetListURL(new T(), objZPara, OrganizationId, ZohoApp);
			string Body = Send(HttpMethod.Get, URL, AuthToken, null, ZohoApp, OrganizationId, objZPara, IsTrackLog, Source);
			return Read<T>(Body, null);
		}

		/// <summary>
		/// One page of a list as a table: one row per record, one column per plain member
		/// (numbers as double); nested objects and lists are kept as their JSON text.
		/// </summary>
		public static DataTable GetDataTable<T>(ZPara objZPara, string AuthToken, string OrganizationId, bool IsTrackLog, string Source, eZohoApp ZohoApp)
		{
			object objModule = NewModule<T>();
			string URL = GetListURL(objModule, objZPara, OrganizationId, ZohoApp);
			string Body = Send(HttpMethod.Get, URL, AuthToken, null, ZohoApp, OrganizationId, objZPara, IsTrackLog, Source);
			DataTable dt = new DataTable();
			if (string.IsNullOrWhiteSpace(Body)) return dt;
			JToken Token = JToken.Parse(Body);
			string ObjectName = GetField(objModule, "ObjectName");
			JArray Rows = Token as JArray;
			if (Rows == null && Token is JObject)
			{
				if (!string.IsNullOrEmpty(ObjectName)) Rows = Token[ObjectName] as JArray;
				if (Rows == null) Rows = ((JObject)Token).Properties().Select(o => o.Value).OfType<JArray>().FirstOrDefault();
			}
			if (Rows == null) return dt;
			foreach (JObject Row in Rows.OfType<JObject>())
			{
				DataRow dr = dt.NewRow();
				foreach (JProperty Cell in Row.Properties())
				{
					object Value = CellValue(Cell.Value);
					if (Value == null) continue;
					if (!dt.Columns.Contains(Cell.Name)) dt.Columns.Add(Cell.Name, Value.GetType());
					try { dr[Cell.Name] = Value; }
					catch { dr[Cell.Name] = DBNull.Value; }
				}
				dt.Rows.Add(dr);
			}
			return dt;
		}

		/// <summary>
		/// New record: POST {module} (PATCH when IsPatchMethod) with the object as JSON body.
		/// Zoho Analytics rows: POST .../rows with the object as the CONFIG parameter.
		/// </summary>
		public static T Create<T>(object objModule, string AuthToken, string OrganizationId, eZohoApp ZohoApp, ZPara objZPara, bool IsPatchMethod) where T : new()
		{
			HttpMethod Method = IsPatchMethod ? new HttpMethod("PATCH") : HttpMethod.Post;
			return Write<T>(Method, "", objModule, AuthToken, OrganizationId, ZohoApp, objZPara);
		}

		/// <summary>
		/// Changed record: PUT {module}/{ModuleId} (WorkDrive: PATCH) with the object as JSON body.
		/// Zoho Analytics rows: PUT .../rows, the object (columns, criteria) as CONFIG.
		/// </summary>
		public static T Update<T>(string ModuleId, object objModule, string AuthToken, string OrganizationId, eZohoApp ZohoApp, ZPara objZPara) where T : new()
		{
			HttpMethod Method = ZohoApp == eZohoApp.ZohoWorkDrive ? new HttpMethod("PATCH") : HttpMethod.Put;
			return Write<T>(Method, ModuleId, objModule, AuthToken, OrganizationId, ZohoApp, objZPara);
		}

		/// <summary>
		/// DELETE {module}/{ModuleId}; returns Zoho's message.
		/// </summary>
		public static string Delete<T>(string ModuleId, string AuthToken, string OrganizationId, eZohoApp ZohoApp, ZPara objZPara)
		{
			string URL = GetURL(ZohoApp, GetModuleName(NewModule<T>(), objZPara), ModuleId, OrganizationId, objZPara);
			return GetMessage(Send(HttpMethod.Delete, URL, AuthToken, null, ZohoApp, OrganizationId, objZPara, false, ""));
		}

		/// <summary>
		/// POST {module}/{ModuleId}/status/{APIStatusName} (e.g. invoices/1/status/sent); returns
		/// Zoho's message.
		/// </summary>
		public static string ChangeStatus<T>(string ModuleId, string APIStatusName, string AuthToken, string OrganizationId, eZohoApp ZohoApp)
		{
			return PostAction<T>(ModuleId, "status/" + APIStatusName, null, AuthToken, OrganizationId, ZohoApp, null);
		}

		/// <summary>
		/// POST {module}/{ModuleId}/{action}, the action being the status's description (or name)
		/// in lower case, e.g. "submit" or "approve"; returns Zoho's message.
		/// </summary>
		public static string ChangeApprovalStatus<T>(string ModuleId, eZohoApprovalStatus ZohoApprovalStatus, string AuthToken, string OrganizationId, eZohoApp ZohoApp)
		{
			return PostAction<T>(ModuleId, BU.GetDescription(ZohoApprovalStatus).ToLower(), null, AuthToken, OrganizationId, ZohoApp, null);
		}

		/// <summary>
		/// Zoho Books: POST {module}/{ModuleId}/bills, the object listing the bills and amounts the
		/// vendor credit is applied to; returns Zoho's message.
		/// </summary>
		public static string ApplyVendorCredit<T>(string ModuleId, object objModule, string AuthToken, string OrganizationId)
		{
			return PostAction<T>(ModuleId, "bills", objModule, AuthToken, OrganizationId, eZohoApp.ZohoBooks, null);
		}

		/// <summary>
		/// Zoho Books: POST {module}/{ModuleId}/landedcost with the cost allocation; returns Zoho's
		/// message.
		/// </summary>
		public static string ApplyLandedCost<T>(string ModuleId, object objModule, string AuthToken, string OrganizationId)
		{
			return PostAction<T>(ModuleId, "landedcost", objModule, AuthToken, OrganizationId, eZohoApp.ZohoBooks, null);
		}

		/// <summary>
		/// POST {module}/{ModuleId}/statements/email (ZPara: start_date, end_date, filter_by) with
		/// the mail (to_mail_ids, subject, body) as body; returns Zoho's message.
		/// </summary>
		public static string SendMailStatement<T>(ZPara objZPara, string ModuleId, object obj, string AuthToken, string OrganizationId, eZohoApp ZohoApp)
		{
			return PostAction<T>(ModuleId, "statements/email", obj, AuthToken, OrganizationId, ZohoApp, objZPara);
		}

		/// <summary>
		/// Zoho CRM: POST {module}/actions/{action}?ids=..&amp;tag_names=..; the module is the
		/// tag's module, else T's ModuleName. Returns Zoho's message.
		/// </summary>
		public static string ManageTag<T>(CRMTag objCRMTag, string AuthToken, string OrganizationId, eZohoApp ZohoApp)
		{
			string Module = !string.IsNullOrEmpty(objCRMTag.module) ? objCRMTag.module : GetModuleName(NewModule<T>(), null);
			string URL = AppURL(ZohoApp) + Module + "/actions/" + (string.IsNullOrEmpty(objCRMTag.action) ? "add_tags" : objCRMTag.action);
			List<KeyValuePair<string, string>> lstField = new List<KeyValuePair<string, string>>();
			if (objCRMTag.ids != null) lstField.Add(new KeyValuePair<string, string>("ids", string.Join(",", objCRMTag.ids)));
			if (objCRMTag.tag_names != null) lstField.Add(new KeyValuePair<string, string>("tag_names", string.Join(",", objCRMTag.tag_names)));
			URL = ZohoHttpClient.AddQuery(URL, lstField);
			return GetMessage(Send(HttpMethod.Post, URL, AuthToken, null, ZohoApp, OrganizationId, null, false, ""));
		}

		/// <summary>
		/// POST {module}/{ModuleId}/image with the image file (form field "image"); returns Zoho's
		/// message.
		/// </summary>
		public static string AttachImageToItem<T>(string ModuleId, string ImagePath, string AuthToken, string OrganizationId, eZohoApp ZohoApp)
		{
			string URL = GetURL(ZohoApp, GetModuleName(NewModule<T>(), null) + "/{id}/image", ModuleId, OrganizationId);
			return GetMessage(Send(HttpMethod.Post, URL, AuthToken, FileContent("image", ImagePath, null), ZohoApp, OrganizationId, null, false, ""));
		}

		/// <summary>
		/// Zoho WorkDrive: POST upload?filename=..&amp;parent_id=..&amp;override-name-exist=.. with
		/// the file of ZPara.ContentPath (form field "content"); the answer becomes T.
		/// </summary>
		public static T UploadFileToWorkDrive<T>(ZPara objZPara, string AuthToken, string OrganizationId) where T : new()
		{
			List<KeyValuePair<string, string>> lstField = ZohoHttpClient.Fields(objZPara);
			if (objZPara.WorkDriveOverrideNameExist.HasValue) lstField.Add(new KeyValuePair<string, string>("override-name-exist", objZPara.WorkDriveOverrideNameExist.Value ? "true" : "false"));
			string URL = ZohoHttpClient.AddQuery(AppURL(eZohoApp.ZohoWorkDrive) + "upload", lstField);
			string FileName = Uri.UnescapeDataString((objZPara.filename ?? Path.GetFileName(objZPara.ContentPath)).Replace("+", " "));
			string Body = Send(HttpMethod.Post, URL, AuthToken, FileContent("content", objZPara.ContentPath, FileName), eZohoApp.ZohoWorkDrive, OrganizationId, objZPara, false, "");
			return Read<T>(Body, null);
		}

		/// <summary>
		/// Zoho CRM: POST {module}/{ModuleId}/Attachments with the file (form field "file"), the
		/// module being T's ModuleName; the answer becomes T.
		/// </summary>
		public static T AttachDocumentToCRM<T>(string ModuleId, string FilePath, string OrganizationId, string AuthToken) where T : new()
		{
			string URL = GetURL(eZohoApp.ZohoCRM, GetModuleName(new T(), null) + "/{id}/Attachments", ModuleId, OrganizationId);
			string Body = Send(HttpMethod.Post, URL, AuthToken, FileContent("file", FilePath, null), eZohoApp.ZohoCRM, OrganizationId, null, false, "");
			return Read<T>(Body, null);
		}

		#region Request building

		/// <summary>
		/// URL of an app: Zoho Analytics, People and Cliq have their own hosts beside
		/// www.zohoapis.{dc} (analyticsapi.zoho.{dc} ...); a base URL that is not Zoho's (a local
		/// stand-in) serves every app under the same paths.
		/// </summary>
		static string AppURL(eZohoApp ZohoApp)
		{
			string Base = BaseURL.EndsWith("/") ? BaseURL : BaseURL + "/";
			switch (ZohoApp)
			{
				case eZohoApp.ZohoInvoices: return Base + "invoice/v3/";
				case eZohoApp.ZohoInventory: return Base + "inventory/v1/";
				case eZohoApp.ZohoCRM: return Base + "crm/v2/";
				case eZohoApp.ZohoWorkDrive: return Base + "workdrive/api/v1/";
				case eZohoApp.ZohoExpenses: return Base + "expense/v1/";
				case eZohoApp.ZohoAnalytics: return Base.Replace("www.zohoapis.", "analyticsapi.zoho.") + "api/";
				case eZohoApp.ZohoAnalyticsV2: return Base.Replace("www.zohoapis.", "analyticsapi.zoho.") + "restapi/v2/";
				case eZohoApp.ZohoPeople: return Base.Replace("www.zohoapis.", "people.zoho.") + "people/api/";
				case eZohoApp.ZohoCliq: return Base.Replace("www.zohoapis.", "cliq.zoho.") + "api/v2/";
				default: return Base + "books/v3/";
			}
		}

		/// <summary>
		/// Books, Invoice and Inventory name the organisation in the query; the other apps take
		/// it in a header or not at all.
		/// </summary>
		static bool IsFinanceApp(eZohoApp ZohoApp)
		{
			return ZohoApp == eZohoApp.ZohoBooks || ZohoApp == eZohoApp.ZohoInvoices || ZohoApp == eZohoApp.ZohoInventory;
		}

		static string GetURL(eZohoApp ZohoApp, string Module, string Id, string OrganizationId, params ZPara[] lstZPara)
		{
			HashSet<string> lstUsed = new HashSet<string>();
			string URLPath = Regex.Replace(Module, @"\{(\w+)\}", m =>
			{
				foreach (ZPara objZPara in lstZPara)
				{
					if (objZPara == null) continue;
					PropertyInfo Prop = typeof(ZPara).GetProperty(m.Groups[1].Value);
					object Value = Prop == null ? null : Prop.GetValue(objZPara, null);
					if (Value != null && Value.ToString() != "")
					{
						lstUsed.Add(Prop.Name);
						return Uri.EscapeDataString(Value.ToString());
					}
				}
				return m.Value;
			});
			if (!string.IsNullOrEmpty(Id))
			{
				// The id fills the part left open (e.g. contacts/{contact_id}/address), else it
				// follows the module.
				if (Regex.IsMatch(URLPath, @"\{\w+\}")) URLPath = new Regex(@"\{\w+\}").Replace(URLPath, m => Uri.EscapeDataString(Id), 1);
				else URLPath += "/" + Uri.EscapeDataString(Id);
			}
			if (Regex.IsMatch(URLPath, @"\{\w+\}")) throw new Exception("Zoho path " + Module + " needs a value for " + Regex.Match(URLPath, @"\{\w+\}").Value);
			if (ZohoApp == eZohoApp.ZohoCRM && lstZPara.Any(o => o != null && !string.IsNullOrEmpty(o.criteria)) && !URLPath.EndsWith("/search")) URLPath += "/search";

			List<KeyValuePair<string, string>> lstField = new List<KeyValuePair<string, string>>();
			if (IsFinanceApp(ZohoApp) && !string.IsNullOrEmpty(OrganizationId) && OrganizationId != "0")
				lstField.Add(new KeyValuePair<string, string>("organization_id", OrganizationId));
			foreach (ZPara objZPara in lstZPara)
			{
				if (objZPara == null) continue;
				foreach (KeyValuePair<string, string> Field in ZohoHttpClient.Fields(objZPara))
					if (!lstUsed.Contains(Field.Key) && !lstField.Any(o => o.Key == Field.Key)) lstField.Add(Field);
				// Zoho then lists only what was modified since From; ZU.GetList still applies
				// the exact From/To window itself.
				if (IsFinanceApp(ZohoApp) && objZPara.LastModifiedTimeFrom.HasValue && !lstField.Any(o => o.Key == "last_modified_time"))
					lstField.Add(new KeyValuePair<string, string>("last_modified_time", ZohoTime(objZPara.LastModifiedTimeFrom.Value)));
			}
			return ZohoHttpClient.AddQuery(AppURL(ZohoApp) + URLPath, lstField);
		}

		/// <summary>
		/// Zoho's time format, e.g. 2024-03-15T00:00:00+0530 (local time and offset).
		/// </summary>
		static string ZohoTime(DateTime Time)
		{
			TimeSpan Offset = TimeZoneInfo.Local.GetUtcOffset(Time);
			return Time.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + (Offset < TimeSpan.Zero ? "-" : "+") + Offset.ToString("hhmm", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// URL of a list read. Zoho Analytics v1 exports a report by owner, workspace and report
		/// name; v2 reads a view's data (reportdata), a bulk export job (bulkdata: started without
		/// ExportJobId, downloaded with it) or the workspace's data sources.
		/// </summary>
		static string GetListURL(object objModule, ZPara objZPara, string OrganizationId, eZohoApp ZohoApp)
		{
			if (ZohoApp == eZohoApp.ZohoAnalytics)
			{
				string URL = AppURL(ZohoApp) + Uri.EscapeDataString(objZPara.OwnerEmailId ?? "") + "/" + Uri.EscapeDataString(objZPara.WorkspaceName ?? "") + "/" + Uri.EscapeDataString(objZPara.ReportName ?? "")
					+ "?ZOHO_ACTION=EXPORT&ZOHO_OUTPUT_FORMAT=JSON&ZOHO_ERROR_FORMAT=JSON&ZOHO_API_VERSION=1.0";
				if (!string.IsNullOrEmpty(objZPara.criteria)) URL += "&ZOHO_CRITERIA=" + Uri.EscapeDataString(objZPara.criteria);
				return URL;
			}
			if (ZohoApp == eZohoApp.ZohoAnalyticsV2)
			{
				string Workspace = "workspaces/" + Uri.EscapeDataString(objZPara.WorkspaceId ?? "");
				string View = Workspace + "/views/" + Uri.EscapeDataString(objZPara.BulkViewId ?? "");
				JObject Config = new JObject { ["responseFormat"] = "json" };
				if (!string.IsNullOrEmpty(objZPara.criteria)) Config["criteria"] = objZPara.criteria;
				string ConfigQuery = "?CONFIG=" + Uri.EscapeDataString(Config.ToString(Formatting.None));
				string Module = objZPara.ModuleName ?? "";
				if (Module == eZAModuleName.datasources.ToString()) return AppURL(ZohoApp) + Workspace + "/datasources";
				if (Module == eZAModuleName.bulkdata.ToString())
				{
					if (!string.IsNullOrEmpty(objZPara.ExportJobId)) return AppURL(ZohoApp) + "bulk/" + Workspace + "/exportjobs/" + Uri.EscapeDataString(objZPara.ExportJobId) + "/data";
					return AppURL(ZohoApp) + "bulk/" + View + "/data" + ConfigQuery;
				}
				return AppURL(ZohoApp) + View + "/data" + ConfigQuery;
			}
			return GetURL(ZohoApp, GetModuleName(objModule, objZPara), null, OrganizationId, objZPara);
		}

		static T Write<T>(HttpMethod Method, string ModuleId, object objModule, string AuthToken, string OrganizationId, eZohoApp ZohoApp, ZPara objZPara) where T : new()
		{
			T objOut = new T();
			string URL;
			HttpContent Content = null;
			if (ZohoApp == eZohoApp.ZohoAnalyticsV2)
			{
				URL = AppURL(ZohoApp) + "workspaces/" + Uri.EscapeDataString(objZPara.WorkspaceId ?? "") + "/views/" + Uri.EscapeDataString(objZPara.BulkViewId ?? "")
					+ "/" + (objZPara.ModuleName ?? "rows") + "?CONFIG=" + Uri.EscapeDataString(JsonBody(objModule));
			}
			else
			{
				URL = GetURL(ZohoApp, GetModuleName(objOut, objZPara), ModuleId, OrganizationId, objZPara);
				Content = new StringContent(JsonBody(objModule), Encoding.UTF8, "application/json");
			}
			string Body = Send(Method, URL, AuthToken, Content, ZohoApp, OrganizationId, objZPara, false, "");
			return Read<T>(Body, GetField(objOut, "ObjectName"));
		}

		static string PostAction<T>(string ModuleId, string Action, object objBody, string AuthToken, string OrganizationId, eZohoApp ZohoApp, ZPara objZPara)
		{
			string URL = GetURL(ZohoApp, GetModuleName(NewModule<T>(), null) + "/{id}/" + Action, ModuleId, OrganizationId, objZPara);
			HttpContent Content = objBody == null ? null : new StringContent(JsonBody(objBody), Encoding.UTF8, "application/json");
			return GetMessage(Send(HttpMethod.Post, URL, AuthToken, Content, ZohoApp, OrganizationId, objZPara, false, ""));
		}

		/// <summary>
		/// The object as JSON for Zoho: unset members (null or default) left out, and the
		/// program's own members (ModuleName, ObjectName, ErrorMessage, OrganizationId,
		/// OrganizationName) removed at every level.
		/// </summary>
		static string JsonBody(object objModule)
		{
			if (objModule is string) return (string)objModule;
			JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore });
			JToken Token = JToken.FromObject(objModule, Serializer);
			JContainer Container = Token as JContainer;
			if (Container == null) return Token.ToString(Formatting.None);
			foreach (JProperty Prop in Container.DescendantsAndSelf().OfType<JObject>().SelectMany(o => o.Properties()).ToList())
			{
				if (Prop.Name == "ModuleName" || Prop.Name == "ObjectName" || Prop.Name == "ErrorMessage" || Prop.Name == "OrganizationId" || Prop.Name == "OrganizationName")
					Prop.Remove();
			}
			return Token.ToString(Formatting.None);
		}

		static MultipartFormDataContent FileContent(string FieldName, string FilePath, string FileName)
		{
			MultipartFormDataContent Content = new MultipartFormDataContent();
			ByteArrayContent FilePart = new ByteArrayContent(File.ReadAllBytes(FilePath));
			FilePart.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
			Content.Add(FilePart, FieldName, FileName ?? Path.GetFileName(FilePath));
			return Content;
		}

		static object NewModule<T>()
		{
			try { return Activator.CreateInstance(typeof(T)); }
			catch { return null; }
		}

		static string GetField(object objModule, string Name)
		{
			FieldInfo Field = objModule == null ? null : objModule.GetType().GetField(Name);
			return Field == null ? "" : Convert.ToString(Field.GetValue(objModule));
		}

		/// <summary>
		/// ZPara.ModuleName when given, else the model's ModuleName field.
		/// </summary>
		static string GetModuleName(object objModule, ZPara objZPara)
		{
			string Module = objZPara != null && !string.IsNullOrEmpty(objZPara.ModuleName) ? objZPara.ModuleName : GetField(objModule, "ModuleName");
			if (string.IsNullOrEmpty(Module)) throw new Exception("No Zoho module for " + (objModule == null ? "this call" : objModule.GetType().Name));
			return Module;
		}

		#endregion

		#region Sending and reading

		static string Send(HttpMethod Method, string URL, string AuthToken, HttpContent Content, eZohoApp ZohoApp, string OrganizationId, ZPara objZPara, bool IsTrackLog, string Source)
		{
			if (ZohoApp == eZohoApp.ZohoBooks) LastZBUrl = URL;
			else if (ZohoApp == eZohoApp.ZohoInventory) LastZIUrl = URL;
			else LastZUrl = URL;

			HttpRequestMessage Request = ZohoHttpClient.NewRequest(Method, URL, AuthToken);
			if (ZohoApp == eZohoApp.ZohoAnalytics || ZohoApp == eZohoApp.ZohoAnalyticsV2)
			{
				string ZAOrgId = objZPara != null && !string.IsNullOrEmpty(objZPara.ZAnalyticsOrgId) ? objZPara.ZAnalyticsOrgId : OrganizationId;
				if (!string.IsNullOrEmpty(ZAOrgId)) Request.Headers.TryAddWithoutValidation("ZANALYTICS-ORGID", ZAOrgId);
			}
			else if (ZohoApp == eZohoApp.ZohoExpenses && !string.IsNullOrEmpty(OrganizationId))
				Request.Headers.TryAddWithoutValidation("X-com-zoho-expense-organizationid", OrganizationId);
			else if (ZohoApp == eZohoApp.ZohoWorkDrive)
				Request.Headers.TryAddWithoutValidation("Accept", "application/vnd.api+json");
			Request.Content = Content;

			HttpResponseMessage Response = ZohoHttpClient.Send(Request);
			string Body = Response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
			if (IsTrackLog) FileWriteD.Log("ZohoAPI", true, true, Source + " | " + Method + " " + URL + " | " + (int)Response.StatusCode, Body);

			if (!Response.IsSuccessStatusCode || (IsFinanceApp(ZohoApp) && ZohoCode(Body) != 0))
				throw new Exception(ZohoHttpClient.ErrorText(Body, Response));
			return Body;
		}

		/// <summary>
		/// Zoho's "code" of a Books / Invoice / Inventory answer (0 = success); 0 when absent.
		/// </summary>
		static int ZohoCode(string Body)
		{
			try
			{
				JObject Token = JToken.Parse(Body) as JObject;
				JToken Code = Token == null ? null : Token["code"];
				if (Code != null && Code.Type == JTokenType.Integer) return (int)Code;
			}
			catch { }
			return 0;
		}

		/// <summary>
		/// The answer as T: the object under ObjectName when the answer holds one there (a
		/// single record), else the whole answer (a list, or an app without that wrapper). An
		/// empty answer gives a new T.
		/// </summary>
		static T Read<T>(string Body, string ObjectName) where T : new()
		{
			if (string.IsNullOrWhiteSpace(Body)) return new T();
			if (!string.IsNullOrEmpty(ObjectName))
			{
				JObject Token;
				using (JsonTextReader Reader = new JsonTextReader(new StringReader(Body)) { DateParseHandling = DateParseHandling.None })
					Token = JToken.ReadFrom(Reader) as JObject;
				JToken Inner = Token == null ? null : Token[ObjectName];
				if (Inner != null && Inner.Type == JTokenType.Object) return JsonConvert.DeserializeObject<T>(Inner.ToString(Formatting.None));
			}
			return JsonConvert.DeserializeObject<T>(Body);
		}

		/// <summary>
		/// Zoho's message of an action's answer ("message", or data[0].message in CRM); the
		/// body itself when it has none.
		/// </summary>
		static string GetMessage(string Body)
		{
			try
			{
				JObject Token = JToken.Parse(Body) as JObject;
				if (Token != null)
				{
					if (Token["message"] != null) return (string)Token["message"];
					JArray Data = Token["data"] as JArray;
					if (Data != null && Data.Count > 0 && Data[0] is JObject && Data[0]["message"] != null) return (string)Data[0]["message"];
				}
			}
			catch { }
			return Body;
		}

		static object CellValue(JToken Value)
		{
			switch (Value.Type)
			{
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				case JTokenType.Integer:
				case JTokenType.Float:
					return (double)Value;
				case JTokenType.Boolean:
					return (bool)Value;
				case JTokenType.Date:
					return (DateTime)Value;
				case JTokenType.Object:
				case JTokenType.Array:
					return Value.ToString(Formatting.None);
				default:
					return (string)Value;
			}
		}

		#endregion
	}
}
