// Stand-in for the Zoho Books / Zoho Invoice REST API v3 (and Zoho's OAuth token endpoint), used by
// tests and local runs; not the real service. See ZohoBooksServer.cs for what it serves.
// Usage: ZohoBooksStub.exe <port> <dataDir> [tokenDir]
//   tokenDir: folder of tokens.json, shared with the ProductWeb stub (default: dataDir).
using System;
using System.Threading;

namespace Stubs.ZohoBooks
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: ZohoBooksStub.exe <port> <dataDir> [tokenDir]");
                return 2;
            }
            var server = new ZohoBooksServer();
            server.Start(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null);
            Console.WriteLine("ZohoBooks stub listening on http://127.0.0.1:" + args[0] + "/ (data " + args[1] + ", tokens " + server.Tokens.FilePath + ")");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
