/*
 * Drives the library's SMS sending, charging, delivery-report refunds, automatic wishes, sender
 * ids, balances, master-data lists and the Zoho Books outstanding summary from end to end. Each
 * test opens a World. The World builds a fresh database through DatabaseTests, starts the hosts,
 * resets the static caches of SMSUtilities, and seeds three providers with their refundable
 * responses plus a master client. A test then adds rows with DX, calls SMSUtilities, BU or ZU, and
 * checks both the database and the messages the gateway host recorded. Sending runs on background
 * threads, so results are polled with WaitFor, and World.Dispose lets those threads settle before
 * the database goes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using Stubs.SmsGateway;
using Utility;
using Xunit;
using ZALDENO;

namespace Tests
{
    /// <summary>
    /// The SMS jobs of the library through the SQL Server stand-in (the database) and the SMS gateway stand-in: each
    /// test starts both, sets up its providers, clients and subscriptions with DX as the web pages do, and calls
    /// SMSUtilities / BU as a caller would. The library's background senders are waited for with a bounded wait.
    /// </summary>
    public class SmsTests
    {
        /// <summary>
        /// A fresh database from Schema.sql in the SQL Server stand-in, the gateway stand-in, a provider row for each of
        /// its accounts and the master client.
        /// </summary>
        sealed class World : IDisposable
        {
            /// <summary>
            /// Gives access to the gateway's recorded messages and sender-id requests, and to the
            /// hosts' files under Root.
            /// </summary>
            public readonly Hosts Hosts;
            /// <summary>
            /// Field initialisers run before the constructor body, so the database exists and
            /// ConnString points at it before any row below is inserted.
            /// </summary>
            readonly DatabaseTests db = new DatabaseTests();
            /// <summary>
            /// Ids of the three provider rows and of the master client.
            /// </summary>
            public readonly int Hub, Adz, Bulk, Master;

            public World(bool zoho = false)
            {
                // zoho also starts the web host, whose clients.json the summary test edits.
                Hosts = new Hosts(tally: false, zoho: zoho, web: zoho, sms: true);
                // SMSUtilities keeps static state between tests. The stop flag is cleared and the
                // cached clients, providers, delivery responses and subscriptions are emptied, so
                // nothing read from an earlier test's database is reused.
                SMSUtilities.IsFourceStop = false;
                SMSUtilities.lstClientGlobal.Clear();
                SMSUtilities.lstSMSProviderGlobal.Clear();
                SMSUtilities.dtDeliveryResponse = new DataTable();
                SMSUtilities.dtAllSMSSubscriptions = new DataTable();
                // ProviderCompany 1, 2 and 3 decide which gateway API a provider row talks to, as
                // the Provider values checked in the pending-send test show. Each account has a
                // different mix of user, password and key.
                Hub = Provider(1, "hubuser", "hubpass", "hubkey");
                Adz = Provider(2, "adzuser", "adzpass", null);
                Bulk = Provider(3, "bulkuser", null, "bulkkey");
                // Every provider gets a refundable UNDELIV response, which the refund test relies
                // on.
                foreach (int p in new[] { Hub, Adz, Bulk })
                    DX.Insert(new SMSDeliveryResponse { SMSProviderId = p, DeliveryResponseName = "UNDELIV", IsRefundable = true });
                // An admin client with 1000 SMS. A master user's sends are expected to be charged
                // to this subscription.
                Master = Client(Hub, eRouteType.Transactional, 1000, 0, eDesignation.Admin);
                DX.Insert(new Logins { ClientId = Master, Username = CS.TALREVIA, Password = "x" });
            }

            /// <summary>
            /// Returns the new provider id. A provider added by a test raises the per-provider
            /// sender-id counts from three to four.
            /// </summary>
            public static int Provider(int company, string user, string password, string key, bool autoApprove = false) =>
                DX.Insert(new SMSProvider { ProviderCompany = company, UserName = user, Password = password, APIKey = key, eStatus = (int)eStatus.Active, IsAutoApproveSenderId = autoApprove });

            /// <summary>A running SMS client with a subscription covering today (maxSms null: none).</summary>
            public static int Client(int provider, eRouteType route, int? maxSms, int usedSms, eDesignation designation = eDesignation.Client, int status = 1)
            {
                // Every client gets mobile 9800000000, automatic wishes switched on and a birthday
                // text containing MemberName; the wish test's expected rows depend on these
                // values.
                int id = DX.Insert(new Client { ClientName = "Client " + provider + route, DesignationId = (int)designation, eStatus = status, eRouteType = (int)route, SMSProviderId = provider, IsSMSClient = true, MobileNo = "9800000000", IsAutoEventWish = true, BirthdayWish = "Happy birthday MemberName" });
                // The dates come from IndianDateTime, running from yesterday to 30 days ahead, so
                // the subscription covers today on the library's clock.
                if (maxSms.HasValue)
                    DX.Insert(new SMSSubscription { ClientId = id, eStatus = 1, StartDate = IndianDateTime.Today.AddDays(-1), EndDate = IndianDateTime.Today.AddDays(30), MaxSMS = maxSms, UsedSMS = usedSms });
                return id;
            }

            /// <summary>
            /// Takes the first subscription found for the client, and throws if it has none.
            /// </summary>
            public static int Used(int client) => DX.SelectList<SMSSubscription>(new SMSSubscription { ClientId = client })[0].UsedSMS.Value;

            /// <summary>
            /// Takes a snapshot under a lock on the gateway's list, because sends may still arrive
            /// while it is read.
            /// </summary>
            public List<SmsMessage> Sent(string number) { lock (Hosts.Sms.Messages) return Hosts.Sms.Messages.Where(m => m.Number == number).ToList(); }

            /// <summary>
            /// Lets the library's sender and delivery-report threads (and the writes they start) finish before the database
            /// goes, so none of them reaches the next test's database: the busy flags clear and the log rows stay unchanged.
            /// </summary>
            public void Dispose()
            {
                // Setting the stop flag first lets the running loops end instead of picking up
                // more rows.
                SMSUtilities.IsFourceStop = true;
                // A fingerprint of the status, delivery response and gateway text of every manual
                // and automatic log row.
                Func<string> state = () => string.Join(";", DX.SelectList<SMSLog>(new SMSLog()).Select(l => l.eSMSStatus + ":" + l.DeliveryResponseId + ":" + l.Response))
                    + string.Join(";", DX.SelectList<SMSAutoLog>(new SMSAutoLog()).Select(l => l.eSMSStatus + ":" + l.DeliveryResponseId + ":" + l.Response));
                string last = null;
                // Polls every 700 ms for up to 20 s and stops once two reads in a row match and no
                // sending or refunding flag is set. Since last starts as null, the first read
                // cannot end the wait.
                for (var until = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < until; Thread.Sleep(700))
                {
                    string now = state();
                    if (now == last && !(SMSUtilities.IsSendingPendingSMS0 || SMSUtilities.IsSendingPendingSMS1 || SMSUtilities.IsSendingPendingSMS2 || SMSUtilities.IsSendingPendingSMS3
                        || SMSUtilities.IsSendingPendingAutoSMSEven || SMSUtilities.IsSendingPendingAutoSMSOdd || SMSUtilities.IsRefundingRunning || SMSUtilities.IsAutoSMSRefundingRunning))
                        break;
                    last = now;
                }
                // The hosts go before the database, and only after the threads that use both have
                // settled.
                Hosts.Dispose();
                db.Dispose();
            }
        }

        /// <summary>
        /// Polls every 200 ms. The first check after the deadline fails the test and names what was
        /// awaited.
        /// </summary>
        static void WaitFor(Func<bool> done, string what, int seconds = 30)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < until, "timed out waiting for " + what);
                Thread.Sleep(200);
            }
        }

        /// <summary>The global StaticSMSStatus setting (client 0), as the admin sets it, once its row exists (a first read stores it).</summary>
        static void KillSwitch(string value)
        {
            // Waiting for a single row before the Set keeps it from racing the write the read
            // started. The last wait confirms that the library's own reader returns the new value.
            BU.GetNameValue(eNameValue.StaticSMSStatus, 0);
            WaitFor(() => DX.SelectCount(new NameValue { NameId = (int)eNameValue.StaticSMSStatus, ClientId = 0 }) == 1, "the StaticSMSStatus row");
            BU.SetNameValue(eNameValue.StaticSMSStatus, value, 0);
            WaitFor(() => BU.GetNameValue(eNameValue.StaticSMSStatus, 0) == value, "StaticSMSStatus " + value);
        }

        /// <summary>
        /// Maps a log row's delivery response id to that response's name. Throws if no such
        /// response row exists.
        /// </summary>
        static string Response(int? deliveryResponseId) =>
            DX.SelectList<SMSDeliveryResponse>(new SMSDeliveryResponse { SMSDeliveryResponseId = deliveryResponseId })[0].DeliveryResponseName;

        [Fact]
        public void SendSMS_QueuesForOneNumberAndForEachContactWithItsTagsAndTheGatewayGetsThem()
        {
            using (var w = new World())
            {
                // A client of its own with 100 SMS, apart from the master's subscription.
                int client = World.Client(w.Hub, eRouteType.Transactional, 100, 0);
                Assert.True(SMSUtilities.SendSMS(SMSUtilities.GetClient(client), "Your order is ready", "9876543210", null));

                var contacts = new DataTable();
                contacts.Columns.Add("Phone");
                contacts.Columns.Add("Name");
                contacts.Rows.Add("9876500001", "Asha");
                // Expected to reach the gateway as 9876500002, with the +91 prefix and the spaces
                // removed.
                contacts.Rows.Add("+91 98765 00002", "Ravi");
                // Phone names the number column, and each ##Name## tag is filled from that row's
                // Name column.
                SMSUtilities.SendSMS(contacts, "Phone", "Dear ##Name##, your order is ready", client);

                // No row left in Sending means all three sends reached the gateway.
                WaitFor(() => DX.SelectCount(new SMSLog { ClientId = client, eSMSStatus = (int)eSMSStatus.Sending }) == 0, "three SMS sent");
                Assert.Equal("Your order is ready", w.Sent("9876543210").Single().Text);
                Assert.Equal("Dear Asha, your order is ready", w.Sent("9876500001").Single().Text);
                Assert.Equal("Dear Ravi, your order is ready", w.Sent("9876500002").Single().Text);
                var log = DX.SelectList<SMSLog>(new SMSLog { ClientId = client, MobileNo = "9876543210" }).Single();
                // The log keeps the gateway's message id and, since no sender was given, the
                // default sender id.
                Assert.Equal(w.Sent("9876543210")[0].Id, log.MessageId);
                Assert.Equal(SMSUtilities.DefaultSenderId, log.SenderName);
                // Each short message costs 1, so three sends leave 3 used.
                Assert.Equal(3, World.Used(client));
            }
        }

        [Fact]
        public void SendSMSSchedule_RefusesBadNumbersDeactivatedAccountsAndEmptySubscriptionsAndChargesByLengthAndUnicode()
        {
            using (var w = new World())
            {
                // Only 3 SMS, so the length and Unicode charges below use up the balance.
                int client = World.Client(w.Hub, eRouteType.Transactional, 3, 0);
                Client c = SMSUtilities.GetClient(client);
                Func<Client, string, string, bool, string> send = (cl, text, mobile, unicode) =>
                    SMSUtilities.SendSMSSchedule(cl, text, mobile, null, eRouteType.Transactional, unicode, null, eSMSSource.WebSite, eSMSDisplayType.Normal);

                // Both numbers are refused: one has ten digits but starts with 5, the other has
                // only five digits.
                Assert.Equal("INVALID MOBILE NUMBER", send(c, "Hi", "5876543210", false));
                Assert.Equal("INVALID MOBILE NUMBER", send(c, "Hi", "98765", false));
                // A client with status 2 is refused with the deactivated text; the next line uses
                // a client with no subscription.
                Assert.Equal("Your Account is Deactivated.", send(SMSUtilities.GetClient(World.Client(w.Hub, eRouteType.Transactional, 100, 0, status: 2)), "Hi", "9876543210", false));
                Assert.Equal("SUBSCRIPTION EMPTY OR SUBSCRIPTION NOT FOUND", send(SMSUtilities.GetClient(World.Client(w.Hub, eRouteType.Transactional, null, 0)), "Hi", "9876543210", false));

                // 3 left: 71 unicode characters cost 2, then 161 plain characters (2) are more than the 1 left.
                Assert.StartsWith("OPERATION SUCCESSFUL", send(c, new string('\u0928', 71), "9876543210", true));
                // The single log row records the 2 deducted, and UsedSMS matches.
                Assert.Equal(2, DX.SelectList<SMSLog>(new SMSLog { ClientId = client }).Single().SMSDeduction);
                Assert.Equal(2, World.Used(client));
                // Waits until the subscriptions table shows 2 used, so that the next refusal is
                // judged on the current balance of 3 - 2 = 1.
                WaitFor(() => Convert.ToInt32(SMSUtilities.GetSMSSubscriptions().Select("ClientId = " + client)[0]["UsedSMS"]) == 2, "the balance read again");
                Assert.Equal("SUBSCRIPTION EMPTY OR SUBSCRIPTION NOT FOUND", send(c, new string('a', 161), "9876543210", false));

                // A master user spends the master client's subscription.
                int master = World.Client(w.Hub, eRouteType.Transactional, null, 0, eDesignation.MasterUser);
                Assert.StartsWith("OPERATION SUCCESSFUL", send(SMSUtilities.GetClient(master), "Hi", "9876543211", false));
                // The 1 SMS is charged to the master client's subscription.
                Assert.Equal(1, World.Used(w.Master));

                // The kill switch: logged as failed with that response, nothing charged, no gateway call.
                KillSwitch("GATEWAYDOWN");
                try
                {
                    Assert.StartsWith("OPERATION SUCCESSFUL", send(c, "Hi", "9876543212", false));
                    var log = DX.SelectList<SMSLog>(new SMSLog { ClientId = client, MobileNo = "9876543212" }).Single();
                    Assert.Equal((int)eSMSStatus.Completed, log.eSMSStatus);
                    Assert.Equal((int)eSMSResponse.Fail, log.eSMSResponse);
                    Assert.Equal(0, log.SMSDeduction);
                    Assert.Equal("GATEWAYDOWN", Response(log.DeliveryResponseId));
                    Assert.Equal(2, World.Used(client));
                    // A second's grace, so a late gateway call would have time to show up.
                    Thread.Sleep(1000);
                    Assert.Empty(w.Sent("9876543212"));
                }
                finally { KillSwitch(""); }
            }
        }

        [Fact]
        public void StartSendingPendingSMS_SendsEachPendingRowThroughItsClientsGatewayAndRecordsTheIdOrTheRefusal()
        {
            using (var w = new World())
            {
                // One client per provider, with mixed routes, so each gateway API and both routes
                // are exercised.
                int hub = World.Client(w.Hub, eRouteType.Promotional, 100, 0), adz = World.Client(w.Adz, eRouteType.Transactional, 100, 0), bulk = World.Client(w.Bulk, eRouteType.Promotional, 100, 0);
                // Tomorrow at 15:30 Indian time; the gateway is expected to receive this exact
                // schedule.
                DateTime later = IndianDateTime.Now.AddDays(1).Date.AddHours(15).AddMinutes(30);
                // Inserts a row already in Sending, carrying the client's route and provider as a
                // queued send would.
                Func<int, string, string, bool, eSMSDisplayType, DateTime?, int> pending = (client, mobile, text, unicode, display, schedule) => DX.Insert(new SMSLog
                {
                    ClientId = client, MobileNo = mobile, SMSText = text, IsUnicode = unicode, eSMSDisplayType = (int)display, ScheduleTime = schedule,
                    eSMSStatus = (int)eSMSStatus.Sending, eSMSResponse = (int)eSMSResponse.Sent, InsertDate = IndianDateTime.Now, SMSSendTime = IndianDateTime.Now,
                    SMSDeduction = 1, SenderName = "SHOPIN", eRouteType = SMSUtilities.GetClient(client).eRouteType, SMSProviderId = SMSUtilities.GetClient(client).SMSProviderId, eSMSSource = (int)eSMSSource.WebSite
                });
                // Unicode and Flash, text containing &, and no schedule.
                int l1 = pending(hub, "9876500011", "Sale \u0928 & more", true, eSMSDisplayType.Flash, null);
                int l2 = pending(adz, "9876500012", "Meeting at 5", false, eSMSDisplayType.Normal, later);
                // The # and + in the text must reach the gateway unchanged.
                int l3 = pending(bulk, "9876500013", "Offer #1 + gift", false, eSMSDisplayType.Normal, later);
                // A number the gateway refuses as invalid.
                int l4 = pending(hub, "1234567890", "Bad number", false, eSMSDisplayType.Normal, null);
                // A provider row whose API key the gateway does not know: refused, the answer kept, the row left to retry.
                int refused = World.Client(World.Provider(1, "hubuser", "hubpass", "oldkey"), eRouteType.Transactional, 100, 0);
                int l5 = pending(refused, "9876500014", "Hello", false, eSMSDisplayType.Normal, null);

                // Starts the background senders; the results are polled below.
                SMSUtilities.StartSendingPendingSMS(false);
                // Only one row, the one under the unknown key, should remain in Sending.
                WaitFor(() => DX.SelectCount(new SMSLog { eSMSStatus = (int)eSMSStatus.Sending }) == 1, "the pending rows sent");
                WaitFor(() => (DX.SelectList<SMSLog>(new SMSLog { SMSLogId = l5 }).Single().Response ?? "").Contains("Invalid API Key"), "the refusal recorded");
                Assert.Equal((int)eSMSStatus.Sending, DX.SelectList<SMSLog>(new SMSLog { SMSLogId = l5 }).Single().eSMSStatus);

                var m1 = w.Sent("9876500011").Single();
                // The gateway received the row's text, route, Unicode and Flash flags and sender
                // unchanged. With no schedule on the row, it got none.
                Assert.Equal(new object[] { SmsGatewayServer.Hub, "Sale \u0928 & more", "Promotional", true, true, "SHOPIN", null },
                    new object[] { m1.Provider, m1.Text, m1.Route, m1.Unicode, m1.Flash, m1.Sender, m1.Schedule });
                var m2 = w.Sent("9876500012").Single();
                Assert.Equal(new object[] { SmsGatewayServer.MobileADZ, "Meeting at 5", "Transactional", later }, new object[] { m2.Provider, m2.Text, m2.Route, m2.Schedule });
                var m3 = w.Sent("9876500013").Single();
                Assert.Equal(new object[] { SmsGatewayServer.BulkSMSIndia, "Offer #1 + gift", "Promotional", later }, new object[] { m3.Provider, m3.Text, m3.Route, m3.Schedule });
                // Each row that was sent is marked Sent with the gateway's message id.
                foreach (var (id, m) in new[] { (l1, m1), (l2, m2), (l3, m3) })
                {
                    var log = DX.SelectList<SMSLog>(new SMSLog { SMSLogId = id }).Single();
                    Assert.Equal((int)eSMSResponse.Sent, log.eSMSResponse);
                    Assert.Equal(m.Id, log.MessageId);
                }
                var bad = DX.SelectList<SMSLog>(new SMSLog { SMSLogId = l4 }).Single();
                // The invalid number is failed, the gateway's text is kept, and the OBlackListed
                // delivery response is set.
                Assert.Equal((int)eSMSResponse.Fail, bad.eSMSResponse);
                Assert.Contains("Invalid Number", bad.Response);
                Assert.Equal("OBlackListed", Response(bad.DeliveryResponseId));
            }
        }

        [Fact]
        public void StaticSMSStatus_StopsThePendingAndAutomaticSendersWithoutAGatewayCallOrACharge()
        {
            using (var w = new World())
            {
                int client = World.Client(w.Adz, eRouteType.Transactional, 100, 0);
                // The switch is set before any row exists, so nothing can be sent before it takes
                // effect.
                KillSwitch("GATEWAYDOWN");
                // A queued manual row, a queued automatic row and, below, a fresh automatic send:
                // three rows in all.
                int pending = DX.Insert(new SMSLog { ClientId = client, MobileNo = "9876500061", SMSText = "Hi", eSMSStatus = (int)eSMSStatus.Sending, SMSProviderId = w.Adz, SMSDeduction = 1, SenderName = "SHOPIN", InsertDate = IndianDateTime.Now });
                int autoPending = DX.Insert(new SMSAutoLog { ClientId = client, MobileNo = "9876500062", SMSText = "Hi", eSMSStatus = (int)eSMSStatus.Sending, SMSProviderId = w.Adz, SMSDeduction = 1, SenderName = "SHOPIN", EventId = 0, eSMSSource = (int)eSMSSource.EventWish, InsertDate = IndianDateTime.Now });
                // The automatic send is still accepted; the row it adds is expected at autoPending
                // + 1.
                Assert.True(SMSUtilities.SendAutoSMS(client, w.Adz, 1, "9876500063", "Hi", 0, false, null, 0, eSMSSource.BirthdayWish));
                SMSUtilities.StartSendingPendingSMS(false);
                SMSUtilities.StartSendingPendingAutoSMS(false);
                // Both senders run, and the wait ends when neither log has a row in Sending.
                WaitFor(() => DX.SelectCount(new SMSLog { eSMSStatus = (int)eSMSStatus.Sending }) + DX.SelectCount(new SMSAutoLog { eSMSStatus = (int)eSMSStatus.Sending }) == 0, "the rows stopped");

                var log = DX.SelectList<SMSLog>(new SMSLog { SMSLogId = pending }).Single();
                var autoLogs = DX.SelectList<SMSAutoLog>(new SMSAutoLog { ClientId = client });
                foreach (var (status, response, text, deliveryId) in new[] { (log.eSMSStatus, log.eSMSResponse, log.Response, log.DeliveryResponseId) }
                    .Concat(autoLogs.Select(a => (a.eSMSStatus, a.eSMSResponse, a.Response, a.DeliveryResponseId))))
                {
                    // Every row ends Completed and Fail, with the switch's value both in the
                    // stored text and as the delivery response.
                    Assert.Equal(((int)eSMSStatus.Completed, (int)eSMSResponse.Fail, "StaticStaus : GATEWAYDOWN", "GATEWAYDOWN"), (status, response, text, Response(deliveryId)));
                }
                Assert.Equal(new[] { autoPending, autoPending + 1 }, autoLogs.Select(a => a.SMSAutoLogId.Value).OrderBy(i => i));
                // None of the three rows was charged or reached the gateway.
                Assert.Equal(0, World.Used(client));
                Assert.Empty(w.Hosts.Sms.Messages);
            }
        }

        [Fact]
        public void RefundPromoSMS_AndCheckDLRAutoSMS_RecordEachDeliveryAndRefundOnlyRefundableOnesOfRunningPromotionalClients()
        {
            using (var w = new World())
            {
                // A promotional client on one provider and a transactional client on another.
                int promo = World.Client(w.Bulk, eRouteType.Promotional, 100, 0), trans = World.Client(w.Hub, eRouteType.Transactional, 100, 0);
                // The stand-in's delivery.txt: 9000000002 ends UNDELIV (refundable here), other numbers DELIVRD.
                Assert.True(SMSUtilities.SendSMS(SMSUtilities.GetClient(promo), "Sale today", "9000000002", null));
                Assert.True(SMSUtilities.SendSMS(SMSUtilities.GetClient(promo), "Sale today", "9000000003", null));
                Assert.True(SMSUtilities.SendSMS(SMSUtilities.GetClient(trans), "Bill due", "9000000002", null));
                // A row sent two days ago that the gateway does not know: NORESPONSE.
                int old = DX.Insert(new SMSLog
                {
                    ClientId = promo, MobileNo = "9000000004", SMSText = "Old", MessageId = "77", eSMSStatus = (int)eSMSStatus.Sent, SMSProviderId = w.Adz, SMSDeduction = 1,
                    DeliveryResponseId = SMSUtilities.GetDeliveryResponseId(w.Adz, "SUBMITTED"), InsertDate = IndianDateTime.Now.AddDays(-2), SMSSendTime = IndianDateTime.Now.AddDays(-2)
                });
                // The three new sends leave Sending before the stopped client's row is added.
                WaitFor(() => DX.SelectCount(new SMSLog { eSMSStatus = (int)eSMSStatus.Sending }) == 0, "the SMS sent");
                // The same undelivered message on the log of a promotional client no longer running: not refunded.
                int stopped = World.Client(w.Bulk, eRouteType.Promotional, 100, 1, status: 2);
                // Uses the same gateway message id as the promotional client's undelivered send,
                // so this row's report is also UNDELIV.
                DX.Insert(new SMSLog
                {
                    ClientId = stopped, MobileNo = "9000000002", SMSText = "Sale today", MessageId = w.Sent("9000000002").Single(m => m.Provider == SmsGatewayServer.BulkSMSIndia).Id, eSMSStatus = (int)eSMSStatus.Sent,
                    SMSProviderId = w.Bulk, SMSDeduction = 1, DeliveryResponseId = SMSUtilities.GetDeliveryResponseId(w.Bulk, "SUBMITTED"), InsertDate = IndianDateTime.Now, SMSSendTime = IndianDateTime.Now
                });

                // Fetches delivery reports for the rows marked Sent and refunds where the rule
                // allows. The wait ends when no row is left in Sent.
                SMSUtilities.RefundPromoSMS(null);
                WaitFor(() => DX.SelectCount(new SMSLog { eSMSStatus = (int)eSMSStatus.Sent }) == 0, "the delivery reports");
                Func<int, string, SMSLog> log = (client, mobile) => DX.SelectList<SMSLog>(new SMSLog { ClientId = client, MobileNo = mobile }).Single();
                Assert.Equal("UNDELIV", Response(log(promo, "9000000002").DeliveryResponseId));
                Assert.Equal("DELIVRD", Response(log(promo, "9000000003").DeliveryResponseId));
                Assert.Equal("UNDELIV", Response(log(trans, "9000000002").DeliveryResponseId));
                // The two-day-old row with a message id the gateway does not know gets NORESPONSE.
                Assert.Equal("NORESPONSE", Response(log(promo, "9000000004").DeliveryResponseId));
                Assert.Equal("UNDELIV", Response(log(stopped, "9000000002").DeliveryResponseId));
                // Traced: the promotional client used 2 and gets 1 back for its undelivered send.
                // The transactional client keeps 1 although its send was also undelivered, and the
                // stopped client keeps its 1.
                WaitFor(() => World.Used(promo) == 1, "the promotional refund");
                Assert.Equal(1, World.Used(trans));
                Assert.Equal(1, World.Used(stopped));

                // Automatic SMS: the same rule through CheckDLRAutoSMS.
                Assert.True(SMSUtilities.SendAutoSMS(promo, w.Bulk, (int)eRouteType.Promotional, "9000000002", "Greetings", 0, false, null, 0, eSMSSource.EventWish));
                // Either status is accepted, because the report may already have been read.
                WaitFor(() => DX.SelectCount(new SMSAutoLog { ClientId = promo, eSMSStatus = (int)eSMSStatus.Sent }) == 1
                    || DX.SelectCount(new SMSAutoLog { ClientId = promo, eSMSStatus = (int)eSMSStatus.Completed }) == 1, "the automatic SMS sent");
                SMSUtilities.CheckDLRAutoSMS((int?)null);
                WaitFor(() => DX.SelectCount(new SMSAutoLog { ClientId = promo, eSMSStatus = (int)eSMSStatus.Completed }) == 1, "its delivery report");
                Assert.Equal("UNDELIV", Response(DX.SelectList<SMSAutoLog>(new SMSAutoLog { ClientId = promo }).Single().DeliveryResponseId));
                // The refund for the UNDELIV report brings the count back to 1.
                WaitFor(() => World.Used(promo) == 1, "the automatic SMS refunded");
                // A recheck of the reported message refunds nothing again.
                SMSUtilities.CheckDLRAutoSMSSingle(new SMSUtilities.AutoClientIds { ClientId = promo }, true);
                Assert.Equal(1, World.Used(promo));
            }
        }

        [Fact]
        public void SendAutoSMS_AndStartSendingPendingAutoSMS_NeedMoreThanTenLeftAndMarkASameDayRepeat()
        {
            using (var w = new World())
            {
                // poor has 11 - 1 = 10 left, which is not more than ten, so its send is refused.
                // The five-digit number is refused as well.
                int client = World.Client(w.Adz, eRouteType.Transactional, 100, 0), poor = World.Client(w.Adz, eRouteType.Transactional, 11, 1);
                Assert.False(SMSUtilities.SendAutoSMS(poor, w.Adz, 1, "9876500021", "Hello", 0, false, null, 5, eSMSSource.EventWish));
                Assert.False(SMSUtilities.SendAutoSMS(client, w.Adz, 1, "98765", "Hello", 0, false, null, 5, eSMSSource.EventWish));

                // Adding the row only queues it; StartSendingPendingAutoSMS sends it.
                Assert.True(SMSUtilities.SendAutoSMS(client, w.Adz, 1, "9876500021", "Hello", 0, false, null, 5, eSMSSource.EventWish));
                SMSUtilities.StartSendingPendingAutoSMS(false);
                WaitFor(() => DX.SelectCount(new SMSAutoLog { ClientId = client, eSMSStatus = (int)eSMSStatus.Sending }) == 0, "the automatic SMS sent");
                var first = DX.SelectList<SMSAutoLog>(new SMSAutoLog { ClientId = client }).Single();
                Assert.Equal(w.Sent("9876500021").Single().Id, first.MessageId);

                // The same number on the same day is recorded with REPEAT_SMS and not sent, yet
                // still charged, as the count of 2 shows.
                Assert.True(SMSUtilities.SendAutoSMS(client, w.Adz, 1, "9876500021", "Hello again", 0, false, null, 5, eSMSSource.EventWish));
                SMSUtilities.StartSendingPendingAutoSMS(false);
                WaitFor(() => DX.SelectCount(new SMSAutoLog { ClientId = client, eSMSStatus = (int)eSMSStatus.Sending }) == 0, "the repeat handled");
                var repeat = DX.SelectList<SMSAutoLog>(new SMSAutoLog { ClientId = client, SMSText = "Hello again" }).Single();
                Assert.Equal("REPEAT_SMS", Response(repeat.DeliveryResponseId));
                Assert.Single(w.Sent("9876500021"));
                Assert.Equal(2, World.Used(client));

                // Rows already waiting are sent when sending starts; a row the gateway refuses stays waiting, and both senders stop.
                int refused = World.Client(World.Provider(1, "hubuser", "hubpass", "oldkey"), eRouteType.Transactional, 100, 0);
                // Inserted already in Sending: the good client's row to 9876500022 and the refused
                // provider's client's row to 9876500023.
                foreach (int c in new[] { client, refused })
                    DX.Insert(new SMSAutoLog { ClientId = c, MobileNo = "987650002" + (c == client ? 2 : 3), SMSText = "Waiting", eSMSStatus = (int)eSMSStatus.Sending, SMSDeduction = 1, SenderName = "SHOPIN", EventId = 6,
                        eSMSSource = (int)eSMSSource.EventWish, eRouteType = 1, IsUnicode = false, eSMSDisplayType = (int)eSMSDisplayType.Normal, InsertDate = IndianDateTime.Now });
                SMSUtilities.StartSendingPendingAutoSMS(false);
                WaitFor(() => w.Sent("9876500022").Count == 1, "the waiting row sent");
                WaitFor(() => !SMSUtilities.IsSendingPendingAutoSMSEven && !SMSUtilities.IsSendingPendingAutoSMSOdd, "both senders stopped");
                Assert.Equal((int)eSMSStatus.Sending, DX.SelectList<SMSAutoLog>(new SMSAutoLog { ClientId = refused }).Single().eSMSStatus);
            }
        }

        [Fact]
        public void SetAutoWish_WishesTodaysEventMembersAndBirthdaysOnceInsideTheIndianDayWindow()
        {
            using (var w = new World())
            {
                // poor has only 10 left, which is not more than ten, so none of its wishes is
                // logged.
                int client = World.Client(w.Hub, eRouteType.Transactional, 100, 0), poor = World.Client(w.Hub, eRouteType.Transactional, 10, 0);
                foreach (int c in new[] { client, poor })
                {
                    int group = DX.Insert(new SMSMemberGroup { ClientId = c, IsAutoEventWish = true });
                    // A valid number, followed by the five-digit one that yields no wish.
                    DX.Insert(new SMSMember { ClientId = c, SMSMemberGroupId = group, MemberName = "Asha", MobileNo = c == client ? "9876500031" : "9876500033", eStatus = 1 });
                    DX.Insert(new SMSMember { ClientId = c, SMSMemberGroupId = group, MemberName = "Ravi", MobileNo = "98765", eStatus = 1 });
                    // Tags are filled from the member and the client name, which World.Client
                    // builds as "Client " + provider id + route.
                    int template = DX.Insert(new SMSTemplate { ClientId = c, TemplateName = "Diwali", SMSText = "Happy Diwali ##MemberName## from ##ClientName##", eUnicode = 1, eStatus = 1 });
                    int diwali = DX.Insert(new SMSClientEvent { ClientId = c, SMSDate = IndianDateTime.Today, SMSEventName = "Diwali", SMSTemplateId = template, eAutoWish = (int)eYN.YES, eWishStatus = (int)eWishStatus.Pending, eStatus = 1 });
                    // Kiran already has this wish in the log: skipped.
                    DX.Insert(new SMSMember { ClientId = c, SMSMemberGroupId = group, MemberName = "Kiran", MobileNo = "9876500032", eStatus = 1 });
                    // An earlier log row with the same number, event, text and sender is enough to
                    // skip the wish, even though that row carries ClientId 0.
                    DX.Insert(new SMSAutoLog { ClientId = 0, MobileNo = "9876500032", EventId = diwali, SMSText = "Happy Diwali Kiran from Client " + w.Hub + "Transactional", SenderName = SMSUtilities.DefaultSenderId });
                }
                // A member of a birthday group born on the database's today gets the client's birthday wish; the client's
                // contact gets the day's list. (The models carry no group flags nor contacts: set with parameters.)
                int birthdays = DX.Insert(new SMSMemberGroup { ClientId = client, IsAutoEventWish = false });
                DBHelper.ExecuteSqlNonQuery("UPDATE SMSMemberGroup SET eWishBirthday = 1, eStatus = 1 WHERE SMSMemberGroupId = @Id", false, new List<SqlParameter> { new SqlParameter("@Id", birthdays) });
                // GETDATE() comes from the server, so the date of birth matches the database's day
                // even where the machine's date differs.
                DateTime today = Convert.ToDateTime(DBHelper.ExecuteSqlDataTable("SELECT GETDATE()", false, new List<SqlParameter>()).Rows[0][0]).Date;
                DX.Insert(new SMSMember { ClientId = client, SMSMemberGroupId = birthdays, MemberName = "Meera", MobileNo = "9876500035", DOB = today.AddYears(-30), eStatus = 1 });
                DBHelper.ExecuteSqlNonQuery("INSERT INTO Contacts (ContactName, ContactText, ParentId, eParentType) VALUES (@Name, @Text, @Client, 1)", false,
                    new List<SqlParameter> { new SqlParameter("@Name", "Owner"), new SqlParameter("@Text", "9876500036"), new SqlParameter("@Client", client) });
                // Wishes run only between 8:00 and 22:00 Indian time; outside that window the test
                // expects no rows at all.
                bool open = IndianDateTime.Now.TimeOfDay >= new TimeSpan(8, 0, 0) && IndianDateTime.Now.TimeOfDay <= new TimeSpan(22, 0, 0);

                // Runs twice; the exact three rows checked below show that the second run adds
                // nothing.
                SMSUtilities.SetAutoWishThread();
                SMSUtilities.SetAutoWishThread();

                var logs = DX.SelectList<SMSAutoLog>(new SMSAutoLog { ClientId = client });
                if (!open)
                {
                    Assert.Empty(logs);
                    return;
                }
                logs = logs.OrderBy(l => l.SMSAutoLogId).ToList();
                // In insert order: the event wish, the client's own summary sent to the 9800000000
                // mobile set by World.Client, then the birthday wish.
                Assert.Equal(new[] { "9876500031", "9800000000", "9876500035" }, logs.Select(l => l.MobileNo));
                Assert.Equal("Happy Diwali Asha from Client " + w.Hub + "Transactional", logs[0].SMSText);
                Assert.StartsWith("Sent SMS: 1\r\nEvent: Diwali", logs[1].SMSText);
                Assert.Equal("Happy birthday Meera", logs[2].SMSText);
                // The day's birthday list goes to the Contacts number as a manual log row.
                Assert.Equal("Today's Birthday (1):\nMeera :9876500035", DX.SelectList<SMSLog>(new SMSLog { ClientId = client, MobileNo = "9876500036" }).Single().SMSText);
                Assert.Equal((int)eWishStatus.WishSent, DX.SelectList<SMSClientEvent>(new SMSClientEvent { ClientId = client }).Single().eWishStatus);
                Assert.Empty(DX.SelectList<SMSAutoLog>(new SMSAutoLog { ClientId = poor }));
                // Only the first member is texted; the number already in the log gets nothing.
                WaitFor(() => w.Sent("9876500031").Count == 1, "the wish sent");
                Assert.Empty(w.Sent("9876500032"));
            }
        }

        [Fact]
        public void Balances_ComeFromTheSubscriptionCoveringNowAndMayBeNegative()
        {
            using (var w = new World())
            {
                // The current subscription: 500 SMS with 120 used.
                int client = World.Client(w.Adz, eRouteType.Transactional, 500, 120);
                // A past subscription with more SMS, which must not count.
                DX.Insert(new SMSSubscription { ClientId = client, eStatus = 1, StartDate = IndianDateTime.Today.AddDays(-60), EndDate = IndianDateTime.Today.AddDays(-30), MaxSMS = 900, UsedSMS = 0 });
                int over = World.Client(w.Adz, eRouteType.Transactional, 100, 130);
                int? id = null;
                // 500 - 120 = 380, and id is set to the current subscription's id.
                Assert.Equal(380, BU.GetRemainingSMS(client, ref id));
                Assert.Equal(DX.SelectList<SMSSubscription>(new SMSSubscription { ClientId = client, MaxSMS = 500 })[0].SMSSubscriptionId, id);
                // 100 - 130 = -30; the balance is not clamped at zero.
                Assert.Equal(-30, BU.GetRemainingSMS(over, ref id));
                // A client with no subscription gets 0.
                Assert.Equal(0, BU.GetRemainingSMS(World.Client(w.Adz, eRouteType.Transactional, null, 0), ref id));

                int total = 0, rem = 0; DateTime start = DateTime.MinValue, end = DateTime.MinValue; int? sub = null;
                BU.GetRemainingAndBalSMS(client, ref total, ref rem, ref start, ref end, ref sub);
                // The total, the remaining count, and the dates that World.Client set.
                Assert.Equal(new object[] { 500, 380, IndianDateTime.Today.AddDays(-1), IndianDateTime.Today.AddDays(30) }, new object[] { total, rem, start, end });
                total = rem = 0;
                SMSUtilities.GetRemainingAndBalSMS(client, ref total, ref rem, ref start, ref end, ref sub);
                Assert.Equal(new[] { 500, 380 }, new[] { total, rem });
                // One row per client with a current subscription. The subscription-less client
                // made above has none, and the past subscription adds no row.
                Assert.Equal(new[] { w.Master, client, over }, SMSUtilities.GetSMSSubscriptions().Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ClientId"])).OrderBy(i => i));
                Assert.Equal(w.Adz, BU.GetClientProviderId(client));
                // An unknown client id gives 0.
                Assert.Equal(0, BU.GetClientProviderId(99999));
            }
        }

        [Fact]
        public void SenderIds_DefaultOnEveryProviderAutoApprovedOnlyWhereAllowedAndRequestedFromMobileADZ()
        {
            using (var w = new World())
            {
                // A fourth provider, one that approves sender ids by itself.
                int auto = World.Provider(1, "hubuser", "hubpass", "hubkey", autoApprove: true);
                int client = World.Client(w.Hub, eRouteType.Transactional, 100, 0);
                BU.SetDefaultSenderId(client);
                // One default sender id per provider: four rows.
                WaitFor(() => DX.SelectCount(new SMSSenderName { ClientId = client, SenderIdName = BU.DefaultSenderId }) == 4, "the default sender id on each provider");
                // A second call adds nothing; the sleep gives a stray write time to appear.
                BU.SetDefaultSenderId(client);
                Thread.Sleep(500);
                Assert.Equal(4, DX.SelectCount(new SMSSenderName { ClientId = client, SenderIdName = BU.DefaultSenderId }));

                int inserted = 0, updated = 0;
                // Lower-case input is stored upper-case, once for each of the four providers.
                BU.ManageSenderId(null, client, "shopin", "Shop offers", ref inserted, ref updated);
                Assert.Equal(4, inserted);
                WaitFor(() => DX.SelectCount(new SMSSenderName { ClientId = client, SenderIdName = "SHOPIN" }) == 4, "the new sender ids");
                Func<int, int?> approval = p => DX.SelectList<SMSSenderName>(new SMSSenderName { ClientId = client, SenderIdName = "SHOPIN", SMSProviderId = p }).Single().eApprovalStatus;
                // Approved at once only on the self-approving provider and still pending on the
                // Hub provider. The gateway also records a request for the name.
                Assert.Equal((int)eApproveStatus.Approve, approval(auto));
                Assert.Equal((int)eApproveStatus.Pending, approval(w.Hub));
                WaitFor(() => w.Hosts.Sms.SenderIdRequests.Contains("SHOPIN"), "the MobileADZ sender-id request");
                Assert.Equal("Shop offers", BU.GetSenderIdPurpose("SHOPIN"));

                // A name already approved on a provider (the default one) is approved for another client there too.
                int other = World.Client(w.Hub, eRouteType.Transactional, 100, 0);
                BU.ManageSenderId(null, other, BU.DefaultSenderId.ToLower(), "Alerts", ref inserted, ref updated);
                WaitFor(() => DX.SelectCount(new SMSSenderName { ClientId = other, SenderIdName = BU.DefaultSenderId, eApprovalStatus = (int)eApproveStatus.Approve }) == 4, "approved on every provider");

                // An admin approves SHOPIN on SMSGatewayHub; renaming it makes it pending again there, not where the provider approves by itself.
                Func<string, int, SMSSenderName> row = (name, p) => DX.SelectList<SMSSenderName>(new SMSSenderName { ClientId = client, SenderIdName = name, SMSProviderId = p }).Single();
                // A direct approval on the Hub provider, as an admin would set it.
                DX.Update(new SMSSenderName { SMSSenderNameId = row("SHOPIN", w.Hub).SMSSenderNameId, eApprovalStatus = (int)eApproveStatus.Approve });
                // Passing an existing row's id renames that client's rows. The counts are
                // overwritten to 0 inserted and 4 updated, not added to the earlier totals.
                BU.ManageSenderId(row("SHOPIN", w.Hub).SMSSenderNameId, client, "SHOPNW", "Shop offers", ref inserted, ref updated);
                Assert.Equal(new[] { 0, 4 }, new[] { inserted, updated });
                WaitFor(() => DX.SelectCount(new SMSSenderName { ClientId = client, SenderIdName = "SHOPNW" }) == 4, "the renamed ids");
                Assert.Equal((int)eApproveStatus.Pending, row("SHOPNW", w.Hub).eApprovalStatus);
                Assert.Equal((int)eApproveStatus.Approve, row("SHOPNW", auto).eApprovalStatus);
            }
        }

        [Fact]
        public void SmsMasterData_QueriesListTheRowsAndUsedChecksSeeSubscriptionsSenderIdsAndClients()
        {
            using (var w = new World())
            {
                // A client on the Bulk provider, so its three sender ids, one send, one automatic
                // send and one payment feed every list below.
                int client = World.Client(w.Bulk, eRouteType.Promotional, 100, 0);
                Assert.True(SMSUtilities.SendSMS(SMSUtilities.GetClient(client), "Hello", "9876500041", null));
                Assert.True(SMSUtilities.SendAutoSMS(client, w.Bulk, 2, "9876500042", "Wish", 0, false, null, 0, eSMSSource.BirthdayWish));
                BU.SetDefaultSenderId(client);
                WaitFor(() => DX.SelectCount(new SMSSenderName { ClientId = client }) == 3, "the sender ids");

                // The subscription's payment, as the admin page records it (the subscription list joins it).
                new SMSSubscriptionPaymentDetail { SMSSubscriptionId = DX.SelectList<SMSSubscription>(new SMSSubscription { ClientId = client })[0].SMSSubscriptionId, SubscriptionAmount = 50, SMSRate = 0.5m, TotalAmount = 50, SubscriptionDate = IndianDateTime.Today }.InsertSMSSubscriptionPaymentDetail(w.Master);
                int group = DX.Insert(new SMSMemberGroup { ClientId = client, IsAutoEventWish = true });
                DX.Insert(new SMSMember { ClientId = client, SMSMemberGroupId = group, MemberName = "Asha", MobileNo = "9876500043", eStatus = 1 });
                int template = DX.Insert(new SMSTemplate { ClientId = client, TemplateName = "Diwali", SMSText = "Happy Diwali", eUnicode = 1, eStatus = 1 });
                DX.Insert(new SMSClientEvent { ClientId = client, SMSDate = IndianDateTime.Today, SMSEventName = "Diwali", SMSTemplateId = template, eAutoWish = 1, eWishStatus = 1, eStatus = 1 });

                // The three providers that World seeds.
                Assert.Equal(3, BU.GetSMSProviderDt(new Query()).Rows.Count);
                Assert.Single(BU.GetSMSMemberGroupDt(new Query { ClientId = client }).Rows);
                Assert.Equal("Asha", BU.GetSMSMemberDt(new Query { SMSMemberGroupId = group }).Rows[0]["MemberName"]);
                Assert.Equal("Happy Diwali", BU.GetSMSTemplateDt(new Query { ClientId = client }).Rows[0]["SMSText"]);
                Assert.Equal("Diwali", BU.GetSMSClientEventDt(new Query { ClientId = client }).Rows[0]["SMSEventName"]);
                Assert.Single(BU.GetSMSSubscriptionDt(new Query { ClientId = client }).Rows);
                Assert.Equal(3, BU.GetSMSSenderNameDt(new Query { ClientId = client }).Rows.Count);
                Assert.Equal("9876500041", BU.GetSMSLogDt(new Query { ClientId = client }).Rows[0]["MobileNo"]);
                Assert.Single(BU.GetSMSLogCompactDt(new Query { ClientId = client }).Rows);
                Assert.Equal("9876500042", BU.GetSMSAutoLogDt(new Query { ClientId = client }).Rows[0]["MobileNo"]);
                Assert.Single(BU.GetSMSAutoLogCompactDt(new Query { ClientId = client }).Rows);
                Assert.Contains("UNDELIV", BU.GetSMSResponseDt(new SMSDeliveryResponse { SMSProviderId = w.Bulk }).Rows.Cast<DataRow>().Select(r => r["DeliveryResponseName"]));
                // One row per eRouteType value.
                Assert.Equal(Enum.GetValues(typeof(eRouteType)).Length, BU.GetRouteTypeDt().Rows.Count);
                // The exact id and name pairs each list must carry, in order.
                Assert.Equal("1 Null, 2 Sending, 3 Sent, 4 InProgress, 5 Completed, 6 Responded", string.Join(", ", BU.GetSMSStatusDt().Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1])));
                Assert.Equal("1 Pending, 2 Approved", string.Join(", ", BU.GetApprovalStatusDt().Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1])));
                Assert.True(BU.GetSMSSourceDt().Rows.Count > 0);

                string message = "";
                // A provider used by a client, and a client that has a subscription, are reported
                // as used with these messages; a client with no subscription is not.
                Assert.True(BU.IsSMSProviderUsed(w.Bulk, ref message));
                Assert.Equal("This Provider is already Used in Client", message);
                Assert.True(BU.IsClientUsed(client, ref message));
                Assert.Equal("This Client is already Used in Subscription", message);
                Assert.False(BU.IsClientUsed(World.Client(w.Bulk, eRouteType.Promotional, null, 0), ref message));
            }
        }

        [Fact]
        public void SendOutstandingSMS_TextsEachOrganisationsDaySummaryFromZohoBooksToItsAdminMobiles()
        {
            using (var w = new World(zoho: true))
            {
                int client = World.Client(w.Hub, eRouteType.Transactional, 100, 0);
                // The product's web service hands this client a Zoho Books token.
                string clients = Path.Combine(w.Hosts.Root, "ProductWeb", "clients.json");
                // Appends an entry by cutting off the closing bracket: [ {...} ] becomes [ {...},
                // { "ClientId": n, "ZohoApps": [ 1 ] } ].
                File.WriteAllText(clients, File.ReadAllText(clients).TrimEnd().TrimEnd(']') + ", { \"ClientId\": " + client + ", \"ZohoApps\": [ 1 ] } ]");
                // With no organisation row for the client there is nothing to sum.
                Assert.Equal("No Organization Found", ZU.SendOutstandingSMS(client, true));
                DX.Insert(new ZohoOrganization { ClientId = client, OrganizationId = "60001234567", OrganizationName = "Demo Traders Pvt Ltd" });

                string text = ZU.SendOutstandingSMS(client, true);
                // The totals add up: bank 12500 + 245000 + 80000 = 337500, loan 20000 - 30000 =
                // -10000, due 118000 - 45000 = 73000, and balance 337500 - 10000 + 73000 = 400500.
                Assert.StartsWith("Outstanding: " + DateTime.Today.ToString("dd-MM") + "\nDemo Traders Pvt Ltd\n\nPettyCash\n12500\nHDFCBankCurrentA/c\n245000\nICICIBankSavingsA/c\n80000"
                    + "\n\nBANK:337500\nLoan:20000-30000 =-10000\nDue:118000-45000 =73000\nBAL:400500\n", text);
                // The organisation's AdminMobile custom field names the numbers.
                WaitFor(() => w.Sent("9876500051").Count == 1 && w.Sent("9876500052").Count == 1, "the summary texted");
                Assert.Contains("BAL:400500", w.Sent("9876500051")[0].Text);

                // An organisation with no AdminMobile field is summed up too, and texted to no one.
                DX.Insert(new ZohoOrganization { ClientId = client, OrganizationId = "60007654321", OrganizationName = "Demo Services LLP" });
                Assert.Contains("\nDemo Services LLP\n", ZU.SendOutstandingSMS(client, true));
            }
        }
    }
}
