// Stand-in for the three SMS gateways (SMSGatewayHub, MobileADZ, BulkSMSIndia), used by tests and local runs; not the
// real gateways. See SmsGatewayServer.cs for what it serves.
// Usage: SmsGatewayStub.exe <port> <dataDir>
using System;
using System.Threading;

namespace Stubs.SmsGateway
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SmsGatewayStub.exe <port> <dataDir>");
                return 2;
            }
            var server = new SmsGatewayServer();
            server.Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("SMS gateway stub listening on http://127.0.0.1:" + args[0] + "/{SMSGatewayHub,MobileADZ,BulkSMSIndia}/ (data " + args[1] + ")");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
