// Stand-in for Zoho CRM, Zoho Analytics (API v1 and v2), Zoho WorkDrive, Zoho accounts' consent page and legacy authtoken API
// and a few more Books calls, used by tests and local runs; not the real services. Served beside the Books API (ZohoBooksServer.cs) on the same port:
//   crm/v2/<Module>[/search?criteria=(Field:equals:value)]?page=&per_page=   -> {"data":[...],"info":{page,per_page,count,more_records}}
//          (200 a page at most); GET <Module>/<id>; POST/PUT <Module>[/<id>] {"data":[{..}]}; DELETE <Module>/<id>;
//          POST <Module>/actions/add_tags|remove_tags?ids=&tag_names=; POST <Module>/<id>/Attachments (multipart "file")
//          Records: data/crm/<Module>.json (an array with "id"s); a module without a file is unknown.
//   api/<owner email>/<workspace name>/<view name>?ZOHO_ACTION=EXPORT&ZOHO_CRITERIA=   (Analytics v1)
//          -> {"response":{"uri","action":"EXPORT","result":{"column_order":[..],"rows":[[..]]}}}
//   restapi/v2/workspaces/<ws>/views/<view>/data?CONFIG={"criteria":..}  -> {"status":"success","data":[{column:value}]}
//   restapi/v2/bulk/workspaces/<ws>/views/<view>/data?CONFIG=           -> an export job {"data":{"jobId"}}, done JobSeconds later;
//   restapi/v2/bulk/workspaces/<ws>/exportjobs/<jobId>/data             -> its rows, or HTTP 400 "failure" while it runs
//   restapi/v2/workspaces/<ws>/datasources                              -> {"data":{"dataSources":[{viewId,viewName}]}}
//   POST|PUT restapi/v2/workspaces/<ws>/views/<view>/rows?CONFIG={"columns":{..}[,"criteria":".."]}  -> row added / rows updated
//          Analytics calls need the header ZANALYTICS-ORGID of the workspace's organisation. Data: data/analytics/workspaces.json.
//   workdrive/api/v1/files/<folder>/files?page[limit]=&page[offset]=   -> {"data":[{id,type:"files",attributes:{name,parent_id,type}}]}
//          POST files {"data":{"attributes":{name,parent_id}}} (new folder), PATCH files/<id> (rename),
//          POST upload?filename=&parent_id=&override-name-exist= (multipart "content"). Data: data/workdrive/files.json.
//   apiauthtoken/nb/create?SCOPE=&EMAIL_ID=&PASSWORD=   (accounts, legacy) -> text AUTHTOKEN=..\nRESULT=TRUE, or CAUSE=..\nRESULT=FALSE
//          Users: data/accounts.json [{email, password}].
//   GET oauth/v2/auth?client_id=&redirect_uri=&scope=&response_type=code&state=   (accounts, consent) -> 302 to redirect_uri?state=&code=
//   GET contacts/<id>/address (Books) -> the contact's addresses; GET DocTemplates_ItemImage_<document id>.zbfs?organization_id=
//          (Books web host) -> an item's document or image from data/<org>/documents/
// Every call but the accounts' ones needs a token of tokens.json (TokenStore.cs). What is posted is kept in memory only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Stubs.ZohoBooks
{
    public partial class ZohoBooksServer
    {
        /// <summary>Seconds an Analytics export job takes before its data can be read.</summary>
        public int JobSeconds = 4;
        readonly Dictionary<string, List<JObject>> appData = new Dictionary<string, List<JObject>>();
        readonly Dictionary<string, Tuple<DateTime, JArray>> jobs = new Dictionary<string, Tuple<DateTime, JArray>>();
        long nextId = 9100000000001;

        List<JObject> AppDocs(string file)
        {
            List<JObject> list;
            if (!appData.TryGetValue(file, out list))
            {
                string path = Path.Combine(dataDir, file);
                appData[file] = list = File.Exists(path) ? ((JArray)ZohoStore.ParseJson(File.ReadAllText(path))).OfType<JObject>().ToList() : null;
            }
            return list;
        }

        string NewAppId() { return (nextId++).ToString(); }

        static bool Is(string[] s, int i, string v) { return s.Length > i && s[i].Equals(v, StringComparison.OrdinalIgnoreCase); }

        static Answer Json(int status, JObject json) { return new Answer { Status = status, Json = json }; }

        /// <summary>The answer of a CRM, Analytics, WorkDrive or legacy accounts call; null for a path of the Books API.</summary>
        Answer RouteApps(Request r)
        {
            var s = r.Segments;
            if (Is(s, 0, "apiauthtoken") && Is(s, 1, "nb") && Is(s, 2, "create")) return LegacyAuthToken(r);
            bool crm = Is(s, 0, "crm") && Is(s, 1, "v2"), wd = Is(s, 0, "workdrive") && Is(s, 1, "api") && Is(s, 2, "v1");
            bool za1 = Is(s, 0, "api") && s.Length == 4, za2 = Is(s, 0, "restapi") && Is(s, 1, "v2");
            if (!crm && !wd && !za1 && !za2) return null;
            lock (store.Sync)
            {
                if (crm) return tokens.IsValidAccessToken(r.Token) ? Crm(r, s.Skip(2).ToArray()) : Json(401, new JObject { ["code"] = "INVALID_TOKEN", ["details"] = new JObject(), ["message"] = "invalid oauth token", ["status"] = "error" });
                if (wd) return tokens.IsValidAccessToken(r.Token) ? WorkDrive(r, s.Skip(3).ToArray()) : WdError(401, "F000", "Invalid OAuth token.");
                if (!tokens.IsValidAccessToken(r.Token)) return ZaError(za1, r, 401, 8535, "Invalid OAuth token");
                return za1 ? AnalyticsV1(r, s) : AnalyticsV2(r, s.Skip(2).ToArray());
            }
        }

        #region CRM

        static JObject CrmResult(string code, string message, JObject details, string status = "success")
        {
            return new JObject { ["code"] = code, ["details"] = details, ["message"] = message, ["status"] = status };
        }

        static Answer CrmAnswer(int status, params JObject[] results) { return Json(status, new JObject { ["data"] = new JArray(results) }); }

        Answer Crm(Request r, string[] s)
        {
            var docs = s.Length == 0 ? null : AppDocs(Path.Combine("crm", s[0] + ".json"));
            if (docs == null) return Json(400, CrmResult("INVALID_MODULE", "the module name given seems to be invalid", new JObject(), "error"));
            // Zoho CRM accepts at most 100 records in one insert call, but this stub adds every
            // record in the posted data array, with no limit.
            if (s.Length == 1 && r.Method == "GET" || s.Length == 2 && s[1] == "search") return CrmList(r, docs);
            if (s.Length == 1 && r.Method == "POST")
            {
                var added = new List<JObject>();
                foreach (var rec in CrmPosted(r))
                {
                    rec["id"] = NewAppId();
                    rec["Created_Time"] = rec["Modified_Time"] = ZohoTime.Now();
                    docs.Add(rec);
                    added.Add(CrmResult("SUCCESS", "record added", new JObject { ["id"] = rec["id"], ["Created_Time"] = rec["Created_Time"] }));
                }
                return added.Count == 0 ? Json(400, CrmResult("INVALID_DATA", "the data given is empty", new JObject(), "error")) : CrmAnswer(201, added.ToArray());
            }
            if (s.Length == 3 && s[1] == "actions" && r.Method == "POST") return CrmTags(r, docs, s[2]);
            var doc = s.Length < 2 ? null : docs.FirstOrDefault(d => Str(d["id"]) == s[1]);
            if (doc == null) return Json(400, CrmResult("INVALID_DATA", "the related id given seems to be invalid", new JObject { ["id"] = s.Length > 1 ? s[1] : "" }, "error"));
            if (s.Length == 2 && r.Method == "GET") return Json(200, new JObject { ["data"] = new JArray(doc.DeepClone()) });
            if (s.Length == 2 && r.Method == "PUT")
            {
                foreach (var rec in CrmPosted(r).Take(1))
                    foreach (var p in rec.Properties().Where(p => p.Name != "id")) doc[p.Name] = p.Value.DeepClone();
                doc["Modified_Time"] = ZohoTime.Now();
                return CrmAnswer(200, CrmResult("SUCCESS", "record updated", new JObject { ["id"] = doc["id"] }));
            }
            if (s.Length == 2 && r.Method == "DELETE")
            {
                docs.Remove(doc);
                return CrmAnswer(200, CrmResult("SUCCESS", "record deleted", new JObject { ["id"] = doc["id"] }));
            }
            if (s.Length == 3 && s[2] == "Attachments" && r.Method == "POST" && r.Form.ContainsKey("file"))
            {
                var att = new JObject { ["id"] = NewAppId(), ["File_Name"] = r.Form.ContainsKey("file.filename") ? r.Form["file.filename"] : "file", ["Size"] = r.Form["file"].Length.ToString() };
                if (!(doc["Attachments"] is JArray)) doc["Attachments"] = new JArray();
                ((JArray)doc["Attachments"]).Add(att);
                return CrmAnswer(200, CrmResult("SUCCESS", "attachment uploaded successfully", new JObject { ["id"] = att["id"], ["Modified_Time"] = ZohoTime.Now() }));
            }
            return Json(400, CrmResult("INVALID_URL_PATTERN", "Please check if the URL trying to access is a correct one", new JObject(), "error"));
        }

        static IEnumerable<JObject> CrmPosted(Request r)
        {
            JObject body = null;
            try { body = ZohoStore.ParseJson(r.Body) as JObject; } catch { }
            return body != null && body["data"] is JArray ? ((JArray)body["data"]).OfType<JObject>() : Enumerable.Empty<JObject>();
        }

        Answer CrmList(Request r, List<JObject> docs)
        {
            IEnumerable<JObject> found = docs;
            // criteria: (Field:equals|starts_with:value) joined by and
            foreach (Match c in Regex.Matches(r.Q("criteria") ?? "", @"\(?\(([^:()]+):(equals|starts_with):([^)]*)\)"))
            {
                string field = c.Groups[1].Value, op = c.Groups[2].Value, value = c.Groups[3].Value;
                found = found.Where(d => op == "equals" ? string.Equals(Str(d[field]), value, StringComparison.OrdinalIgnoreCase)
                    : (Str(d[field]) ?? "").StartsWith(value, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            var all = found.ToList();
            int page, perPage;
            if (!int.TryParse(r.Q("page"), out page) || page < 1) page = 1;
            if (!int.TryParse(r.Q("per_page"), out perPage) || perPage < 1 || perPage > 200) perPage = 200;
            var rows = all.Skip((page - 1) * perPage).Take(perPage).Select(d => d.DeepClone()).ToList();
            // When nothing matches, this stub answers 200 with an empty data array and a count of
            // 0. Zoho CRM answers 204 No Content with no body for a list or search that finds no
            // records.
            return Json(200, new JObject
            {
                ["data"] = new JArray(rows),
                ["info"] = new JObject { ["per_page"] = perPage, ["count"] = rows.Count, ["page"] = page, ["more_records"] = all.Count > page * perPage }
            });
        }

        Answer CrmTags(Request r, List<JObject> docs, string action)
        {
            var names = (r.Q("tag_names") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToList();
            if ((action != "add_tags" && action != "remove_tags") || names.Count == 0) return Json(400, CrmResult("INVALID_DATA", "invalid data", new JObject(), "error"));
            var results = new List<JObject>();
            foreach (string id in (r.Q("ids") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var doc = docs.FirstOrDefault(d => Str(d["id"]) == id);
                if (doc == null) { results.Add(CrmResult("INVALID_DATA", "the related id given seems to be invalid", new JObject { ["id"] = id }, "error")); continue; }
                var tags = (doc["Tag"] as JArray ?? new JArray()).Select(t => Str(t["name"])).ToList();
                tags = action == "add_tags" ? tags.Union(names).ToList() : tags.Except(names).ToList();
                doc["Tag"] = new JArray(tags.Select(t => new JObject { ["name"] = t }));
                results.Add(CrmResult("SUCCESS", "tags updated successfully", new JObject { ["id"] = id, ["tags"] = new JArray(tags) }));
            }
            return CrmAnswer(200, results.ToArray());
        }

        #endregion

        #region Analytics

        static Answer ZaError(bool v1, Request r, int status, int code, string message)
        {
            if (v1) return Json(status, new JObject { ["response"] = new JObject { ["uri"] = "/" + string.Join("/", r.Segments), ["action"] = r.Q("ZOHO_ACTION"), ["error"] = new JObject { ["code"] = code, ["message"] = message } } });
            return Json(status, new JObject { ["status"] = "failure", ["summary"] = message, ["data"] = new JObject { ["errorCode"] = code, ["errorMessage"] = message } });
        }

        /// <summary>The workspace by id (v2) or by owner and name (v1), checked against the ZANALYTICS-ORGID header.</summary>
        JObject Workspace(Request r, string id, string owner, string name, out Answer error)
        {
            var ws = (AppDocs(Path.Combine("analytics", "workspaces.json")) ?? new List<JObject>()).FirstOrDefault(w => id != null ? Str(w["workspace_id"]) == id
                : string.Equals(Str(w["owner"]), owner, StringComparison.OrdinalIgnoreCase) && Str(w["workspace_name"]) == name);
            error = ws == null ? ZaError(id == null, r, 400, 7103, "Workspace not found")
                : r.Header("ZANALYTICS-ORGID") != Str(ws["org_id"]) ? ZaError(id == null, r, 400, 8084, "Invalid ZANALYTICS-ORGID for the workspace") : null;
            return error == null ? ws : null;
        }

        static JObject View(JObject ws, string idOrName)
        {
            return ((JArray)ws["views"]).OfType<JObject>().FirstOrDefault(v => Str(v["view_id"]) == idOrName || Str(v["view_name"]) == idOrName);
        }

        static JObject Config(Request r)
        {
            try { return ZohoStore.ParseJson(r.Q("CONFIG") ?? "{}") as JObject ?? new JObject(); } catch { return new JObject(); }
        }

        /// <summary>The rows of a view matching an Analytics criteria: "Column" op 'value' clauses joined by and (op = != &lt;&gt; &gt; &lt; &gt;= &lt;=).</summary>
        static List<JArray> Matching(JObject view, string criteria)
        {
            var columns = ((JArray)view["columns"]).Select(c => (string)c).ToList();
            var rows = ((JArray)view["rows"]).OfType<JArray>().ToList();
            // Each comparison found here narrows the rows. Comparisons joined by "or" are still
            // applied as if joined by "and", and clauses with operators such as LIKE or IN match
            // no pattern and are skipped. Zoho Analytics criteria are SQL-style expressions that
            // support these.
            foreach (Match c in Regex.Matches(criteria ?? "", @"""([^""]+)""\s*(<>|!=|>=|<=|=|>|<)\s*(?:'([^']*)'|([\d.]+))"))
            {
                int col = columns.IndexOf(c.Groups[1].Value);
                if (col < 0) return new List<JArray>();
                string op = c.Groups[2].Value, value = c.Groups[3].Success ? c.Groups[3].Value : c.Groups[4].Value;
                rows = rows.Where(row =>
                {
                    int cmp = Compare(Str(row[col]), value);
                    switch (op) { case "=": return cmp == 0; case ">": return cmp > 0; case "<": return cmp < 0; case ">=": return cmp >= 0; case "<=": return cmp <= 0; default: return cmp != 0; }
                }).ToList();
            }
            return rows;
        }

        static int Compare(string a, string b)
        {
            double x, y;
            DateTime p, q;
            if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out x) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out y)) return x.CompareTo(y);
            if (DateTime.TryParse(a, CultureInfo.InvariantCulture, DateTimeStyles.None, out p) && DateTime.TryParse(b, CultureInfo.InvariantCulture, DateTimeStyles.None, out q)) return p.CompareTo(q);
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        static JArray AsObjects(JObject view, IEnumerable<JArray> rows)
        {
            var columns = ((JArray)view["columns"]).Select(c => (string)c).ToList();
            return new JArray(rows.Select(row => new JObject(columns.Select((c, i) => new JProperty(c, row[i].DeepClone())))));
        }

        Answer AnalyticsV1(Request r, string[] s)
        {
            Answer error;
            var ws = Workspace(r, null, s[1], s[2], out error);
            if (ws == null) return error;
            var view = View(ws, s[3]);
            // ZOHO_OUTPUT_FORMAT, ZOHO_ERROR_FORMAT and ZOHO_API_VERSION are neither read nor
            // checked, and the answer is always JSON. Analytics API v1 requires these parameters
            // and can also answer in other formats such as CSV or XML.
            if (view == null || r.Q("ZOHO_ACTION") != "EXPORT") return ZaError(true, r, 400, 7138, view == null ? "View " + s[3] + " not found" : "Unsupported ZOHO_ACTION");
            var result = new JObject { ["column_order"] = view["columns"].DeepClone(), ["rows"] = new JArray(Matching(view, r.Q("ZOHO_CRITERIA")).Select(x => x.DeepClone())) };
            return Json(200, new JObject { ["response"] = new JObject { ["uri"] = "/" + string.Join("/", s), ["action"] = "EXPORT", ["result"] = result } });
        }

        Answer AnalyticsV2(Request r, string[] s)
        {
            bool bulk = Is(s, 0, "bulk");
            if (bulk) s = s.Skip(1).ToArray();
            Answer error = ZaError(false, r, 404, 7005, "Invalid URL");
            var ws = Is(s, 0, "workspaces") && s.Length > 1 ? Workspace(r, s[1], null, null, out error) : null;
            if (ws == null) return error;
            if (s.Length == 3 && Is(s, 2, "datasources") && !bulk)
                return Json(200, new JObject { ["status"] = "success", ["summary"] = "Get datasources", ["data"] = new JObject { ["dataSources"] = new JArray(((JArray)ws["views"]).Select(v => new JObject { ["viewId"] = v["view_id"], ["viewName"] = v["view_name"] })) } });
            if (bulk && s.Length == 5 && Is(s, 2, "exportjobs") && Is(s, 4, "data"))
            {
                Tuple<DateTime, JArray> job;
                if (!jobs.TryGetValue(s[1] + "/" + s[3], out job)) return ZaError(false, r, 400, 8123, "Export job " + s[3] + " not found");
                if (DateTime.UtcNow < job.Item1) return ZaError(false, r, 400, 8124, "Export job " + s[3] + " is not completed yet");
                return Json(200, new JObject { ["status"] = "success", ["summary"] = "Download exported data", ["data"] = job.Item2.DeepClone() });
            }
            var view = s.Length == 5 && Is(s, 2, "views") ? View(ws, s[3]) : null;
            if (view == null) return ZaError(false, r, 400, 7138, "View not found");
            var config = Config(r);
            if (Is(s, 4, "data") && r.Method == "GET")
            {
                var rows = AsObjects(view, Matching(view, Str(config["criteria"])));
                if (!bulk) return Json(200, new JObject { ["status"] = "success", ["summary"] = "Export data", ["data"] = rows });
                string jobId = NewAppId();
                jobs[s[1] + "/" + jobId] = Tuple.Create(DateTime.UtcNow.AddSeconds(JobSeconds), rows);
                return Json(200, new JObject { ["status"] = "success", ["summary"] = "Create bulk export job", ["data"] = new JObject { ["jobId"] = jobId } });
            }
            if (Is(s, 4, "rows") && !bulk && (r.Method == "POST" || r.Method == "PUT") && config["columns"] is JObject)
            {
                var columns = ((JArray)view["columns"]).Select(c => (string)c).ToList();
                var set = (JObject)config["columns"];
                var unknown = set.Properties().FirstOrDefault(p => !columns.Contains(p.Name));
                if (unknown != null) return ZaError(false, r, 400, 8504, "Column " + unknown.Name + " not found");
                if (r.Method == "POST")
                {
                    var row = new JArray(columns.Select(c => set[c] == null ? JValue.CreateNull() : set[c].DeepClone()));
                    ((JArray)view["rows"]).Add(row);
                    return Json(200, new JObject { ["status"] = "success", ["summary"] = "Add row", ["data"] = AsObjects(view, new[] { row })[0] });
                }
                var matching = Matching(view, Str(config["criteria"]));
                foreach (var row in matching)
                    foreach (var p in set.Properties()) row[columns.IndexOf(p.Name)] = p.Value.DeepClone();
                return Json(200, new JObject { ["status"] = "success", ["summary"] = "Update rows", ["data"] = new JObject { ["updatedRows"] = matching.Count } });
            }
            return ZaError(false, r, 400, 7005, "Invalid URL");
        }

        #endregion

        #region WorkDrive

        static Answer WdError(int status, string id, string title)
        {
            return Json(status, new JObject { ["errors"] = new JArray(new JObject { ["id"] = id, ["title"] = title }) });
        }

        static JObject WdFile(JObject f)
        {
            return new JObject { ["id"] = f["id"], ["type"] = "files", ["attributes"] = new JObject { ["name"] = f["name"], ["parent_id"] = f["parent_id"], ["type"] = f["type"], ["resource_id"] = f["id"] } };
        }

        Answer WorkDrive(Request r, string[] s)
        {
            var files = AppDocs(Path.Combine("workdrive", "files.json")) ?? new List<JObject>();
            Func<string, JObject> find = id => files.FirstOrDefault(f => Str(f["id"]) == id);
            if (Is(s, 0, "files") && s.Length == 3 && Is(s, 2, "files") && r.Method == "GET")
            {
                if (find(s[1]) == null) return WdError(404, "R013", "The resource does not exist.");
                int limit, offset;
                if (!int.TryParse(r.Q("page[limit]"), out limit) || limit < 1 || limit > 50) limit = 50;
                int.TryParse(r.Q("page[offset]"), out offset);
                var page = files.Where(f => Str(f["parent_id"]) == s[1]).Skip(Math.Max(offset, 0)).Take(limit).Select(WdFile);
                return Json(200, new JObject { ["data"] = new JArray(page) });
            }
            if (Is(s, 0, "files") && s.Length <= 2 && (r.Method == "POST" || r.Method == "PATCH"))
            {
                JObject attributes = null;
                try { attributes = ((JObject)ZohoStore.ParseJson(r.Body))["data"]["attributes"] as JObject; } catch { }
                string name = attributes == null ? null : Str(attributes["name"]);
                if (string.IsNullOrWhiteSpace(name) || Regex.IsMatch(name, @"[\\/:*?""<>|]")) return WdError(400, "F7001", "Invalid name for a file or folder.");
                JObject folder;
                if (r.Method == "POST")
                {
                    string parent = Str(attributes["parent_id"]);
                    if (s.Length != 1 || find(parent ?? "") == null) return WdError(404, "R013", "The resource does not exist.");
                    folder = new JObject { ["id"] = NewAppId(), ["name"] = name, ["parent_id"] = parent, ["type"] = "folder" };
                    files.Add(folder);
                }
                else
                {
                    folder = s.Length == 2 ? find(s[1]) : null;
                    if (folder == null) return WdError(404, "R013", "The resource does not exist.");
                    folder["name"] = name;
                }
                return Json(r.Method == "POST" ? 201 : 200, new JObject { ["data"] = WdFile(folder) });
            }
            if (Is(s, 0, "upload") && s.Length == 1 && r.Method == "POST")
            {
                string parent = r.Q("parent_id"), name = r.Q("filename") ?? (r.Form.ContainsKey("content.filename") ? r.Form["content.filename"] : null);
                if (find(parent ?? "") == null) return WdError(404, "R013", "The resource does not exist.");
                if (!r.Form.ContainsKey("content") || string.IsNullOrEmpty(name)) return WdError(400, "F7001", "No file content given.");
                var same = files.FirstOrDefault(f => Str(f["parent_id"]) == parent && Str(f["name"]) == name);
                if (same != null && !IsTrue(r.Q("override-name-exist"))) return WdError(409, "F7004", "A file with the name " + name + " already exists.");
                var file = same ?? new JObject { ["id"] = NewAppId(), ["name"] = name, ["parent_id"] = parent, ["type"] = "file" };
                file["size"] = r.Form["content"].Length;
                if (same == null) files.Add(file);
                return Json(200, new JObject { ["data"] = new JArray(WdFile(file)) });
            }
            return WdError(404, "F6016", "URL Rule is not configured");
        }

        #endregion

        /// <summary>A Books action on one document (called under store.Sync): approval, applying a vendor credit or a landed cost,
        /// mailing a statement, an item image.</summary>
        Answer BooksAction(Request r, string orgId, ZohoModule m, string id, string action)
        {
            var d = Find(orgId, m, id);
            if (d == null) return NotFound(m);
            var posted = ReadPosted(r);
            string label = m.Label.ToLowerInvariant();
            if (action == "submit" || action == "approve")
            {
                string need = action == "submit" ? "draft" : "pending_approval";
                if (Str(d["status"]) != need) return Error(400, 4017, "Only a " + need.Replace('_', ' ') + " " + label + " can be " + (action == "submit" ? "submitted" : "approved") + ".");
                d["status"] = action == "submit" ? "pending_approval" : "approved";
                d["last_modified_time"] = ZohoTime.Now();
                return Ok(action == "submit" ? "The " + label + " has been submitted for approval." : "You have approved the " + label + ".");
            }
            if (action == "bills" && m.File == "vendorcredits")
            {
                var applied = posted == null ? null : posted["bills"] as JArray;
                if (applied == null || applied.Count == 0) return Error(400, 4, "Invalid value passed for bills");
                double total = applied.Sum(a => Num(a["amount_applied"]));
                if (total > Num(d["balance"]) + 0.001) return Error(400, 4, "The amount applied is more than the vendor credit balance.");
                foreach (JObject a in applied.OfType<JObject>())
                {
                    var bill = store.Docs(orgId, "bills").FirstOrDefault(b => Str(b["bill_id"]) == Str(a["bill_id"]));
                    if (bill == null) return Error(400, 4, "Invalid value passed for bill_id");
                    if (Num(a["amount_applied"]) > Num(bill["balance"]) + 0.001) return Error(400, 4, "The amount applied is more than the balance of bill " + Str(bill["bill_number"]) + ".");
                }
                foreach (JObject a in applied.OfType<JObject>())
                {
                    var bill = store.Docs(orgId, "bills").First(b => Str(b["bill_id"]) == Str(a["bill_id"]));
                    bill["balance"] = Math.Round(Num(bill["balance"]) - Num(a["amount_applied"]), 2);
                    bill["status"] = Num(bill["balance"]) == 0 ? "paid" : "partially_paid";
                }
                d["balance"] = Math.Round(Num(d["balance"]) - total, 2);
                d["status"] = Num(d["balance"]) == 0 ? "closed" : "open";
                return Ok("Credits have been applied to the bill(s).");
            }
            if (action == "landedcost" && m.File == "bills")
            {
                if (posted == null) return Error(400, 4, "Invalid value passed for JSONString");
                if (!(d["landed_costs"] is JArray)) d["landed_costs"] = new JArray();
                ((JArray)d["landed_costs"]).Add(posted);
                return Ok("Landed cost has been applied to the bill.");
            }
            if (action == "statements/email" && m.File == "contacts")
            {
                var to = posted == null ? null : posted["to_mail_ids"] as JArray;
                if (to == null || to.Count == 0) return Error(400, 4, "Please enter the email address of the recipient.");
                if (!(d["statements_mailed"] is JArray)) d["statements_mailed"] = new JArray();
                ((JArray)d["statements_mailed"]).Add(new JObject { ["to_mail_ids"] = to, ["from_date"] = r.Q("start_date"), ["to_date"] = r.Q("end_date"), ["sent_time"] = ZohoTime.Now() });
                return Ok("Statement has been sent to the " + (Str(d["contact_type"]) ?? "customer") + ".");
            }
            if (action == "image" && (m.File == "items" || m.File == "compositeitems") && r.Form.ContainsKey("image"))
            {
                d["image_name"] = r.Form.ContainsKey("image.filename") ? r.Form["image.filename"] : "image";
                d["image_document_id"] = NewAppId();
                return Ok("The item image has been uploaded.");
            }
            return Error(404, 5, "Invalid URL Passed");
        }

        readonly Dictionary<string, Tuple<string, string>> issuedCodes = new Dictionary<string, Tuple<string, string>>();

        /// <summary>The consent page (GET oauth/v2/auth): the user agrees at once; the browser is sent back to redirect_uri with a
        /// new code, good at this data centre's accounts server only.</summary>
        Answer OAuthConsent(Request r, string dc)
        {
            string clientId = r.Q("client_id"), redirect = r.Q("redirect_uri");
            if (OAuthClient(clientId) == null) return Json(400, new JObject { ["error"] = "invalid_client" });
            if (string.IsNullOrEmpty(redirect) || string.IsNullOrEmpty(r.Q("scope")) || r.Q("response_type") != "code") return Json(400, new JObject { ["error"] = "invalid_request" });
            string code = "1000." + TokenStore.NewToken().Substring(5, 32);
            // A code kept here never runs out and stays usable for as long as the process runs.
            // Zoho accounts makes authorization codes short-lived.
            lock (issuedCodes) issuedCodes[code] = Tuple.Create(clientId, dc ?? "com");
            // Any data centre other than "in", including eu or au, is reported as location "us".
            // Zoho accounts gives each data centre its own location value.
            return new Answer { Status = 302, Json = new JObject(), Location = redirect + (redirect.Contains("?") ? "&" : "?") + "state=" + Uri.EscapeDataString(r.Q("state") ?? "")
                + "&code=" + code + "&location=" + (dc == "in" ? "in" : "us") + "&accounts-server=" + Uri.EscapeDataString("https://accounts.zoho." + (dc ?? "com")) };
        }

        bool IssuedCode(string code, string clientId, string dc)
        {
            Tuple<string, string> issued;
            lock (issuedCodes) return code != null && issuedCodes.TryGetValue(code, out issued) && issued.Item1 == clientId && (dc == null || dc == issued.Item2);
        }

        /// <summary>Contacts/&lt;id&gt;/address: the billing and shipping addresses and the other addresses of the contact.</summary>
        Answer ContactAddresses(string orgId, ZohoModule m, string id)
        {
            var d = Find(orgId, m, id);
            if (d == null) return NotFound(m);
            var list = new JArray(new[] { d["billing_address"], d["shipping_address"] }.OfType<JObject>().Concat((d["addresses"] as JArray ?? new JArray()).OfType<JObject>()).Select(a => a.DeepClone()));
            return Ok("success", "addresses", list);
        }

        /// <summary>An item's document or image file (DocTemplates_ItemImage_&lt;document id&gt;.zbfs?organization_id=, token in the
        /// header or as authtoken): data/&lt;organization_id&gt;/documents/&lt;document id&gt;.&lt;file type&gt;.</summary>
        Answer ItemDocument(Request r)
        {
            if (!tokens.IsValidAccessToken(r.Token ?? r.Q("authtoken"))) return Error(401, 57, "You are not authorized to perform this operation");
            string orgId = r.Q("organization_id"), docId = r.Segments[0].Substring("DocTemplates_ItemImage_".Length).Replace(".zbfs", "");
            JObject doc;
            lock (store.Sync)
            {
                if (!store.IsOrganization(orgId)) return Error(400, 2, "Invalid value passed for organization_id");
                // An item's documents, or its image (image_document_id, image_name, image_type).
                doc = store.Docs(orgId, "items").SelectMany(i => (i["documents"] as JArray ?? new JArray()).OfType<JObject>()
                    .Concat(new[] { new JObject { ["document_id"] = i["image_document_id"], ["file_name"] = i["image_name"], ["file_type"] = i["image_type"] } }))
                    .FirstOrDefault(x => Str(x["document_id"]) == docId);
            }
            string path = doc == null ? null : Path.Combine(dataDir, orgId, "documents", docId + "." + Str(doc["file_type"]));
            if (path == null || !File.Exists(path)) return Error(404, 1002, "The document does not exist.");
            return new Answer { File = File.ReadAllBytes(path), FileName = Str(doc["file_name"]) };
        }

        /// <summary>Zoho accounts' legacy authtoken: a new token for a known user and password (it never expires).</summary>
        Answer LegacyAuthToken(Request r)
        {
            var user = (AppDocs("accounts.json") ?? new List<JObject>()).FirstOrDefault(u => string.Equals(Str(u["email"]), r.Q("EMAIL_ID"), StringComparison.OrdinalIgnoreCase));
            string head = "#\n#" + DateTime.UtcNow.ToString("ddd MMM dd HH:mm:ss 'UTC' yyyy", CultureInfo.InvariantCulture) + "\n";
            if (user == null) return new Answer { Text = head + "CAUSE=NO_SUCH_USER\nRESULT=FALSE\n" };
            if (Str(user["password"]) != r.Q("PASSWORD")) return new Answer { Text = head + "CAUSE=INVALID_PASSWORD\nRESULT=FALSE\n" };
            if (string.IsNullOrEmpty(r.Q("SCOPE"))) return new Answer { Text = head + "CAUSE=INVALID_SCOPE\nRESULT=FALSE\n" };
            return new Answer { Text = head + "AUTHTOKEN=" + tokens.IssueLegacyToken().token + "\nRESULT=TRUE\n" };
        }
    }
}
