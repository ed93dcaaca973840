// Stand-in for SQL Server used by tests and local runs; not the real server.
using System;
using System.IO;
using System.Threading;

namespace Stubs.SqlServer
{
    public static class Program
    {
        /// <summary>
        /// Arguments: port, schema file (T-SQL CREATE TABLE statements), database file. Runs until
        /// the process is stopped (Ctrl-C).
        /// </summary>
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            SqlEngine.CreateDatabase(args[2], args[1]);
            TdsServer server = new TdsServer();
            server.Start(port, args[2]);
            Console.WriteLine("SQL Server stub listening on 127.0.0.1," + port + " with its database in " + Path.GetFullPath(args[2]));
            ManualResetEvent stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stopped.Set(); };
            stopped.WaitOne();
            server.Stop();
        }
    }
}
