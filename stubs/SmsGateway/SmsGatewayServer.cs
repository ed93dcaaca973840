// Stand-in for the three SMS gateways the library sends through (SMSUtilities, BU.ManageSenderId), used by tests and
// local runs; not the real gateways. One listener serves all three, each under its own path; the library's base URL
// settings (BU.SMSGatewayHubURL, BU.MobileADZURL, BU.BulkSMSIndiaURL) point at http://127.0.0.1:<port>/<Provider>/.
//
//   SMSGatewayHub/api/mt/SendSMS?APIKey=&number=&senderid=&text=&channel=1|2&DCS=0|8&flashsms=0|1[&schedtime=yyyy/MM/dd hh:mm:ss tt]
//       -> {"ErrorCode":"000","ErrorMessage":"Done","JobId":..,"MessageData":[{"Number":..,"MessageId":..}]} or an ErrorCode/ErrorMessage
//   SMSGatewayHub/smsapi/checkdelivery.aspx?user=&password=&messageid=   -> "#<STATE>"
//   MobileADZ/smsapi.aspx?username=&password=&to=&sender=&message=&route=route2|route3[&unicode=1][&datetime=yyyy-MM-dd HH:mm:ss]
//       -> the numeric message id, or a text saying why not
//   MobileADZ/dlr.aspx?msgid=                                           -> "<STATE>" ("0" for an id it did not send)
//   MobileADZ/SenderidRequest.aspx?username=&password=&senderid=        -> the request is kept (SenderIdRequests)
//   BulkSMSIndia/sendSMS?username=&apikey=&numbers=&sendername=&message=&smstype=PROMO|TRANS[&scheduled=yyyyMMddHHmm]
//       -> {"status":"success","msgid":..} or {"status":"error","message":..}
//   BulkSMSIndia/getDLR?username=&apikey=&msgid=                        -> [{"dlr_status":"<STATE>"}]
//
// Credentials are checked against that provider's accounts in <dataDir>/accounts.json; others are refused (a delivery
// report with "Failed#InvalidLogin"). A number must have 10 digits starting 6-9 (a leading 91 is dropped), else "Invalid
// Number". Each message gets its own id and is kept (Messages) with the state it ends in: the state <dataDir>/delivery.txt
// names for its number (number=STATE lines, read at each send), else DELIVRD; until a scheduled time (India time) it is PENDING.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stubs.ZohoBooks;

namespace Stubs.SmsGateway
{
    public class SmsMessage
    {
        public string Provider, Id, UserName, Number, Text, Sender, Route, State;
        public bool Unicode, Flash;
        public DateTime? Schedule;
    }

    public class SmsGatewayServer : StubServer
    {
        public const string Hub = "SMSGatewayHub", MobileADZ = "MobileADZ", BulkSMSIndia = "BulkSMSIndia";
        public readonly List<SmsMessage> Messages = new List<SmsMessage>();
        public readonly List<string> SenderIdRequests = new List<string>();
        string dataDir;
        List<JObject> accounts;
        int lastId = 1000;

        public void Start(int port, string dataDir)
        {
            this.dataDir = Path.GetFullPath(dataDir);
            accounts = JArray.Parse(File.ReadAllText(Path.Combine(this.dataDir, "accounts.json"))).OfType<JObject>().ToList();
            Listen(port, "SmsGatewayStub");
        }

        protected override void Handle(HttpListenerContext ctx)
        {
            string answer;
            try
            {
                string raw = ctx.Request.RawUrl ?? "/";
                int i = raw.IndexOf('?');
                var q = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var p in Pairs(i < 0 ? "" : raw.Substring(i + 1))) q[p.Key] = p.Value;
                answer = Answer((i < 0 ? raw : raw.Substring(0, i)).Trim('/').ToLowerInvariant(), q);
            }
            catch (Exception ex) { answer = "Error: " + ex.Message; }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
            catch { }
        }

