/*
 * Builds the settings the library reads before any stub starts: SysConfig.xml is created if
 * missing, because SetSysValue writes into it. Each chosen server gets a port from FreePort and
 * its own copy of stubs/<name>/data under a unique temp folder, so runs never change the
 * repository data. The Books and web servers share one tokens folder. SetHostsFromSysConfig runs
 * after the URLs are written so the library takes them up, and the SMS gateway URLs are then set
 * straight on BU fields. Dispose stops whatever was started and removes the temp folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DALTATRA;
using Stubs.ProductWeb;
using Stubs.SmsGateway;
using Stubs.Tally;
using Stubs.ZohoBooks;
using ZALDENO;

namespace Tests
{
    /// <summary>
    /// Starts the stand-ins on free 127.0.0.1 ports, each on a copy of its data folder, and points the program at them
    /// through SysConfig.xml as a user would; Dispose stops them.
    /// </summary>
    public sealed class Hosts : IDisposable
    {
        /// <summary>
        /// Four levels above the test binaries' folder is the repository root, where the stubs
        /// folder lives.
        /// </summary>
        public static readonly string RepoDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
        /// <summary>
        /// A fresh GUID per instance keeps the folders of separate Hosts apart.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "hosts_" + Guid.NewGuid().ToString("N"));
        public TallyServer Tally;
        public ZohoBooksServer Zoho;
        public ProductWebServer Web;
        public SmsGatewayServer Sms;

        public Hosts(bool tally = true, bool zoho = true, bool web = true, bool sms = false)
        {
            string exeDir = AppHelper.GetExecutablePath();
            // The check joins the path with a backslash, so it assumes Windows paths; the write
            // uses Path.Combine.
            if (!File.Exists(exeDir + "\\SysConfig.xml"))
                File.WriteAllText(Path.Combine(exeDir, "SysConfig.xml"), "<sysconfig></sysconfig>");
            // One tokens folder is handed to both the Books and web servers, so both work from the
            // same token files.
            string tokens = Dir("tokens");
            if (tally)
            {
                Tally = new TallyServer();
                int port = FreePort();
                Tally.Start(port, Copy("Tally"));
                // The Tally port goes both into SysConfig.xml and into AppHelper.PortNo.
                AppHelper.SetSysValue(CS.SysPort, port.ToString());
                AppHelper.PortNo = port.ToString();
            }
            if (zoho)
            {
                Zoho = new ZohoBooksServer();
                int port = FreePort();
                Zoho.Start(port, Copy("ZohoBooks"), tokens);
                AppHelper.SetSysValue(AppHelper.SysZohoAPIURL, "http://127.0.0.1:" + port + "/");
            }
            if (web)
            {
                Web = new ProductWebServer();
                int port = FreePort();
                Web.Start(port, Copy("ProductWeb"), tokens);
                AppHelper.SetSysValue(AppHelper.SysAddOnURL, "http://127.0.0.1:" + port + "/");
                // The add-on and site URLs both point at the same web stub.
                AppHelper.SetSysValue(AppHelper.SysSiteURL, "http://127.0.0.1:" + port + "/");
            }
            // Runs after the config values are written; the SMS URLs below do not go through
            // SysConfig.xml.
            AppHelper.SetHostsFromSysConfig();
            if (sms)
            {
                Sms = new SmsGatewayServer();
                int port = FreePort();
                Sms.Start(port, Copy("SmsGateway"));
                string url = "http://127.0.0.1:" + port + "/";
                // One gateway server serves all three providers, each under its own path.
                BU.SMSGatewayHubURL = url + SmsGatewayServer.Hub + "/";
                BU.MobileADZURL = url + SmsGatewayServer.MobileADZ + "/";
                BU.BulkSMSIndiaURL = url + SmsGatewayServer.BulkSMSIndia + "/";
            }
        }

        string Dir(string name)
        {
            string dir = Path.Combine(Root, name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        string Copy(string stub)
        {
            // e.g. stubs/Tally/data is copied into Root/Tally.
            string from = Path.Combine(RepoDir, "stubs", stub, "data"), to = Dir(stub);
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // Cutting from.Length + 1 characters leaves the path relative to the data folder,
                // so ".../data/a/b.json" becomes "a/b.json".
                string target = Path.Combine(to, file.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return to;
        }

        internal static int FreePort()
        {
            // Port 0 lets the operating system choose a free loopback port, which is read back and
            // released for the server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Tally?.Stop();
            Zoho?.Stop();
            Web?.Stop();
            Sms?.Stop();
            // Delete failures are swallowed so Dispose never throws, for example when a stub still
            // holds a file open.
            try { Directory.Delete(Root, true); } catch { }
        }
    }
}
