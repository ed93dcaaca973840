// Stand-in for the product's own web service (BU.AddOnURL), used by tests and local runs; not the
// real service.
//
// Serves http://127.0.0.1:<port>/ :
//   GET API/ZOHO/CFBOL.aspx?<CC.Encrypt(name)>=<CC.Encrypt(value)>&...   (names and values decrypted with Utility.CC,
//       plain ones are read as they are) -> JSON of ZOHOBOLComm {Success "success"|"error", Message, ...}
//       CF=1 ClientId, ZohoApp      -> AuthToken: the client's current Zoho access token for that app (a new one if none is valid)
//       CF=2 ClientId, ZohoApp      -> AccessToken: a new access token (the refresh)
//       CF=3 OrganizationId         -> objZohoOrganization {OrganizationId, OrganizationName}
//       CF=4 AppVersion             -> IsUpdateZtoTallyApp: the latest desktop version (version.json) is newer than AppVersion
//       CF=5 UserName, Password     -> ClientId of that user; anyone else: Success "error", "Invalid user name or password"
//       A client gets tokens only for the Zoho apps listed for it in clients.json (eZohoApp values: 1 Zoho Books, 2 Zoho Invoice).
//   GET  API/WhatsApp/WhatsApp.aspx?CF=4&ClientId=|OrgId=&WhatsAppStatus=&Module=&MobileNo=&FromDate=&ToDate=
//        &FromScheduleTime=&ToScheduleTime=&FromSentTime=&ToSentTime=&PageIndex=&IsExport=True|False
//        -> ZohoWhatsAppComm {Success, Message, lstZBWhatsAppLog:[rows]}: the rows of the organisation (OrgId) or of all the
//        client's organisations (ClientId) with that status / module, the mobile number or group name containing MobileNo,
//        and inside any of the given date ranges (dates dd-MM-yyyy, whole days); newest insert first; 500 rows a page
//        (ZU.WALogRecordPPage; WALogRecordPPage here) unless IsExport=True; each row carries RowIndex and TotalRecord
//        (all matching rows) and the readable columns BU.GetWALog adds (ModuleFormatted, StatusFormatted, TotalFiles, WAFiles).
//   POST API/WhatsApp/WhatsApp.aspx?CF=5&WhatsAppStatus=<int>, body JSON [id, id, ...]
//        -> as the service's resend/skip: only 1 (Pending, resend) or 4 (Skip), else "Please Provide Valid Status.";
//        sets those rows to that status (LastUpdateTime = now) and says how many changed.
//
// Tokens are written to <tokenDir>/tokens.json (TokenStore of the ZohoBooks stub, referenced), the file the ZohoBooks stub checks:
// start both stubs with the same tokenDir. Data: users.json, clients.json, organisations.json, version.json,
// whatsapplog.json in the data folder; WhatsApp status changes are kept in memory for the life of the server.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stubs.ZohoBooks;
using Utility;
using ZALDENO;

namespace Stubs.ProductWeb
{
    public class ZOHOBOLComm
    {
        public string Success { get; set; }
        public string Message { get; set; }
        public string AuthToken { get; set; }
        public string AccessToken { get; set; }
        public bool? IsUpdateZtoTallyApp { get; set; }
        public ZohoOrganization objZohoOrganization { get; set; }
        public int? ClientId { get; set; }
    }

    public class ZohoOrganization
    {
        public string OrganizationId { get; set; }
        public string OrganizationName { get; set; }
    }

    public class ProductWebServer : StubServer
    {
        /// <summary>Rows a page of the log (the program's ZU.WALogRecordPPage).</summary>
        public int WALogRecordPPage = 500;
        const int Pending = 1, Skip = 4;
        const string Success = "success", Error = "error";
        static readonly TimeSpan Ist = TimeSpan.FromHours(5.5);
        static readonly string[] DateFormats = { "dd-MM-yyyy", "dd/MM/yyyy", "dd.MM.yyyy", "ddMMyyyy", "dd-MMM-yyyy", "yyyy-MM-dd" };

        string dataDir;
        TokenStore tokens;
        List<JObject> waLog;
        readonly object sync = new object();

