using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace ZALDENO.ZOHO
{
	/// <summary>
	/// Plain HTTP calls to Zoho with a ZPara as the parameters: get for files and pages read with
	/// a token, post for Zoho accounts' token requests.
	/// </summary>
	public static class ZohoHttpClient
	{
		static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };

		/// <summary>
		/// GET with the ZPara's parameters added to the URL and its authtoken in the
		/// "Authorization: Zoho-oauthtoken" header. An answer that is not a success throws, with
		/// Zoho's message as the exception message, so that the caller can refresh its token.
		/// </summary>
		public static HttpResponseMessage get(string URL, ZPara objZPara)
		{
			HttpResponseMessage Response = Send(NewRequest(HttpMethod.Get, AddQuery(URL, Fields(objZPara)), objZPara.authtoken));
			if (!Response.IsSuccessStatusCode)
				throw new Exception(ErrorText(Response.Content.ReadAsStringAsync().GetAwaiter().GetResult(), Response));
			return Response;
		}

		/// <summary>
		/// POST of the ZPara's parameters as a form (grant_type, client_id, client_secret,
		/// redirect_uri, code ...). The answer is returned whatever its status: Zoho accounts
		/// tells a refused request in the body ("error"), which the caller reads.
		/// </summary>
		public static HttpResponseMessage post(string URL, ZPara objZPara)
		{
			HttpRequestMessage Request = NewRequest(HttpMethod.Post, URL, objZPara.authtoken);
			Request.Content = new FormUrlEncodedContent(Fields(objZPara));
			return Send(Request);
		}

		/// <summary>
		/// A request with the token in the "Authorization: Zoho-oauthtoken" header (none without a token).
		/// </summary>
		internal static HttpRequestMessage NewRequest(HttpMethod Method, string URL, string AuthToken)
		{
			HttpRequestMessage Request = new HttpRequestMessage(Method, URL);
			if (!string.IsNullOrEmpty(AuthToken)) Request.Headers.TryAddWithoutValidation("Authorization", "Zoho-oauthtoken " + AuthToken);
			return Request;
		}

		/// <summary>
		/// Sends on the one HttpClient of all Zoho calls (ZohoAPI's too) and waits for the answer.
		/// </summary>
		internal static HttpResponseMessage Send(HttpRequestMessage Request)
		{
			return Client.SendAsync(Request).GetAwaiter().GetResult();
		}

		/// <summary>
		/// The ZPara members that are Zoho parameters (lower-case names), set (non-empty) ones only, as
		/// name/value texts. authtoken (a header) and lstWAFilePath (stored data) are not
		/// parameters; the WorkDrive paging members take Zoho's names page[limit] and
		/// page[offset].
		/// </summary>
		internal static List<KeyValuePair<string, string>> Fields(ZPara objZPara)
		{
			List<KeyValuePair<string, string>> lstField = new List<KeyValuePair<string, string>>();
			if (objZPara == null) return lstField;
			foreach (PropertyInfo Prop in typeof(ZPara).GetProperties())
			{
				string Name = Prop.Name;
				if (!char.IsLower(Name[0]) || Name == "authtoken" || Name == "lstWAFilePath") continue;
				object Value = Prop.GetValue(objZPara, null);
				if (Value == null || Value as string == "") continue;
				if (Name == "page_limit_wd") Name = "page[limit]";
				else if (Name == "page_offset_wd") Name = "page[offset]";
				string Text;
				if (Value is bool) Text = (bool)Value ? "true" : "false";
				else Text = Convert.ToString(Value, CultureInfo.InvariantCulture);
				lstField.Add(new KeyValuePair<string, string>(Name, Text));
			}
			return lstField;
		}

		/// <summary>
		/// Appends the parameters to the URL, escaped. filename comes already URL-encoded (as
		/// ZU.UploadFileToWorkDrive sets it) and is appended as it is.
		/// </summary>
		internal static string AddQuery(string URL, IEnumerable<KeyValuePair<string, string>> lstField)
		{
			List<string> lstPart = lstField.Select(o => Uri.EscapeDataString(o.Key) + "=" + (o.Key == "filename" ? o.Value : Uri.EscapeDataString(o.Value))).ToList();
			if (lstPart.Count == 0) return URL;
			return URL + (URL.Contains("?") ? "&" : "?") + string.Join("&", lstPart);
		}

		/// <summary>
		/// Zoho's error text from an answer body: "message" (Books, Invoice, Inventory, CRM),
		/// "summary" (Analytics), errors[0].title (WorkDrive), "error" (accounts),
		/// response.error.message (People), data[0].message (a CRM record), or the HTTP status
		/// when the body says nothing readable.
		/// </summary>
		internal static string ErrorText(string Body, HttpResponseMessage Response)
		{
			string Text = "";
			try
			{
				JToken Token = JToken.Parse(Body);
				if (Token is JObject)
				{
					JToken Data = Token["data"];
					Text = (string)Token["message"]
						?? (string)Token["summary"]
						?? (Token["errors"] is JArray && Token["errors"].HasValues ? (string)Token["errors"][0]["title"] : null)
						?? (Token["error"] != null && Token["error"].Type == JTokenType.String ? (string)Token["error"] : null)
						?? (Token["response"] != null && Token["response"]["error"] != null ? (string)Token["response"]["error"]["message"] : null)
						?? (Data is JArray && Data.HasValues && Data[0] is JObject ? (string)Data[0]["message"] : null)
						?? "";
				}
			}
			catch { }
			if (string.IsNullOrEmpty(Text)) Text = "HTTP " + (int)Response.StatusCode + " " + Response.ReasonPhrase;
			return Text;
		}
	}
}
