// Stand-in for Tally (the accounting program's XML-over-HTTP interface) used by tests and local
// runs; not the real program.
using System;
using System.IO;
using System.Threading;

namespace Stubs.Tally
{
    public static class Program
    {
        /// <summary>
        /// Arguments: port (default 9000) and data folder (default the data folder beside the
        /// exe). Runs until the process is stopped.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 9000;
            string dataDir = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            TallyServer server = new TallyServer();
            server.Start(port, dataDir);
            Console.WriteLine("Tally stub listening on http://127.0.0.1:" + port + "/ with data in " + Path.GetFullPath(dataDir));
            ManualResetEvent stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stopped.Set(); };
            stopped.WaitOne();
            server.Stop();
        }
    }
}
