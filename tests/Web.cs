using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Threading;
using ZALDENO;

namespace Tests
{
    /// <summary>
    /// Runs library code inside a real ASP.NET request under Mono's System.Web. The application folder (a temp folder named
    /// admin.talrevia.example, as the admin site's is) holds a web.config that maps *.test to WebHandler, bin/ with the test's
    /// assemblies and a copy of 001_ZALDENO/Web (the files the jobs read under ~/). One application serves the whole run; its
    /// cookies (the session's among them) are kept from response to request as a browser keeps them.
    /// </summary>
    public static class Web
    {
        public static readonly string AppDir = Path.Combine(Path.GetTempPath(), "web_" + Guid.NewGuid().ToString("N"), "admin.talrevia.example");
        static WebHost host;
        static readonly Dictionary<string, string> cookies = new Dictionary<string, string>();

        /// <summary>
        /// Requests path?query (a page post when form or files are given; files are name -> (file name, bytes), read by a
        /// FileUpload of that ID added to the page's Form) with clientId, unless 0, signed into the session (kept from request
        /// to request), on 127.0.0.1:port (where a stand-in may serve the rest of the site, such as API/ZOHO/CFBOL.aspx),
        /// runs code in the page (HttpContext.Current.Handler) and returns what it returned, the response and its
        /// status; an exception there comes back as an exception here. code must capture nothing (it crosses into the
        /// application's domain): it reads its input from the request.
        /// </summary>
        public static WebResult Run(Func<object> code, string path = "/run.test", string query = "", int clientId = 0,
            Dictionary<string, string> form = null, Dictionary<string, Tuple<string, byte[]>> files = null, int port = 80)
        {
            // The application uses the database this domain's DBHelper points at, and its Zoho stand-in if one is set;
            // Zoho's own host never.
            var request = new WebRequest { Path = path.TrimStart('/'), Query = query, ClientId = clientId, Code = code, Port = port, ConnString = DBHelper.ConnString,
                ZohoURL = ZALDENO.ZOHO.ZohoAPI.BaseURL.StartsWith("http://127.0.0.1") ? ZALDENO.ZOHO.ZohoAPI.BaseURL : "http://127.0.0.1:1/" };
            if (form != null || files != null)
            {
                var body = new MemoryStream();
                Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
                foreach (var f in new Dictionary<string, string>(form ?? new Dictionary<string, string>()) { ["__EVENTTARGET"] = "" })
                    write("--b\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                foreach (var f in files ?? new Dictionary<string, Tuple<string, byte[]>>())
                {
                    write("--b\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"; filename=\"" + f.Value.Item1 + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                    body.Write(f.Value.Item2, 0, f.Value.Item2.Length);
                    write("\r\n");
                }
                write("--b--\r\n");
                request.Body = body.ToArray();
            }
            if (host == null)
            {
                host = Start();
                AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { Directory.Delete(Path.GetDirectoryName(AppDir), true); } catch { } };
            }
            request.Cookies = string.Join("; ", cookies.Select(c => c.Key + "=" + c.Value));
            WebResult result = host.Process(request);
            foreach (string setCookie in result.SetCookies)
            {
                string pair = setCookie.Split(';')[0];
                int eq = pair.IndexOf('=');
                cookies[pair.Substring(0, eq)] = pair.Substring(eq + 1);
            }
            if (result.Error != null)
                throw new Exception("In the request: " + result.Error);
            return result;
        }

        static WebHost Start()
        {
            string repo = Hosts.RepoDir, bin = Path.Combine(AppDir, "bin");
            foreach (string file in Directory.GetFiles(Path.Combine(repo, "001_ZALDENO", "Web"), "*", SearchOption.AllDirectories))
                CopyTo(file, Path.Combine(AppDir, file.Substring(Path.Combine(repo, "001_ZALDENO", "Web").Length + 1)));
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                CopyTo(file, Path.Combine(bin, Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(AppDir, "web.config"), "<configuration><system.web><httpHandlers>"
                + "<add verb=\"*\" path=\"*.test\" type=\"Tests.WebHandler, Tests\"/></httpHandlers></system.web></configuration>");
            return (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/", AppDir);
        }

        static void CopyTo(string from, string to)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(from, to, true);
        }
    }

    [Serializable]
    public class WebRequest
    {
        public string Path, Query, Cookies, ConnString, ZohoURL;
        public byte[] Body;
        public int ClientId, Port;
        public Func<object> Code;
    }

    [Serializable]
    public class WebResult
    {
        public object Value;
        public string Error, Body = "";
        public int Status;
        public List<string> SetCookies = new List<string>();
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
    }

    /// <summary>The application's side: one request at a time through HttpRuntime.ProcessRequest.</summary>
    public class WebHost : MarshalByRefObject
    {
        public override object InitializeLifetimeService() => null;

        public WebResult Process(WebRequest request)
        {
            var output = new StringWriter();
            var worker = new Worker(request, output);
            HttpRuntime.ProcessRequest(worker);
            worker.Done.WaitOne();
            worker.Result.Body = output.ToString();
            return worker.Result;
        }
    }

    class Worker : SimpleWorkerRequest
    {
        public readonly WebRequest Request;
        public readonly WebResult Result = new WebResult();
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public Worker(WebRequest request, TextWriter output) : base(request.Path, request.Query, output) { Request = request; }

        public override int GetLocalPort() => Request.Port;
        public override string GetHttpVerbName() => Request.Body == null ? "GET" : "POST";
        public override string GetKnownRequestHeader(int index)
        {
            if (index == HeaderCookie) return Request.Cookies;
            if (index == HeaderContentType && Request.Body != null) return "multipart/form-data; boundary=b";
            if (index == HeaderContentLength && Request.Body != null) return Request.Body.Length.ToString();
            return base.GetKnownRequestHeader(index);
        }
        public override byte[] GetPreloadedEntityBody() => Request.Body;
        public override bool IsEntireEntityBodyIsPreloaded() => true;
        public override void SendStatus(int statusCode, string statusDescription) => Result.Status = statusCode;
        public override void SendKnownResponseHeader(int index, string value) => SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (name == "Set-Cookie") Result.SetCookies.Add(value);
            else Result.Headers[name] = value;
        }
        public override void EndOfRequest()
        {
            base.EndOfRequest();
            Done.Set();
        }
    }

    /// <summary>
    /// The page web.config maps *.test to (a page with a ScriptManager in its form, as the site's pages have, so scripts the
    /// library registers are rendered): signs the request's client into the session, points the library at the test's
    /// database and hosts and runs its code. A redirect ends the request as it does on a site.
    /// </summary>
    public class WebHandler : Page, IRequiresSessionState
    {
        protected override void OnInit(EventArgs e)
        {
            var form = new HtmlForm();
            Controls.Add(form);
            form.Controls.Add(new ScriptManager());
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            var worker = (Worker)((IServiceProvider)Context).GetService(typeof(HttpWorkerRequest));
            DBHelper.ConnString = worker.Request.ConnString;
            ZALDENO.ZOHO.ZohoAPI.BaseURL = worker.Request.ZohoURL;
            if (worker.Request.ClientId != 0)
                Session[LoginUtilities.SessionId] = worker.Request.ClientId;
            try
            {
                worker.Result.Value = worker.Request.Code();
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                worker.Result.Error = ex.ToString();
            }
        }
    }
}
