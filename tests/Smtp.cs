using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Debian's aiosmtpd, a real SMTP server, on a free 127.0.0.1 port; it keeps each mail it receives in a Maildir,
    /// which Mails reads. Dispose stops it.
    /// </summary>
    public sealed class Smtp : IDisposable
    {
        public readonly int Port = Hosts.FreePort();
        readonly string dir = Path.Combine(Path.GetTempPath(), "smtp_" + Guid.NewGuid().ToString("N"));
        readonly Process server;

        public Smtp()
        {
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + Port + " -c aiosmtpd.handlers.Mailbox " + dir) { UseShellExecute = false });
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                try { new TcpClient("127.0.0.1", Port).Close(); return; } catch (SocketException) { }
            throw new Exception("aiosmtpd did not start on port " + Port);
        }

        /// <summary>The mails received so far, as the server wrote them (headers with X-RcptTo, then the MIME parts, base64 ones decoded).</summary>
        public string[] Mails => Directory.Exists(Path.Combine(dir, "new"))
            ? Directory.GetFiles(Path.Combine(dir, "new")).Select(f => Regex.Replace(File.ReadAllText(f),
                @"(?im)^content-transfer-encoding: base64\n((?:.+\n)*)\n([A-Za-z0-9+/=\n]+)", m => m.Groups[1].Value + "\n" + Encoding.UTF8.GetString(Convert.FromBase64String(m.Groups[2].Value)))).ToArray()
            : new string[0];

        public void Dispose()
        {
            try { server.Kill(); server.WaitForExit(); } catch (InvalidOperationException) { }
            try { Directory.Delete(dir, true); } catch { }
        }
    }
}
