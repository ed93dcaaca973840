using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using ZALDENO;
using ZALDENO.ZOHO;

namespace Tests
{
    /// <summary>What a request of the test site (Web) needs of this domain: the site's domain keeps statics of its own.</summary>
    static class Site
    {
        /// <summary>The query that hands this domain's database and hosts to a request.</summary>
        internal static string HostQuery() => "db=" + Uri.EscapeDataString(DBHelper.ConnString) + "&zoho=" + Uri.EscapeDataString(ZohoAPI.BaseURL)
            + "&addon=" + Uri.EscapeDataString(BU.AddOnURL) + "&portal=" + Uri.EscapeDataString(BU.PortalURL);

        /// <summary>In a request: the database and hosts HostQuery gave.</summary>
        internal static void UseHosts()
        {
            var q = HttpContext.Current.Request.QueryString;
            DBHelper.ConnString = q["db"];
            ZohoAPI.BaseURL = q["zoho"];
            BU.AddOnURL = q["addon"];
            BU.PortalURL = q["portal"];
        }

        /// <summary>
        /// In a request: the library asks its own site for Zoho tokens (ZU.GetCurrentURL, the request's address), as the
        /// product's site serves API/ZOHO/CFBOL.aspx; stubs/ProductWeb stands in for that API, so the request goes on as one
        /// made to the product web service's address (BU.AddOnURL), with the same session.
        /// </summary>
        internal static void AtProductWeb()
        {
            HttpContext was = HttpContext.Current;
            var site = new Uri(BU.AddOnURL);
            HttpContext.Current = new HttpContext(new AtAddress(site.Host, site.Port));
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, SessionStateUtility.GetHttpSessionStateFromContext(was));
        }

        class AtAddress : SimpleWorkerRequest
        {
            readonly string host;
            readonly int port;
            public AtAddress(string host, int port) : base("run.test", "", TextWriter.Null) { this.host = host; this.port = port; }
            public override string GetServerName() => host;
            public override int GetLocalPort() => port;
        }
    }
}
