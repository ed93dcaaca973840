using System;
using System.IO;
using Stubs.SqlServer;
using ZALDENO;

namespace Tests
{
    /// <summary>
    /// A fresh database made from Schema.sql (beside ZALDENO.dll), served by the SQL Server stand-in on a free 127.0.0.1
    /// port and set as DBHelper.ConnString; Dispose stops it.
    /// </summary>
    sealed class Db : IDisposable
    {
        readonly TdsServer server = new TdsServer();
        readonly string file = Path.Combine(Path.GetTempPath(), "zaldeno_" + Guid.NewGuid().ToString("N") + ".db");

        public Db()
        {
            SqlEngine.CreateDatabase(file, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql"));
            int port = Hosts.FreePort();
            server.Start(port, file);
            DBHelper.ConnString = "Data Source=127.0.0.1," + port + ";User ID=sa;Password=sa";
        }

        public void Dispose()
        {
            server.Stop();
            DBHelper.ConnString = string.Empty;
            try { File.Delete(file); } catch { }
        }
    }
}