        string Answer(string path, Dictionary<string, string> q)
        {
            switch (path)
            {
                case "smsgatewayhub/api/mt/sendsms":
                    var acc = Account(Hub, null, null, Get(q, "APIKey"));
                    if (acc == null)
                        return Hub_Error("13", "Invalid API Key");
                    var hub = Send(Hub, (string)acc["UserName"], Get(q, "number"), Get(q, "text"), Get(q, "senderid"), Get(q, "channel") == "1", Get(q, "DCS") == "8", Get(q, "flashsms") == "1", Get(q, "schedtime"), "yyyy/MM/dd hh:mm:ss tt");
                    if (hub.Id == null) return Hub_Error("24", hub.State);
                    return JsonConvert.SerializeObject(new { ErrorCode = "000", ErrorMessage = "Done", JobId = "J" + hub.Id, MessageData = new[] { new { Number = "91" + hub.Number, MessageId = hub.Id } } });
                case "smsgatewayhub/smsapi/checkdelivery.aspx":
                    return Account(Hub, Get(q, "user"), Get(q, "password"), null) == null ? "Failed#InvalidLogin" : "#" + State(Hub, Get(q, "user"), Get(q, "messageid"));
                case "mobileadz/smsapi.aspx":
                    if (Account(MobileADZ, Get(q, "username"), Get(q, "password"), null) == null)
                        return "Invalid Username or Password";
                    var adz = Send(MobileADZ, Get(q, "username"), Get(q, "to"), Get(q, "message"), Get(q, "sender"), Get(q, "route") == "route2", Get(q, "unicode") == "1", false, Get(q, "datetime"), "yyyy-MM-dd HH:mm:ss");
                    return adz.Id ?? adz.State;
                case "mobileadz/dlr.aspx":
                    return State(MobileADZ, null, Get(q, "msgid")) ?? "0";
                case "mobileadz/senderidrequest.aspx":
                    if (Account(MobileADZ, Get(q, "username"), Get(q, "password"), null) == null)
                        return "Invalid Username or Password";
                    lock (Messages) SenderIdRequests.Add(Get(q, "senderid"));
                    return "Sender Id request submitted";
                case "bulksmsindia/sendsms":
                    if (Account(BulkSMSIndia, Get(q, "username"), null, Get(q, "apikey")) == null)
                        return JsonConvert.SerializeObject(new { status = "error", message = "Invalid username or apikey" });
                    var bulk = Send(BulkSMSIndia, Get(q, "username"), Get(q, "numbers"), Get(q, "message"), Get(q, "sendername"), Get(q, "smstype") == "PROMO", false, false, Get(q, "scheduled"), "yyyyMMddHHmm");
                    return bulk.Id == null ? JsonConvert.SerializeObject(new { status = "error", message = bulk.State }) : JsonConvert.SerializeObject(new { status = "success", msgid = bulk.Id });
                case "bulksmsindia/getdlr":
                    if (Account(BulkSMSIndia, Get(q, "username"), null, Get(q, "apikey")) == null)
                        return "Failed#InvalidLogin";
                    return JsonConvert.SerializeObject(new[] { new { dlr_status = State(BulkSMSIndia, Get(q, "username"), Get(q, "msgid")) ?? "" } });
            }
            return "0";
        }

        static string Hub_Error(string code, string message)
        {
            return JsonConvert.SerializeObject(new { ErrorCode = code, ErrorMessage = message, JobId = (string)null, MessageData = (object)null });
        }

        static string Get(Dictionary<string, string> q, string name)
        {
            string v;
            return q.TryGetValue(name, out v) ? v : null;
        }

        /// <summary>The provider's account with that user name (when given) whose password / API key (when given) match.</summary>
        JObject Account(string provider, string user, string password, string apiKey)
        {
            return accounts.FirstOrDefault(a => (string)a["Provider"] == provider
                && (user == null || (string)a["UserName"] == user)
                && (password == null || (string)a["Password"] == password)
                && (apiKey == null || (string)a["APIKey"] == apiKey)
                && (user ?? password ?? apiKey) != null);
        }

        /// <summary>Keeps a message and gives it an id; a message without an id carries in State why it was not taken.</summary>
        SmsMessage Send(string provider, string user, string number, string text, string sender, bool promotional, bool unicode, bool flash, string schedule, string scheduleFormat)
        {
            var m = new SmsMessage { Provider = provider, UserName = user, Text = text, Sender = sender, Route = promotional ? "Promotional" : "Transactional", Unicode = unicode, Flash = flash };
            number = (number ?? "").Trim();
            if (number.Length == 12 && number.StartsWith("91")) number = number.Substring(2);
            m.Number = number;
            DateTime at;
            if (number.Length != 10 || !number.All(char.IsDigit) || number[0] < '6')
                m.State = "Invalid Number";
            else if (string.IsNullOrEmpty(text))
                m.State = "Empty Message";
            else if (schedule != null && !DateTime.TryParseExact(schedule, scheduleFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out at))
                m.State = "Invalid Schedule Time";
            else
            {
                if (schedule != null) m.Schedule = DateTime.ParseExact(schedule, scheduleFormat, CultureInfo.InvariantCulture);
                string rules = Path.Combine(dataDir, "delivery.txt");
                m.State = (File.Exists(rules) ? File.ReadAllLines(rules) : new string[0]).Where(l => !l.StartsWith("#"))
                    .Select(l => l.Split('=')).Where(p => p.Length == 2 && p[0].Trim() == number).Select(p => p[1].Trim()).FirstOrDefault() ?? "DELIVRD";
                lock (Messages)
                {
                    m.Id = (++lastId).ToString();
                    Messages.Add(m);
                }
            }
            return m;
        }

        /// <summary>The state of a message this provider sent for that user (any user when null); null when there is none.</summary>
        string State(string provider, string user, string id)
        {
            SmsMessage m;
            lock (Messages) m = Messages.FirstOrDefault(x => x.Provider == provider && x.Id == id && (user == null || x.UserName == user));
            if (m == null) return null;
            return m.Schedule > DateTime.UtcNow.AddHours(5.5) ? "PENDING" : m.State;
        }
    }
}
