using System;
using System.IO;
using Stubs.SqlServer;
using ZALDENO;

namespace Tests
{
    /// <summary>Interim: the SQL Server stand-in on a free port with a fresh database from Schema.sql (until h-schema's fixture lands).</summary>
    sealed class Db : IDisposable
    {
        readonly TdsServer server = new TdsServer();
        readonly string file = Path.Combine(Path.GetTempPath(), "db_" + Guid.NewGuid().ToString("N") + ".db");

        public Db()
        {
            int port = Hosts.FreePort();
            SqlEngine.CreateDatabase(file, Path.Combine(Hosts.RepoDir, "001_ZALDENO", "Schema.sql"));
            server.Start(port, file);
            DBHelper.ConnString = "Data Source=127.0.0.1," + port + ";User ID=sa;Password=sa";
        }

        public void Dispose()
        {
            server.Stop();
            try { File.Delete(file); } catch { }
        }
    }
}
