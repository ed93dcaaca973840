// Stand-in for the product's own web service (CFBOL.aspx tokens, organisation names, version check and
// desktop sign-in; WhatsApp.aspx message log), used by tests and local runs; not the real service.
// See ProductWebServer.cs for what it serves.
// Usage: ProductWebStub.exe <port> <dataDir> [tokenDir]
//   tokenDir: folder of tokens.json, shared with the ZohoBooks stub (default: dataDir).
using System;
using System.Threading;

namespace Stubs.ProductWeb
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: ProductWebStub.exe <port> <dataDir> [tokenDir]");
                return 2;
            }
            var server = new ProductWebServer();
            server.Start(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null);
            Console.WriteLine("ProductWeb stub listening on http://127.0.0.1:" + args[0] + "/ (data " + args[1] + ", tokens " + server.Tokens.FilePath + ")");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
