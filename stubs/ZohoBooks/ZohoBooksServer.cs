// Stand-in for the Zoho Books / Zoho Invoice REST API v3 (Zoho Inventory's v1 paths serve the same data) and for Zoho's accounts (OAuth) token
// endpoint, used by tests and local runs; not the real service.
//
// Serves http://127.0.0.1:<port>/ :
//   GET    {books|invoice}/v3/<module>?organization_id=..&page=&per_page=&sort_column=&sort_order=A|D
//          &date_start=&date_end=&last_modified_time=&search_text=&name_contains=&filter_by=Status.X&branch_ids=
//          &contact_type=&transaction_type=&is_tcs_request=&is_tds_request= (+ any other document field = value)
//          -> {"code":0,"message":"success","<list key>":[...],"page_context":{page,per_page,has_more_page,...}}
//          (list entries leave out the arrays of the full document, as Zoho does; per_page at most 200)
//   GET    .../<module>/<id>                  -> {"code":0,"message":"success","<singular>":{full document}}
//   POST   .../<module>                       (JSON body, or form/multipart/query field JSONString) -> created document, kept
//   PUT    .../<module>/<id>                  -> fields merged into the document
//   DELETE .../<module>/<id>
//   POST   .../<module>/<id>/status/<status>  -> status changed (e.g. invoices/<id>/status/void)
//   POST   .../<module>/<id>/submit|approve, vendorcredits/<id>/bills, bills/<id>/landedcost,
//          contacts/<id>/statements/email, items/<id>/image   (ZohoApps.cs)
//   POST   oauth/v2/token                     grant_type=authorization_code (client_id, client_secret, code)
//                                             -> access_token + refresh_token; grant_type=refresh_token -> new access_token
// CRM, Analytics, WorkDrive and the legacy authtoken API: ZohoApps.cs. Modules, list keys and singular keys: ZohoModules.cs. Both prefixes (books/v3, invoice/v3) serve the same data.
// Every API call needs "Authorization: Zoho-oauthtoken <token>" with a token from tokens.json (TokenStore.cs);
// an unknown or expired token gets HTTP 401 {"code":57,"message":"You are not authorized to perform this operation"}.
//
// Data: <dataDir>/organizations.json, <dataDir>/oauth.json (OAuth clients and their authorization codes),
// <dataDir>/<organization_id>/<module file>.json (a JSON array of full documents). Files are read once;
// what is posted is kept in memory for the life of the server (the files are not written).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.ZohoBooks
{
    public partial class ZohoBooksServer : StubServer
    {
        ZohoStore store;
        TokenStore tokens;
        string dataDir;
        int port;

        public TokenStore Tokens { get { return tokens; } }

        /// <summary>tokenDir: folder of the tokens.json shared with the ProductWeb stub (default: dataDir).</summary>
        public void Start(int port, string dataDir, string tokenDir)
        {
            this.port = port;
            this.dataDir = Path.GetFullPath(dataDir);
            store = new ZohoStore(this.dataDir);
            tokens = new TokenStore(string.IsNullOrEmpty(tokenDir) ? this.dataDir : tokenDir);
            Listen(port, "ZohoBooksStub");
        }

        #region request plumbing

        class Request
        {
            public string Method;
            public string[] Segments;
            public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, string> Form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public string Body = "";
            public string ContentType = "";
            public string Token;
            public System.Collections.Specialized.NameValueCollection Headers;

            public string Header(string name) { return Headers == null ? null : Headers[name]; }

            public string Q(string name)
            {
                string v;
                return Query.TryGetValue(name, out v) ? v : null;
            }

            public string QF(string name)
            {
                string v;
                if (Query.TryGetValue(name, out v)) return v;
                return Form.TryGetValue(name, out v) ? v : null;
            }
        }

        class Answer
        {
            public int Status = 200;
            public JObject Json;
            public string Text;          // a plain-text answer (the legacy authtoken API) instead of Json
            public byte[] File;          // a file (with its FileName) instead of Json
            public string FileName, Location;
        }

        static void ParsePairs(string text, Dictionary<string, string> into)
        {
            foreach (var p in Pairs(text)) into[p.Key] = p.Value;
        }

        protected override void Handle(HttpListenerContext ctx)
        {
            Answer a;
            try
            {
                var r = new Request { Method = ctx.Request.HttpMethod.ToUpperInvariant(), Headers = ctx.Request.Headers };
                string raw = ctx.Request.RawUrl ?? "/";
                int q = raw.IndexOf('?');
                string path = q < 0 ? raw : raw.Substring(0, q);
                ParsePairs(q < 0 ? "" : raw.Substring(q + 1), r.Query);
                r.Segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
                r.ContentType = ctx.Request.ContentType ?? "";
                if (ctx.Request.HasEntityBody)
                    using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) r.Body = sr.ReadToEnd();
                if (r.ContentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase)) ParsePairs(r.Body, r.Form);
                else if (r.ContentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase)) ParseMultipart(r);
                string auth = ctx.Request.Headers["Authorization"] ?? "";
                var m = Regex.Match(auth, @"^\s*Zoho-oauthtoken\s+(\S+)", RegexOptions.IgnoreCase);
                r.Token = m.Success ? m.Groups[1].Value : null;
                a = Route(r);
            }
            catch (Exception ex)
            {
                a = Error(500, -1, "Stub error: " + ex.Message);
            }
            try
            {
                byte[] bytes = a.File ?? Encoding.UTF8.GetBytes(a.Text ?? (a.Json == null ? "" : a.Json.ToString(Formatting.None)));
                ctx.Response.StatusCode = a.Status;
                ctx.Response.ContentType = a.File != null ? "application/octet-stream" : a.Text != null ? "text/plain;charset=UTF-8" : "application/json;charset=UTF-8";
                if (a.FileName != null) ctx.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + a.FileName + "\"");
                if (a.Location != null) ctx.Response.RedirectLocation = a.Location;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
            catch { }
        }

        static void ParseMultipart(Request r)
        {
            var b = Regex.Match(r.ContentType, "boundary=\"?([^\";]+)\"?");
            if (!b.Success) return;
            foreach (var part in r.Body.Split(new[] { "--" + b.Groups[1].Value }, StringSplitOptions.None))
            {
                var name = Regex.Match(part, "name=\"?([^\";\r\n]+)\"?");
                int start = part.IndexOf("\r\n\r\n");
                if (!name.Success || start < 0) continue;
                string v = part.Substring(start + 4);
                if (v.EndsWith("\r\n")) v = v.Substring(0, v.Length - 2);
                r.Form[name.Groups[1].Value] = v;
                var file = Regex.Match(part, "filename=\"?([^\";\r\n]+)\"?");
                if (file.Success) r.Form[name.Groups[1].Value + ".filename"] = file.Groups[1].Value;
            }
        }

        static Answer Error(int status, int code, string message)
        {
            return new Answer { Status = status, Json = new JObject { ["code"] = code, ["message"] = message } };
        }

        static Answer Ok(string message, string key = null, JToken value = null, int status = 200)
        {
            var j = new JObject { ["code"] = 0, ["message"] = message };
            if (key != null) j[key] = value;
            return new Answer { Status = status, Json = j };
        }

        #endregion

        Answer Route(Request r)
        {
            // The accounts server of a data centre: accounts.zoho.<dc>/... (no prefix: any data centre).
            string dc = null;
            if (r.Segments.Length > 0 && r.Segments[0].StartsWith("accounts.zoho.", StringComparison.OrdinalIgnoreCase))
            {
                dc = r.Segments[0].Substring("accounts.zoho.".Length).ToLowerInvariant();
                r.Segments = r.Segments.Skip(1).ToArray();
            }
            var s = r.Segments;
            if (s.Length == 3 && s[0].Equals("oauth", StringComparison.OrdinalIgnoreCase) && s[1].Equals("v2", StringComparison.OrdinalIgnoreCase) && s[2].Equals("token", StringComparison.OrdinalIgnoreCase))
                return r.Method == "POST" ? OAuthToken(r, dc) : Error(405, 5, "Invalid URL Passed");
            if (s.Length == 3 && s[0].Equals("oauth", StringComparison.OrdinalIgnoreCase) && s[2].Equals("auth", StringComparison.OrdinalIgnoreCase)) return OAuthConsent(r, dc);
            Answer other = RouteApps(r);
            if (other != null) return other;

            int skip;
            if (s.Length >= 2 && (s[0].Equals("books", StringComparison.OrdinalIgnoreCase) || s[0].Equals("invoice", StringComparison.OrdinalIgnoreCase)) && s[1].Equals("v3", StringComparison.OrdinalIgnoreCase)) skip = 2;
            else if (s.Length >= 2 && s[0].Equals("inventory", StringComparison.OrdinalIgnoreCase) && s[1].Equals("v1", StringComparison.OrdinalIgnoreCase)) skip = 2;
            else if (s.Length == 1 && s[0].StartsWith("DocTemplates_ItemImage_", StringComparison.OrdinalIgnoreCase)) return ItemDocument(r);
            else return Error(404, 5, "Invalid URL Passed");

            string[] rest;
            var module = ZohoModule.Find(s.Skip(skip).ToArray(), out rest);
            if (module == null) return Error(404, 5, "Invalid URL Passed");

            if (!tokens.IsValidAccessToken(r.Token)) return Error(401, 57, "You are not authorized to perform this operation");

            string orgId = r.Q("organization_id");
            lock (store.Sync)
            {
                if (module.PerOrganization && !store.IsOrganization(orgId))
                    return Error(400, 2, "Invalid value passed for organization_id");

                if (rest.Length == 0 && r.Method == "GET") return List(r, orgId, module);
                if (rest.Length == 0 && r.Method == "POST") return Create(r, orgId, module);
                if (rest.Length == 1 && r.Method == "GET") return ById(orgId, module, rest[0]);
                if (rest.Length == 2 && r.Method == "GET" && module.File == "contacts" && rest[1] == "address") return ContactAddresses(orgId, module, rest[0]);
                if (rest.Length == 1 && r.Method == "PUT") return Update(r, orgId, module, rest[0]);
                if (rest.Length == 1 && r.Method == "DELETE") return Delete(orgId, module, rest[0]);
                if (rest.Length == 3 && r.Method == "POST" && rest[1].Equals("status", StringComparison.OrdinalIgnoreCase)) return ChangeStatus(orgId, module, rest[0], rest[2]);
                if (rest.Length >= 2 && r.Method == "POST") return BooksAction(r, orgId, module, rest[0], string.Join("/", rest.Skip(1)).ToLowerInvariant());
                return Error(404, 5, "Invalid URL Passed");
            }
        }

        #region lists

        static readonly HashSet<string> ControlParams = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "organization_id", "page", "per_page", "sort_column", "sort_order", "search_text", "date_start", "date_end",
            "last_modified_time", "filter_by", "branch_ids", "branch_id", "is_tcs_request", "is_tds_request", "JSONString", "authtoken", "name_contains"
        };

        /// <summary>The documents of a module as listed: taxes also list the tax groups (tax_type "tax_group"), as Zoho does.</summary>
        List<JObject> ListSource(string orgId, ZohoModule m, Request r)
        {
            var docs = store.Docs(orgId, m).ToList();
            if (m.File == "taxes")
            {
                bool tcs = IsTrue(r.Q("is_tcs_request")), tds = IsTrue(r.Q("is_tds_request"));
                docs = docs.Where(d =>
                {
                    string kind = ((string)d["tax_specific_type"] ?? "").ToLowerInvariant();
                    if (tcs) return kind == "tcs";
                    if (tds) return kind == "tds";
                    return kind != "tcs" && kind != "tds";
                }).ToList();
                if (!tcs && !tds)
                    foreach (var g in store.Docs(orgId, "taxgroups"))
                        docs.Add(new JObject
                        {
                            ["tax_id"] = g["tax_group_id"], ["tax_name"] = g["tax_group_name"], ["tax_percentage"] = g["tax_group_percentage"],
                            ["tax_type"] = "tax_group", ["tax_specific_type"] = "", ["is_editable"] = true
                        });
            }
            return docs;
        }

        static bool IsTrue(string v) { return v != null && v.Equals("true", StringComparison.OrdinalIgnoreCase); }

        static string Str(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) return null;
            if (t.Type == JTokenType.Boolean) return (bool)t ? "true" : "false";
            if (t.Type == JTokenType.Float) return ((double)t).ToString(CultureInfo.InvariantCulture);
            return t.Type == JTokenType.Object || t.Type == JTokenType.Array ? null : (string)t;
        }

        static readonly string[] SearchFields =
        {
            "invoice_number", "bill_number", "payment_number", "creditnote_number", "vendor_credit_number", "entry_number",
            "reference_number", "customer_name", "vendor_name", "contact_name", "company_name", "name", "sku", "account_name",
            "tax_name", "description", "payee", "unit"
        };

        Answer List(Request r, string orgId, ZohoModule m)
        {
            IEnumerable<JObject> docs = ListSource(orgId, m, r);

            string nameContains = r.Q("name_contains");
            if (!string.IsNullOrEmpty(nameContains))
                docs = docs.Where(d => (Str(d["name"]) ?? "").IndexOf(nameContains, StringComparison.OrdinalIgnoreCase) >= 0);

            string search = r.Q("search_text");
            if (!string.IsNullOrEmpty(search))
                docs = docs.Where(d => SearchFields.Any(f => (Str(d[f]) ?? "").IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0));

            if (m.DateField != null)
            {
                var from = ZohoTime.Parse(r.Q("date_start"));
                var to = ZohoTime.Parse(r.Q("date_end"));
                if (from != null) docs = docs.Where(d => { var v = ZohoTime.Parse(Str(d[m.DateField])); return v != null && v.Value.Date >= from.Value.Date; });
                if (to != null) docs = docs.Where(d => { var v = ZohoTime.Parse(Str(d[m.DateField])); return v != null && v.Value.Date <= to.Value.Date; });
            }

            var modifiedSince = ZohoTime.Parse(r.Q("last_modified_time"));
            if (modifiedSince != null)
                docs = docs.Where(d => { var v = ZohoTime.Parse(Str(d["last_modified_time"])); return v != null && v.Value >= modifiedSince.Value; });

            string filterBy = r.Q("filter_by");
            if (!string.IsNullOrEmpty(filterBy))
            {
                int dot = filterBy.IndexOf('.');
                if (dot > 0)
                {
                    string field = Snake(filterBy.Substring(0, dot)), value = Snake(filterBy.Substring(dot + 1));
                    if (value != "all")
                        docs = docs.Where(d => string.Equals(Str(d[field]), value, StringComparison.OrdinalIgnoreCase));
                }
            }

            string branches = r.Q("branch_ids") ?? r.Q("branch_id");
            if (!string.IsNullOrEmpty(branches))
            {
                var ids = branches.Split(',').Select(x => x.Trim()).ToList();
                docs = docs.Where(d => ids.Contains(Str(d["branch_id"]) ?? ""));
            }

            // Any other parameter naming a document field (contact_type, transaction_type, customer_id, status, ...) must match it.
            var all = docs.ToList();
            foreach (var p in r.Query.Where(kv => !ControlParams.Contains(kv.Key)))
            {
                if (!all.Any(d => d[p.Key] != null)) continue;
                all = all.Where(d => string.Equals(Str(d[p.Key]), p.Value, StringComparison.OrdinalIgnoreCase)).ToList();
            }

            string sortColumn = r.Q("sort_column");
            string sortOrder = r.Q("sort_order") ?? "A";
            if (!string.IsNullOrEmpty(sortColumn))
            {
                Comparison<JObject> cmp = (x, y) => CompareValues(Str(x[sortColumn]), Str(y[sortColumn]));
                bool desc = sortOrder.StartsWith("D", StringComparison.OrdinalIgnoreCase);
                all = all.Select((d, i) => new { d, i }).OrderBy(x => x.d, Comparer<JObject>.Create((x, y) => desc ? cmp(y, x) : cmp(x, y))).ThenBy(x => x.i).Select(x => x.d).ToList();
            }

            int page = 1, perPage = 200;
            int v2;
            if (int.TryParse(r.Q("page"), out v2) && v2 > 0) page = v2;
            if (int.TryParse(r.Q("per_page"), out v2) && v2 > 0) perPage = Math.Min(v2, 200);
            var pageDocs = all.Skip((page - 1) * perPage).Take(perPage).Select(Summary).ToList();

            var answer = Ok("success", m.ListKey, new JArray(pageDocs));
            if (m.PerOrganization)
                answer.Json["page_context"] = new JObject
                {
                    ["page"] = page, ["per_page"] = perPage, ["has_more_page"] = all.Count > page * perPage,
                    ["report_name"] = m.Label + "s", ["applied_filter"] = filterBy ?? "Status.All",
                    ["sort_column"] = sortColumn ?? "created_time", ["sort_order"] = sortOrder, ["search_criteria"] = new JArray()
                };
            return answer;
        }

        /// <summary>Status.PartiallyPaid -> partially_paid.</summary>
        static string Snake(string s)
        {
            return Regex.Replace(s, "(?<=[a-z0-9])([A-Z])", "_$1").ToLowerInvariant();
        }

        static int CompareValues(string a, string b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            double da, db;
            if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out da) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out db)) return da.CompareTo(db);
            var ta = ZohoTime.Parse(a);
            var tb = ZohoTime.Parse(b);
            if (ta != null && tb != null && Regex.IsMatch(a, @"^\d{4}-\d\d-\d\d") && Regex.IsMatch(b, @"^\d{4}-\d\d-\d\d")) return ta.Value.CompareTo(tb.Value);
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A list entry: the document without its arrays (line items, taxes, applied invoices, ...), custom fields kept.</summary>
        static JObject Summary(JObject d)
        {
            var o = new JObject();
            foreach (var p in d.Properties())
                if (p.Value.Type != JTokenType.Array || p.Name == "custom_fields") o[p.Name] = p.Value.DeepClone();
            return o;
        }

        #endregion

        #region single documents

        JObject Find(string orgId, ZohoModule m, string id)
        {
            return store.Docs(orgId, m).FirstOrDefault(d => Str(d[m.IdField]) == id);
        }

        Answer NotFound(ZohoModule m)
        {
            return Error(404, 1002, m.Label + " does not exist.");
        }

        Answer ById(string orgId, ZohoModule m, string id)
        {
            var d = Find(orgId, m, id);
            return d == null ? NotFound(m) : Ok("success", m.SingleKey, d.DeepClone());
        }

        static JObject ReadPosted(Request r)
        {
            string json = r.QF("JSONString");
            if (json == null && r.Body.TrimStart().StartsWith("{")) json = r.Body;
            if (string.IsNullOrWhiteSpace(json)) return null;
            try { return ZohoStore.ParseJson(json) as JObject; } catch { return null; }
        }

        Answer Create(Request r, string orgId, ZohoModule m)
        {
            var doc = ReadPosted(r);
            if (doc == null) return Error(400, 4, "Invalid value passed for JSONString");
            string problem = Complete(orgId, m, doc, null);
            if (problem != null) return Error(400, 4, problem);
            doc[m.IdField] = store.NewId(orgId, m);
            store.Docs(orgId, m).Add(doc);
            return Ok("The " + m.Label.ToLowerInvariant() + " has been created.", m.SingleKey, doc.DeepClone(), 201);
        }

        Answer Update(Request r, string orgId, ZohoModule m, string id)
        {
            var d = Find(orgId, m, id);
            if (d == null) return NotFound(m);
            var changes = ReadPosted(r);
            if (changes == null) return Error(400, 4, "Invalid value passed for JSONString");
            var doc = (JObject)d.DeepClone();
            foreach (var p in changes.Properties())
                if (p.Name == "custom_fields" && doc[p.Name] is JArray held)
                    // Zoho changes the custom fields named (by label) and keeps the others
                    foreach (JObject cf in p.Value.OfType<JObject>())
                    {
                        var same = held.OfType<JObject>().FirstOrDefault(h => (string)h["label"] == (string)cf["label"]);
                        if (same != null) same.Merge(cf); else held.Add(cf.DeepClone());
                    }
                else doc[p.Name] = p.Value.DeepClone();
            doc[m.IdField] = id;
            string problem = Complete(orgId, m, doc, d);
            if (problem != null) return Error(400, 4, problem);
            var list = store.Docs(orgId, m);
            list[list.IndexOf(d)] = doc;
            return Ok(m.Label + " information has been updated.", m.SingleKey, doc.DeepClone());
        }

        Answer Delete(string orgId, ZohoModule m, string id)
        {
            var d = Find(orgId, m, id);
            if (d == null) return NotFound(m);
            store.Docs(orgId, m).Remove(d);
            return Ok("The " + m.Label.ToLowerInvariant() + " has been deleted.");
        }

        Answer ChangeStatus(string orgId, ZohoModule m, string id, string status)
        {
            var d = Find(orgId, m, id);
            if (d == null) return NotFound(m);
            // Any status word after /status/ is accepted for any module and stored lowercased,
            // without looking at the document's current status, whereas Zoho answers only the
            // status changes each module supports.
            d["status"] = status.ToLowerInvariant();
            d["last_modified_time"] = ZohoTime.Now();
            return Ok(m.Label + " status has been changed to " + status.ToLowerInvariant() + ".");
        }

        /// <summary>
        /// Fills what Zoho fills on a created or updated document: contact name, number, dates, status,
        /// line totals, tax total, total (and balance / unused amount). Returns an error text or null.
        /// </summary>
        string Complete(string orgId, ZohoModule m, JObject doc, JObject old)
        {
            string now = ZohoTime.Now();
            if (m.ContactIdField != null)
            {
                string contactId = Str(doc[m.ContactIdField]);
                bool required = m.File != "expenses";
                if (string.IsNullOrEmpty(contactId))
                {
                    if (required) return m.ContactIdField + " is required.";
                }
                else
                {
                    var contact = store.Docs(orgId, "contacts").FirstOrDefault(c => Str(c["contact_id"]) == contactId);
                    if (contact == null) return "Invalid value passed for " + m.ContactIdField;
                    doc[m.ContactNameField] = contact["contact_name"];
                }
            }
            if (m.File == "contacts" && string.IsNullOrEmpty(Str(doc["contact_name"]))) return "contact_name is required.";
            if ((m.File == "items" || m.File == "compositeitems") && string.IsNullOrEmpty(Str(doc["name"]))) return "name is required.";

            if (m.NumberField != null && string.IsNullOrEmpty(Str(doc[m.NumberField]))) doc[m.NumberField] = store.NewNumber(orgId, m);
            if (m.DateField != null && string.IsNullOrEmpty(Str(doc[m.DateField]))) doc[m.DateField] = ZohoTime.Today();
            if (m.File == "invoices" && string.IsNullOrEmpty(Str(doc["type"]))) doc["type"] = "invoice";
            if (m.NewStatus != null && string.IsNullOrEmpty(Str(doc["status"]))) doc["status"] = m.NewStatus;
            if (old == null || doc["created_time"] == null) doc["created_time"] = now;
            doc["last_modified_time"] = now;

            var lines = doc["line_items"] as JArray;
            FillAccountNames(orgId, doc);
            if (lines != null)
                foreach (var l in lines.OfType<JObject>())
                {
                    FillAccountNames(orgId, l);
                    var item = string.IsNullOrEmpty(Str(l["item_id"])) ? null : store.Docs(orgId, "items").FirstOrDefault(i => Str(i["item_id"]) == Str(l["item_id"]));
                    if (item != null)
                        foreach (var f in new[] { "name", "description", "sku", "hsn_or_sac", "unit", "product_type", "rate" })
                            if (l[f] == null && item[f] != null) l[f] = item[f].DeepClone();
                }
            if (m.File == "journals" && lines != null)
            {
                double debit = 0, credit = 0;
                foreach (var l in lines.OfType<JObject>())
                {
                    double amount = Num(l["amount"]);
                    if ((Str(l["debit_or_credit"]) ?? "").Equals("credit", StringComparison.OrdinalIgnoreCase)) credit += amount; else debit += amount;
                }
                if (Math.Round(debit - credit, 2) != 0) return "The journal is not balanced: debits " + debit + ", credits " + credit + ".";
                doc["total"] = Math.Round(debit, 2);
            }
            else if (lines != null && (m.File == "invoices" || m.File == "bills" || m.File == "creditnotes" || m.File == "vendorcredits" || m.File == "expenses"))
            {
                double subTotal = 0, taxTotal = 0;
                var taxAmounts = new Dictionary<string, double>();
                foreach (var l in lines.OfType<JObject>())
                {
                    double qty = l["quantity"] == null ? 1 : Num(l["quantity"]);
                    double lineTotal = l["item_total"] != null ? Num(l["item_total"]) : l["amount"] != null && l["rate"] == null ? Num(l["amount"]) : Math.Round(Num(l["rate"]) * qty, 2);
                    double discount = Num(l["discount"]);
                    if (l["item_total"] == null && discount > 0) lineTotal = Math.Round(lineTotal * (1 - discount / 100), 2);
                    if (l["quantity"] == null && l["rate"] != null) l["quantity"] = qty;
                    l["item_total"] = lineTotal;
                    if (m.File == "expenses") l["amount"] = lineTotal;
                    if (l["line_item_id"] == null) l["line_item_id"] = Guid.NewGuid().ToString("N").Substring(0, 12);
                    subTotal += lineTotal;
                    var tax = FindTax(orgId, Str(l["tax_id"]));
                    if (tax != null)
                    {
                        double pct = Num(tax["tax_percentage"] ?? tax["tax_group_percentage"]);
                        l["tax_name"] = tax["tax_name"] ?? tax["tax_group_name"];
                        l["tax_percentage"] = pct;
                        l["tax_amount"] = Math.Round(lineTotal * pct / 100, 2);
                        // A tax group is summed per member tax (CGST9 + SGST9), as Zoho lists them.
                        var parts = tax["taxes"] is JArray ? ((JArray)tax["taxes"]).OfType<JObject>().ToList() : new List<JObject> { tax };
                        foreach (var part in parts)
                        {
                            double partPct = Num(part["tax_percentage"]);
                            double t = Math.Round(lineTotal * partPct / 100, 2);
                            taxTotal += t;
                            string name = Str(part["tax_name"]) + " (" + partPct.ToString(CultureInfo.InvariantCulture) + "%)";
                            taxAmounts[name] = (taxAmounts.ContainsKey(name) ? taxAmounts[name] : 0) + t;
                        }
                    }
                }
                doc["sub_total"] = Math.Round(subTotal, 2);
                doc["tax_total"] = Math.Round(taxTotal, 2);
                doc["taxes"] = new JArray(taxAmounts.Select(kv => new JObject { ["tax_name"] = kv.Key, ["tax_amount"] = Math.Round(kv.Value, 2) }));
                double total = Math.Round(subTotal + taxTotal + Num(doc["shipping_charge"]) + Num(doc["adjustment"]), 2);
                doc["total"] = total;
                if (m.File == "expenses") doc["amount"] = total;
                if (m.File == "invoices" || m.File == "bills" || m.File == "creditnotes" || m.File == "vendorcredits") doc["balance"] = total;
            }
            if (m.File == "customerpayments" || m.File == "vendorpayments")
            {
                var applied = doc[m.File == "customerpayments" ? "invoices" : "bills"] as JArray;
                double used = applied == null ? 0 : applied.OfType<JObject>().Sum(x => Num(x["amount_applied"]));
                double amount = Num(doc["amount"]);
                if (used > amount + 0.001) return "The amount applied is more than the payment amount.";
                doc[m.File == "customerpayments" ? "unused_amount" : "balance"] = Math.Round(amount - used, 2);
            }
            return null;
        }

        /// <summary>Fills x_account_name (or account_name) beside every x_account_id (account_id) the chart of accounts knows.</summary>
        void FillAccountNames(string orgId, JObject o)
        {
            foreach (var p in o.Properties().Where(p => p.Name.EndsWith("account_id")).ToList())
            {
                string nameField = p.Name.Substring(0, p.Name.Length - 2) + "name";
                if (!string.IsNullOrEmpty(Str(o[nameField]))) continue;
                var acc = store.Docs(orgId, "chartofaccounts").FirstOrDefault(a => Str(a["account_id"]) == Str(p.Value));
                if (acc != null) o[nameField] = acc["account_name"];
            }
        }

        JObject FindTax(string orgId, string taxId)
        {
            if (string.IsNullOrEmpty(taxId)) return null;
            return store.Docs(orgId, "taxes").FirstOrDefault(t => Str(t["tax_id"]) == taxId)
                ?? store.Docs(orgId, "taxgroups").FirstOrDefault(t => Str(t["tax_group_id"]) == taxId);
        }

        static double Num(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) return 0;
            double d;
            return double.TryParse(Str(t), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        #endregion

        #region accounts (OAuth) stand-in

        JObject OAuthClient(string clientId)
        {
            var oauthFile = Path.Combine(dataDir, "oauth.json");
            var clients = File.Exists(oauthFile) ? (JArray)ZohoStore.ParseJson(File.ReadAllText(oauthFile))["clients"] : new JArray();
            return clients.OfType<JObject>().FirstOrDefault(c => Str(c["client_id"]) == clientId);
        }

        Answer OAuthToken(Request r, string dc)
        {
            string grant = r.QF("grant_type"), clientId = r.QF("client_id"), secret = r.QF("client_secret");
            var client = OAuthClient(clientId);
            if (client == null || Str(client["client_secret"]) != secret) return new Answer { Json = new JObject { ["error"] = "invalid_client" } };

            if (grant == "authorization_code")
            {
                string code = r.QF("code");
                // A code is good only at the accounts server of the data centre that issued it (codes: zoho.com, in_codes: zoho.in).
                bool known = (dc != "in" && client["codes"] is JArray && ((JArray)client["codes"]).Any(c => Str(c) == code))
                    || (dc != "com" && client["in_codes"] is JArray && ((JArray)client["in_codes"]).Any(c => Str(c) == code))
                    || IssuedCode(code, clientId, dc);
                if (!known || !tokens.UseCode(code)) return new Answer { Json = new JObject { ["error"] = "invalid_code" } };
                var access = tokens.IssueAccessToken(null, null, clientId);
                var refresh = tokens.IssueRefreshToken(null, null, clientId);
                // The api_domain handed out with a new token is this stub's own loopback address
                // and port, whereas Zoho's accounts server returns the zohoapis domain of its data
                // centre, so a client that sends its later calls to api_domain keeps talking to
                // the stub.
                return new Answer { Json = new JObject { ["access_token"] = access.token, ["refresh_token"] = refresh.token, ["api_domain"] = "http://127.0.0.1:" + port, ["token_type"] = "Bearer", ["expires_in"] = TokenStore.AccessTokenSeconds } };
            }
            if (grant == "refresh_token")
            {
                var refresh = tokens.FindRefreshToken(r.QF("refresh_token"));
                if (refresh == null || refresh.oauth_client_id != clientId) return new Answer { Json = new JObject { ["error"] = "invalid_code" } };
                var access = tokens.IssueAccessToken(refresh.client_id, refresh.zoho_app, clientId);
                // The refreshed token's api_domain is also the stub's loopback address rather than
                // Zoho's API domain, so clients keep calling the stub after a refresh.
                return new Answer { Json = new JObject { ["access_token"] = access.token, ["api_domain"] = "http://127.0.0.1:" + port, ["token_type"] = "Bearer", ["expires_in"] = TokenStore.AccessTokenSeconds } };
            }
            return new Answer { Json = new JObject { ["error"] = "unsupported_grant_type" } };
        }

        #endregion
    }
}