        public TokenStore Tokens { get { return tokens; } }

        /// <summary>tokenDir: folder of the tokens.json shared with the ZohoBooks stub (default: dataDir).</summary>
        public void Start(int port, string dataDir, string tokenDir)
        {
            this.dataDir = Path.GetFullPath(dataDir);
            tokens = new TokenStore(string.IsNullOrEmpty(tokenDir) ? this.dataDir : tokenDir);
            waLog = Load("whatsapplog.json");
            Listen(port, "ProductWebStub");
        }

        List<JObject> Load(string file)
        {
            string path = Path.Combine(dataDir, file);
            if (!File.Exists(path)) return new List<JObject>();
            return ((JArray)ZohoStore.ParseJson(File.ReadAllText(path))).OfType<JObject>().ToList();
        }

        static Dictionary<string, string> ParseQuery(string rawUrl, bool decrypt)
        {
            var q = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int i = rawUrl.IndexOf('?');
            // CC.Decrypt gives back what it cannot decrypt, so plain names and values pass through.
            foreach (var p in Pairs(i < 0 ? "" : rawUrl.Substring(i + 1)))
                q[decrypt ? p.Key.Decrypt() : p.Key] = decrypt ? p.Value.Decrypt() : p.Value;
            return q;
        }

        protected override void Handle(HttpListenerContext ctx)
        {
            object answer;
            try
            {
                string raw = ctx.Request.RawUrl ?? "/";
                string path = (raw.Split('?')[0]).Trim('/');
                string body = "";
                if (ctx.Request.HasEntityBody)
                    using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = sr.ReadToEnd();
                if (path.Equals("API/ZOHO/CFBOL.aspx", StringComparison.OrdinalIgnoreCase))
                    answer = CFBOL(ParseQuery(raw, true));
                else if (path.Equals("API/WhatsApp/WhatsApp.aspx", StringComparison.OrdinalIgnoreCase))
                    answer = WhatsApp(ParseQuery(raw, false), body);
                else
                {
                    ctx.Response.StatusCode = 404;
                    answer = new { Success = Error, Message = "Not found" };
                }
            }
            catch (Exception ex)
            {
                answer = new { Success = Error, Message = ex.Message };
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
            catch { }
        }

        static string Get(Dictionary<string, string> q, string name)
        {
            string v;
            return q.TryGetValue(name, out v) ? v : null;
        }

        #region CFBOL.aspx

        ZOHOBOLComm CFBOL(Dictionary<string, string> q)
        {
            switch (Get(q, "CF"))
            {
                case "1": return Token(q, false);
                case "2": return Token(q, true);
                case "3":
                    {
                        string orgId = Get(q, "OrganizationId");
                        var org = Load("organisations.json").FirstOrDefault(o => (string)o["OrganizationId"] == orgId);
                        if (org == null) return new ZOHOBOLComm { Success = Error, Message = "Organization " + orgId + " not found" };
                        return new ZOHOBOLComm { Success = Success, objZohoOrganization = new ZohoOrganization { OrganizationId = orgId, OrganizationName = (string)org["OrganizationName"] } };
                    }
                case "4":
                    {
                        Version current;
                        if (!Version.TryParse(Get(q, "AppVersion") ?? "", out current)) return new ZOHOBOLComm { Success = Error, Message = "Invalid AppVersion" };
                        var latest = Version.Parse((string)JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "version.json")))["LatestVersion"]);
                        return new ZOHOBOLComm { Success = Success, IsUpdateZtoTallyApp = latest > current, Message = "Latest version " + latest };
                    }
                case "5":
                    {
                        string user = Get(q, "UserName") ?? "", pwd = Get(q, "Password") ?? "";
                        var u = Load("users.json").FirstOrDefault(x => string.Equals((string)x["UserName"], user, StringComparison.OrdinalIgnoreCase) && (string)x["Password"] == pwd);
                        if (u == null || user == "") return new ZOHOBOLComm { Success = Error, Message = "Invalid user name or password" };
                        return new ZOHOBOLComm { Success = Success, ClientId = (int)u["ClientId"] };
                    }
                default: return new ZOHOBOLComm { Success = Error, Message = "Invalid request" };
            }
        }

        ZOHOBOLComm Token(Dictionary<string, string> q, bool refresh)
        {
            int clientId, app;
            if (!int.TryParse(Get(q, "ClientId"), out clientId) || !int.TryParse(Get(q, "ZohoApp"), out app))
                return new ZOHOBOLComm { Success = Error, Message = "Invalid ClientId or ZohoApp" };
            var client = Load("clients.json").FirstOrDefault(c => (int)c["ClientId"] == clientId);
            if (client == null) return new ZOHOBOLComm { Success = Error, Message = "Client " + clientId + " not found" };
            if (!(client["ZohoApps"] is JArray) || !((JArray)client["ZohoApps"]).Any(a => (int)a == app))
                return new ZOHOBOLComm { Success = Error, Message = "Zoho app " + app + " is not connected for client " + clientId };
            if (refresh) return new ZOHOBOLComm { Success = Success, AccessToken = tokens.IssueAccessToken(clientId, app, null).token };
            var current = tokens.FindAccessToken(clientId, app) ?? tokens.IssueAccessToken(clientId, app, null);
            return new ZOHOBOLComm { Success = Success, AuthToken = current.token };
        }

        #endregion

        #region WhatsApp.aspx

        static DateTime? ParseDay(string s, string name)
        {
            if (string.IsNullOrEmpty(s)) return null;
            DateTime d;
            if (DateTime.TryParseExact(s.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d.Date;
            throw new FormatException("Invalid " + name + ": " + s);
        }

        static DateTime? Time(JToken t)
        {
            string s = t == null || t.Type == JTokenType.Null ? null : (string)t;
            DateTime d;
            return !string.IsNullOrEmpty(s) && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : (DateTime?)null;
        }

        static bool InRange(DateTime? value, DateTime? from, DateTime? to)
        {
            return value != null && value.Value >= from.Value && value.Value < to.Value.AddDays(1);
        }

        object WhatsApp(Dictionary<string, string> q, string body)
        {
            string cf = Get(q, "CF");
            if (cf == "4") return WALog(q);
            if (cf == "5") return WAStatus(q, body);
            return new { Success = Error, Message = "Invalid request" };
        }

        object WALog(Dictionary<string, string> q)
        {
            var orgs = Load("organisations.json");
            var clients = Load("clients.json");
            string orgId = Get(q, "OrgId");
            int clientId = 0, status = 0, module = 0, page = 1;
            if (string.IsNullOrEmpty(orgId) && !int.TryParse(Get(q, "ClientId"), out clientId))
                return new { Success = Error, Message = "Please provide OrgId or ClientId." };
            if (Get(q, "WhatsAppStatus") != null && !int.TryParse(Get(q, "WhatsAppStatus"), out status)) return new { Success = Error, Message = "Invalid WhatsAppStatus" };
            if (Get(q, "Module") != null && !int.TryParse(Get(q, "Module"), out module)) return new { Success = Error, Message = "Invalid Module" };
            if (Get(q, "PageIndex") != null && (!int.TryParse(Get(q, "PageIndex"), out page) || page < 1)) page = 1;
            bool export = string.Equals(Get(q, "IsExport"), "true", StringComparison.OrdinalIgnoreCase);
            string mobile = Get(q, "MobileNo");
            DateTime? fromInsert, toInsert, fromSchedule, toSchedule, fromSent, toSent;
            try
            {
                fromInsert = ParseDay(Get(q, "FromDate"), "FromDate"); toInsert = ParseDay(Get(q, "ToDate"), "ToDate") ?? fromInsert;
                fromSchedule = ParseDay(Get(q, "FromScheduleTime"), "FromScheduleTime"); toSchedule = ParseDay(Get(q, "ToScheduleTime"), "ToScheduleTime") ?? fromSchedule;
                fromSent = ParseDay(Get(q, "FromSentTime"), "FromSentTime"); toSent = ParseDay(Get(q, "ToSentTime"), "ToSentTime") ?? fromSent;
            }
            catch (FormatException ex) { return new { Success = Error, Message = ex.Message }; }

            List<JObject> rows;
            lock (sync)
                rows = waLog.Where(r =>
                    (string.IsNullOrEmpty(orgId) ? (int?)r["ClientId"] == clientId : (string)r["OrganizationId"] == orgId)
                    && (status == 0 || (int?)r["eWhatsAppStatus"] == status)
                    && (module == 0 || (int?)r["eModule"] == module)
                    && (string.IsNullOrEmpty(mobile) || ((string)r["MobileNo"] ?? "").Contains(mobile) || ((string)r["WAGroupIdOrName"] ?? "").Contains(mobile))
                    // As the log query does: a row is in when it falls in any one of the date ranges given.
                    && ((fromInsert != null && InRange(Time(r["InsertTime"]), fromInsert, toInsert))
                        || (fromSchedule != null && InRange(Time(r["ScheduleTime"]), fromSchedule, toSchedule))
                        || (fromSent != null && InRange(Time(r["SentTime"]), fromSent, toSent))))
                .OrderByDescending(r => Time(r["InsertTime"])).ThenByDescending(r => Time(r["ScheduleTime"]))
                .Select(r => (JObject)r.DeepClone()).ToList();

            int total = rows.Count;
            var page_rows = export ? rows : rows.Skip((page - 1) * WALogRecordPPage).Take(WALogRecordPPage).ToList();
            int index = export ? 0 : (page - 1) * WALogRecordPPage;
            foreach (var r in page_rows)
            {
                r["RowIndex"] = ++index;
                r["TotalRecord"] = total;
                foreach (var f in new[] { "InsertTime", "LastUpdateTime", "SentTime", "ScheduleTime" })
                {
                    var t = Time(r[f]);
                    r[f] = t == null ? null : (JToken)t.Value.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
                    r[f + "Formatted"] = t == null ? null : (JToken)t.Value.ToString("dd-MM-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                }
                var org = orgs.FirstOrDefault(o => (string)o["OrganizationId"] == (string)r["OrganizationId"]);
                var client = clients.FirstOrDefault(c => (int?)c["ClientId"] == (int?)r["ClientId"]);
                r["OrganizationName"] = org == null ? null : org["OrganizationName"];
                r["ClientName"] = client == null ? null : client["ClientName"];
                r["Org_ClientName"] = (org == null ? "" : (string)org["OrganizationName"]) + " (" + (client == null ? "" : (string)client["ClientName"]) + ")";
            }
            // The service's own columns from each row: ModuleFormatted, StatusFormatted, TotalFiles and WAFiles (BU.GetWALog).
            var log = JArray.FromObject(BU.FormatWALog(new JArray(page_rows).ToObject<DataTable>()));
            // Null fields are left out, so the client's defaults stand.
            foreach (var p in log.Children<JObject>().SelectMany(r => r.Properties()).Where(p => p.Value.Type == JTokenType.Null).ToList()) p.Remove();
            return new JObject
            {
                ["Success"] = Success,
                ["Message"] = total == 0 ? "No Record Found." : total + " Record(s) Found.",
                ["lstZBWhatsAppLog"] = log
            };
        }

        object WAStatus(Dictionary<string, string> q, string body)
        {
            int status;
            if (!int.TryParse(Get(q, "WhatsAppStatus"), out status) || (status != Pending && status != Skip)) return new { Success = Error, Message = "Please Provide Valid Status." };
            List<int> ids;
            try { ids = JsonConvert.DeserializeObject<List<int>>(body) ?? new List<int>(); }
            catch { return new { Success = Error, Message = "Please send the message ids as a JSON array." }; }
            if (ids.Count == 0) return new { Success = Error, Message = "There is No Message(s) to change." };
            int changed = 0;
            string now = DateTimeOffset.UtcNow.ToOffset(Ist).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            lock (sync)
                foreach (var r in waLog.Where(r => ids.Contains((int)r["ZohoWhatsAppMsgId"]) && (int?)r["eWhatsAppStatus"] != status))
                {
                    r["eWhatsAppStatus"] = status;
                    r["LastUpdateTime"] = now;
                    changed++;
                }
            return new { Success = Success, Message = changed + " of " + ids.Count + " Message(s) changed." };
        }

        #endregion
    }
}
