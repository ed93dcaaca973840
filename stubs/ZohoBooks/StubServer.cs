// HTTP plumbing shared by the ZohoBooks and ProductWeb stand-ins (ProductWeb references this project), used by tests
// and local runs: a listener on http://127.0.0.1:<port>/ whose requests Handle answers on pool threads, and the
// reading of name=value pairs.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace Stubs.ZohoBooks
{
    public abstract class StubServer
    {
        HttpListener listener;

        protected void Listen(int port, string name)
        {
            var l = listener = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            l.Start();
            new Thread(() =>
            {
                while (l.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = l.GetContext(); }
                    catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true, Name = name }.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch { }
            listener = null;
        }

        protected abstract void Handle(HttpListenerContext ctx);

        /// <summary>The name=value pairs of a query string or form body, unescaped ('+' is a space).</summary>
        protected static IEnumerable<KeyValuePair<string, string>> Pairs(string text)
        {
            if (string.IsNullOrEmpty(text)) yield break;
            foreach (var pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int i = pair.IndexOf('=');
                string k = i < 0 ? pair : pair.Substring(0, i), v = i < 0 ? "" : pair.Substring(i + 1);
                yield return new KeyValuePair<string, string>(Uri.UnescapeDataString(k.Replace('+', ' ')), Uri.UnescapeDataString(v.Replace('+', ' ')));
            }
        }
    }
}
