// Stand-in for Tally (the accounting program's XML-over-HTTP interface) used by tests and local
// runs; not the real program. It answers the requests the connector sends, from the company
// books in its data folder (see TallyBooks).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace Stubs.Tally
{
    /// <summary>
    /// Answers XML POSTs on http://127.0.0.1:port/ (and localhost, the name the connector uses):
    /// "Export Data" reports (Voucher Register, List of Accounts), TDL COLLECTION requests and
    /// "Import Data". Errors, and every request while no company is open, are answered as
    /// ENVELOPE/RESPONSE/LINEERROR.
    /// </summary>
    public class TallyServer
    {
        private static readonly StringComparison IgnoreCase = StringComparison.OrdinalIgnoreCase;

        private HttpListener listener;

        private TallyBooks books;

        public void Start(int port, string dataDir)
        {
            books = new TallyBooks(dataDir);
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch { return; } // Stop ends the wait
                ThreadPool.QueueUserWorkItem(o => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string answer;
            try
            {
                string request = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (books)
                    answer = ToText(Process(request));
            }
            catch (Exception ex)
            {
                answer = ToText(Error(ex.Message));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private XElement Process(string request)
        {
            // A request without a body (a browser's GET) is told the server runs, as Tally does.
            if (request.Trim() == "")
                return new XElement("RESPONSE", "Tally stub is running");
            XElement envelope = Parse(request).Root;
            string company = books.Company();
            if (company == "")
                return Error("No company is open in Tally");
            XElement header = envelope.Element("HEADER");
            string tallyRequest = (string)header?.Element("TALLYREQUEST") ?? "";
            if (((string)header?.Element("TYPE") ?? "").Trim().Equals("COLLECTION", IgnoreCase))
                return CollectionAnswer(envelope, (string)header.Element("ID") ?? "");
            if (tallyRequest.Trim().StartsWith("Import", IgnoreCase))
                return books.Import(envelope);
            if (tallyRequest.Trim().StartsWith("Export", IgnoreCase))
                return ReportAnswer(envelope, company);
            return Error("Unknown Request, cannot be processed");
        }

        /// <summary>
        /// Voucher Register by VOUCHERTYPENAME and SVFROMDATE/SVTODATE (each optional), or List
        /// of Accounts (groups and ledgers), in Tally's export form.
        /// </summary>
        private XElement ReportAnswer(XElement envelope, string company)
        {
            XElement desc = envelope.Element("BODY")?.Element("EXPORTDATA")?.Element("REQUESTDESC");
            string report = ((string)desc?.Element("REPORTNAME") ?? "").Trim();
            Dictionary<string, string> variables = Variables(desc?.Element("STATICVARIABLES"));
            if (report.Equals("Voucher Register", IgnoreCase))
                return ExportEnvelope("Vouchers", company, books.VoucherRegister(Value(variables, "VOUCHERTYPENAME"), Value(variables, "SVFROMDATE"), Value(variables, "SVTODATE")));
            if (report.Equals("List of Accounts", IgnoreCase))
                return ExportEnvelope("All Masters", company, books.ListOfAccounts());
            return Error("Could not find Report '" + report + "'!");
        }

        /// <summary>
        /// Evaluates the collection the TDL defines (named by HEADER.ID): its TYPE picks the
        /// objects, its FILTERs name SYSTEM formulae, and STATICVARIABLES give the ## variables.
        /// </summary>
        private XElement CollectionAnswer(XElement envelope, string id)
        {
            XElement desc = envelope.Element("BODY")?.Element("DESC");
            XElement tdl = desc?.Element("TDL")?.Element("TDLMESSAGE");
            XElement collection = tdl?.Elements("COLLECTION").FirstOrDefault(c => ((string)c.Attribute("NAME") ?? "").Equals(id, IgnoreCase)) ?? tdl?.Element("COLLECTION");
            if (collection == null)
                return Error("Could not find Collection '" + id + "'!");
            List<string> formulae = collection.Elements("FILTER").SelectMany(f => f.Value.Split(',')).Select(n => n.Trim()).Where(n => n != "")
                .Select(n => (string)tdl.Elements("SYSTEM").FirstOrDefault(s => ((string)s.Attribute("NAME") ?? "").Equals(n, IgnoreCase)) ?? n).ToList();
            List<XElement> found = books.Collection((string)collection.Element("TYPE") ?? (string)collection.Attribute("TYPE"), formulae, Variables(desc.Element("STATICVARIABLES")));
            return new XElement("ENVELOPE",
                new XElement("HEADER", new XElement("VERSION", 1), new XElement("STATUS", 1)),
                new XElement("BODY", new XElement("DESC"),
                    new XElement("DATA", new XElement("COLLECTION", new XAttribute(XNamespace.Xmlns + "UDF", TallyBooks.UDF.NamespaceName), found))));
        }

        /// <summary>
        /// Tally's export form: each object in its own TALLYMESSAGE under IMPORTDATA, so the
        /// answer can be imported again.
        /// </summary>
        internal static XElement ExportEnvelope(string report, string company, IEnumerable<XElement> objects)
        {
            return new XElement("ENVELOPE",
                new XElement("HEADER", new XElement("TALLYREQUEST", "Import Data")),
                new XElement("BODY", new XElement("IMPORTDATA",
                    new XElement("REQUESTDESC", new XElement("REPORTNAME", report), new XElement("STATICVARIABLES", new XElement("SVCURRENTCOMPANY", company))),
                    new XElement("REQUESTDATA", objects.Select(o => new XElement("TALLYMESSAGE", new XAttribute(XNamespace.Xmlns + "UDF", TallyBooks.UDF.NamespaceName), o))))));
        }

        private static XElement Error(string message)
        {
            return new XElement("ENVELOPE",
                new XElement("HEADER", new XElement("VERSION", 1), new XElement("STATUS", 0)),
                new XElement("RESPONSE", new XElement("LINEERROR", message)));
        }

        private static Dictionary<string, string> Variables(XElement staticVariables)
        {
            Dictionary<string, string> variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (staticVariables != null)
                foreach (XElement variable in staticVariables.Elements())
                    variables[variable.Name.LocalName] = variable.Value.Trim();
            return variables;
        }

        private static string Value(Dictionary<string, string> variables, string name)
        {
            string value;
            return variables.TryGetValue(name, out value) ? value : "";
        }

        /// <summary>
        /// Tally writes and accepts character references such as &amp;#4; that XML 1.0 forbids.
        /// </summary>
        internal static XDocument Parse(string text)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(text), new XmlReaderSettings() { CheckCharacters = false, IgnoreWhitespace = true }))
                return XDocument.Load(reader);
        }

        internal static string ToText(XElement element)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings() { OmitXmlDeclaration = true, Indent = true, CheckCharacters = false }))
                element.WriteTo(writer);
            return text.ToString();
        }
    }
}
