/*
 * Each test builds rows for a client and runs a WhatsApp job, then reads the client's
 * ZohoWhatsAppMsg rows back through Queued and checks their numbers, text, status and files. Jobs
 * that use HttpContext.Current or files under the site's folder run inside a request through
 * Web.Run. The rest are called directly. A test that writes a file into the site's folder first
 * calls Web.Run with code that returns null, because Web.AppDir is filled only when the first
 * request starts the host. Each test works inside a DatabaseTests scope; those that call Zoho also
 * open a Hosts scope. Both are disposed when their using block ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json;
using Xunit;
using ZALDENO;
using ZALDENO.ZOHO;

namespace Tests
{
    /// <summary>The library's WhatsApp queue (table ZohoWhatsAppMsg, sent by a sender outside it): what queues, lists and counts it.</summary>
    public class WhatsAppQueueTests
    {
        /// <summary>
        /// The only field set on the probe is ClientId, so the tests use the result as that
        /// client's rows. The estimate test counts them before a call and skips that many
        /// afterwards, so it relies on new rows coming after the ones already there.
        /// </summary>
        static List<ZohoWhatsAppMsg> Queued(int clientId) => DX.SelectList(new ZohoWhatsAppMsg { ClientId = clientId });

        [Fact]
        public void EventWishesAreQueuedForGroupMembersWithTheTemplatesFile()
        {
            using (new DatabaseTests())
            {
                // The returned id becomes the ClientId of the template, event, group and members
                // below, so they all belong to this one client.
                int client = DX.Insert(new Client { ClientName = "Wish Co", eStatus = 1, IsSMSClient = true, IsAutoEventWish = true, DesignationId = 2 });
                // The template's id is used to build the expected file name
                // WhatsAppTemplateDocument_{id}.pdf, and ".pdf" here matches the extension of the
                // file written below.
                int template = DX.Insert(new SMSTemplate { ClientId = client, SMSText = "Happy Diwali", FileExtention = ".pdf", eStatus = 1 });
                // The event is dated BU.IndianDateTime.Today, the same clock the time-window check
                // below reads, so a run on the test's day finds it due.
                DX.Insert(new SMSClientEvent { ClientId = client, SMSDate = BU.IndianDateTime.Today, SMSEventName = "Diwali", SMSTemplateId = template, eAutoWish = 1, eWishStatus = 1, eStatus = 1 });
                int group = DX.Insert(new SMSMemberGroup { ClientId = client, IsAutoEventWish = true });
                DX.Insert(new SMSMember { ClientId = client, SMSMemberGroupId = group, MemberName = "Ravi", MobileNo = "9820011111", eStatus = 1 });
                // "12345" has five digits instead of ten, so this member is the one expected to be
                // left out of the queue.
                DX.Insert(new SMSMember { ClientId = client, SMSMemberGroupId = group, MemberName = "No number", MobileNo = "12345", eStatus = 1 });
                // The template's file, in the site's folder
                Web.Run(() => null);
                // The folder is made under Web.AppDir only after the first Web.Run, which copied
                // the site files there. Written there, the file is where the job looks for the
                // template's document under the site root.
                string folder = Path.Combine(Web.AppDir, "Upload", "WhatsAppTemplateDocument", "Original");
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "WhatsAppTemplateDocument_" + template + ".pdf"), "%PDF");

                // Both bounds are inclusive: 08:00:00 and 22:00:00 count as open, 22:00:01 does
                // not. The test decides its expectation from this check before the run, so each
                // branch asserts a different outcome.
                bool open = BU.IndianDateTime.Now.TimeOfDay >= new TimeSpan(8, 0, 0) && BU.IndianDateTime.Now.TimeOfDay <= new TimeSpan(22, 0, 0);
                // SetAutoWishWAThread needs HttpContext.Current, which exists only inside the
                // request. The lambda takes nothing from outside, since it runs in the
                // application's own domain.
                Web.Run(() => { SMSUtilities.SetAutoWishWAThread(HttpContext.Current); return null; });

                var queued = Queued(client);
                if (!open)
                    Assert.Empty(queued); // wishes go out only between 08:00 and 22:00 in India
                else
                {
                    var msg = Assert.Single(queued); // the member without a 10-digit number is skipped
                    // The stored number is the 10-digit mobile with 91 in front: 9820011111
                    // becomes 919820011111.
                    Assert.Equal("919820011111", msg.MobileNo);
                    Assert.Equal("Happy Diwali", msg.NotificationText);
                    Assert.Equal((int)eWhatsAppStatus.Pending, msg.eWhatsAppStatus);
                    // ZPara is stored as JSON text. Deserialising it must give exactly one file
                    // path, the template's document.
                    string file = Assert.Single(JsonConvert.DeserializeObject<ZPara>(msg.ZPara).lstWAFilePath);
                    Assert.EndsWith("127.0.0.1//Upload/WhatsAppTemplateDocument/Original/WhatsAppTemplateDocument_" + template + ".pdf", file);
                    // The event is marked sent: a second run the same day queues nothing more.
                    Web.Run(() => { SMSUtilities.SetAutoWishWAThread(HttpContext.Current); return null; });
                    // Still one row: the second run found the event already marked and added
                    // nothing.
                    Assert.Single(Queued(client));
                }
            }
        }

        [Fact]
        public void AnOpenedEstimateQueuesMessagesForTheTwoOrganisationsAndCountsItsViews()
        {
            using (new DatabaseTests())
            using (new Hosts(tally: false))
            {
                const string Org = "60001234567", EstimateId = "460000000110001";
                // Client 101's Books token is used both to read the estimate and to pass into
                // UpdateEstimateSendSMS, which talks to the Zoho host for the view counters.
                string token = ZU.GetAuthToken(eZohoApp.ZohoBooks, 101);
                var estimate = ZU.Get<Estimate>(EstimateId, Org, AuthToken: token, ClientId: 101);
                // Counting first lets the test look only at the rows this call adds, whatever the
                // client already held.
                int before = Queued(1580).Count;

                // Org 713552665 is one of the two: the customer and the three staff numbers are queued under client 1580.
                // (The stand-in holds no such organisation, so its counters' update there is refused, which the job ignores.)
                ZU.UpdateEstimateSendSMS("98200 11111", "", estimate, "713552665", token);
                // Skip(before) drops the rows that existed before the call, leaving the four new
                // ones in the order they were queued.
                var queued = Queued(1580).Skip(before).ToList();
                // The customer's number comes first; "98200 11111" loses its space and gains 91,
                // giving 919820011111. The three staff numbers follow.
                Assert.Equal(new[] { "919820011111", "919000000001", "919000000002", "919000000003" }, queued.Select(m => m.MobileNo));
                // Each row carries OrganizationId 648321377, not the 713552665 passed in, so the
                // job files these messages under another organisation id.
                Assert.All(queued, m => Assert.Equal("648321377", m.OrganizationId));
                // queued[1] is the first staff message; it must name the estimate's number.
                Assert.Contains("EST-000001", queued[1].NotificationText);

                // Any other organisation queues nothing; its estimate's view counters go up and the first view is kept.
                ZU.UpdateEstimateSendSMS("", "", estimate, Org, token);
                estimate = ZU.Get<Estimate>(EstimateId, Org, AuthToken: token, ClientId: 101);
                string first = ZU.GetCustomFieldValue(estimate.custom_fields, CS.MailFirstViewTime);
                // The first call for this organisation sets the total view count to "1" and
                // records a first-view time.
                Assert.Equal("1", ZU.GetCustomFieldValue(estimate.custom_fields, CS.TotalMailViewCount));
                ZU.UpdateEstimateSendSMS("", "", estimate, Org, token);
                estimate = ZU.Get<Estimate>(EstimateId, Org, AuthToken: token, ClientId: 101);
                Assert.Equal("2", ZU.GetCustomFieldValue(estimate.custom_fields, CS.TotalMailViewCount));
                // The second view raises the count to "2" but leaves the first-view time as it
                // was.
                Assert.Equal(first, ZU.GetCustomFieldValue(estimate.custom_fields, CS.MailFirstViewTime));
                // Still before + 4: the two view calls for this organisation added no messages.
                Assert.Equal(before + 4, Queued(1580).Count);
            }
        }

        [Fact]
        public void TheLogIsListedSummedExportedAndItsMessagesResentOrSkipped()
        {
            using (new DatabaseTests())
            {
                int client = DX.Insert(new Client { ClientName = "Log Co", eStatus = 1 });
                // The organisation row supplies the name that the summary shows beside the
                // organisation id.
                DX.Insert(new ZohoOrganization { ClientId = client, OrganizationId = "60001234567", OrganizationName = "Demo Traders Pvt Ltd" });
                // Two file URLs serialised as ZPara JSON, stored only on the failed row so the
                // log's file count and file list can be checked.
                string files = JsonConvert.SerializeObject(new ZPara { lstWAFilePath = new List<string> { "https://x.example/a.pdf", "https://x.example/b.pdf" } });
                // Select's index i gives each row its own data. MobileNo ends in i, TryCount is i
                // (0 + 1 + 2 = 3 in total) and InsertTime is i minutes ahead. Only i == 2, the
                // SentFail row, gets the files. ids keeps the new ids in the order Pending,
                // SentSuccess, SentFail.
                var ids = new[] { eWhatsAppStatus.Pending, eWhatsAppStatus.SentSuccess, eWhatsAppStatus.SentFail }.Select((s, i) => DX.Insert(new ZohoWhatsAppMsg
                {
                    ClientId = client, OrganizationId = "60001234567", MobileNo = "91982001111" + i, NotificationText = "Invoice " + i,
                    eWhatsAppStatus = (int)s, TryCount = i, InsertTime = DateTime.Now.AddMinutes(i), LastUpdateTime = DateTime.Now, ZPara = i == 2 ? files : null,
                })).ToList();
                DatabaseTests.Sql("UPDATE ZohoWhatsAppMsg SET eModule = 1 WHERE ClientId = @p0", client); // invoices

                // The date range runs from today to tomorrow so rows inserted now fall inside. The
                // row range is 1 to one page of WALogRecordPPage.
                DataTable log = BU.GetWALog(new Query { ClientId = client, FromDate = DateTime.Today, ToDate = DateTime.Today.AddDays(1), FromRow = 1, ToRow = ZU.WALogRecordPPage });
                Assert.Equal(3, log.Rows.Count);
                // DataTable.Select takes a filter expression such as "ZohoWhatsAppMsgId = 57",
                // picking the SentFail row by its id.
                DataRow failed = log.Select(CS.ZohoWhatsAppMsgId + " = " + ids[2])[0];
                Assert.Equal("Failed", failed[CS.StatusFormatted]);
                Assert.Equal("Invoice", failed[CS.ModuleFormatted]);
                Assert.Equal(2, failed[CS.TotalFiles]);
                // The two file URLs are joined with the HTML entity &#010;, a line feed, not a raw
                // newline.
                Assert.Equal("https://x.example/a.pdf&#010;https://x.example/b.pdf", failed[CS.WAFiles]);

                string tot = "", tryCount = "", pen = "", sent = "", fail = "", skip = "", inactive = "";
                // The ref strings receive the overall totals while the returned table holds one
                // row per organisation.
                DataTable summary = BU.GetWALogSummaryDt(ref tryCount, ref tot, ref pen, ref sent, ref fail, ref skip, ref inactive, new Query { ClientId = client, FromDate = DateTime.Today, ToDate = DateTime.Today.AddDays(1) });
                // The row holds organisation id and name, 3 messages and 3 tries (0 + 1 + 2), then
                // five counts. Pending, sent and failed are 1 of 3 each, shown as "1 (33.3%)". The
                // two remaining counts are 0, padded as "0 (00.0%)".
                Assert.Equal(new object[] { "60001234567", "Demo Traders Pvt Ltd", 3, 3, "1 (33.3%)", "1 (33.3%)", "1 (33.3%)", "0 (00.0%)", "0 (00.0%)" }, summary.Rows.Cast<DataRow>().Single().ItemArray);
                Assert.Equal(new[] { "3", "3", "0 (00.0%)" }, new[] { tot, tryCount, skip });

                string path = Path.GetTempFileName(), err = "";
                // err is passed as the assertion message, so a failed export shows the library's
                // reason.
                Assert.True(BU.ExportWALog(log, path, ref err), err);
                // The export's first line is a tab-separated header. ZPara is left out of it while
                // the formatted Module and Status columns are kept.
                string[] header = File.ReadAllLines(path)[0].Split('\t');
                Assert.Contains("Module", header);
                Assert.Contains("Status", header);
                Assert.DoesNotContain("ZPara", header);

                string msg = "";
                // An empty id list is refused before the status is looked at, with its own
                // message.
                Assert.False(BU.IsWAResendSkip(new List<int>(), (int)eWhatsAppStatus.Pending, ref msg));
                Assert.Equal("There is No Message(s) to Resend.", msg);
                // SentSuccess is not accepted as a status to move messages to, so the call is
                // refused.
                Assert.False(BU.IsWAResendSkip(ids, (int)eWhatsAppStatus.SentSuccess, ref msg));
                Assert.Equal("Please Provide Valid Status.", msg);
                // Moving the failed row to Skip succeeds, reports how many rows it moved, and
                // changes the stored status, as the next assertion reads back.
                Assert.True(BU.IsWAResendSkip(new List<int> { ids[2] }, (int)eWhatsAppStatus.Skip, ref msg));
                Assert.Equal("1 Message(s) are Skipped.", msg);
                Assert.Equal((int)eWhatsAppStatus.Skip, DX.SelectList(new ZohoWhatsAppMsg { ZohoWhatsAppMsgId = ids[2] })[0].eWhatsAppStatus);
            }
        }

        [Fact]
        public void TemplatesTheirTagsAndSentCounts()
        {
            using (new DatabaseTests())
            using (new Hosts(tally: false))
            {
                // An organisation without its own text gets the built-in one, whose tags are the listed placeholders.
                var text = ZU.GetNotificationText("60001234567", eModule.invoices, null);
                Assert.Null(text.ZohoNotificationId);
                var offered = ZU.GetWhatsAppPlaceHolder(eModule.invoices).Select(p => p.Value).ToList();
                // Every ##tag## in the built-in text must be one of the placeholders the module
                // offers, so the default template never uses a tag the editor cannot list.
                Assert.All(Regex.Matches(text.NotificationText, "##[^#]+##").Cast<Match>(), tag => Assert.Contains(tag.Value, offered));
                // Each module's tags name fields of its Zoho model (the link, amount in words and paid documents are worked out).
                var models = new Dictionary<eModule, object> { { eModule.customer, new Contact() }, { eModule.vendors, new Contact() }, { eModule.invoices, new Invoice() },
                    { eModule.quotes, new Estimate() }, { eModule.salesorders, new Salesorder() }, { eModule.paymentsreceived, new CustomerPayment() }, { eModule.creditnotes, new CreditNote() },
                    { eModule.purchaseorders, new Purchaseorder() }, { eModule.paymentsmade, new VendorPayment() }, { eModule.bills, new Bill() },
                    { eModule.vendorcredits, new VendorCredit() }, { eModule.deliverychallans, new DeliveryChallan() } };
                foreach (var model in models)
                {
                    // The prefix is the enum's description value at index 2 plus "_", the same
                    // prefix the module's placeholders start with; for invoices the tags begin
                    // "Inv_".
                    string prefix = BU.GetEnumDescriptionValue(model.Key, 2) + "_", fields = "";
                    var flat = new DataTable();
                    // Flattening an empty model still lists every field name in fields, each
                    // followed by "\n", as the invoice flattening test also shows.
                    ZU.ObjToDatatable(model.Value, prefix, ref flat, ref fields);
                    // Tags ending in _Link, _AmountInWord, _InvoiceNo or _BillNo are left out
                    // because they are not fields of the model. Every other prefixed tag must
                    // match a flattened field name exactly, which the trailing "\n" enforces.
                    foreach (string tag in ZU.GetWhatsAppPlaceHolder(model.Key).Select(p => p.Value.Trim('#')).Where(t => t.StartsWith(prefix) && !Regex.IsMatch(t, "_(Link|AmountInWord|InvoiceNo|BillNo)$")))
                        Assert.Contains(tag + "\n", fields);
                }

                // Sent counts: the first makes the organisation's row from the built-in text, the next adds to it.
                ZU.IncreaseWhatsAppSentCountThread("60001234567", eModule.invoices);
                Func<List<ZohoNotificationText>> rows = () => DX.SelectList(new ZohoNotificationText { OrganizationId = "60001234567", eModule = (int)eModule.invoices });
                // The first increment runs on another thread, so the test waits for the row to
                // exist before sending the second increment.
                DatabaseTests.Wait(rows, r => r.Count > 0); // stored on a thread of its own
                ZU.IncreaseWhatsAppSentCountThread("60001234567", eModule.invoices);
                // The test waits for SentCount 2, and Single shows the second increment added to
                // the same row instead of making a new one.
                DatabaseTests.Wait(rows, r => r[0].SentCount == 2);
                Assert.Equal(2, rows().Single().SentCount);
                // Once the organisation has its own active text, both GetNotificationText and the
                // template table return it instead of the built-in one.
                DX.Update(new ZohoNotificationText { ZohoNotificationId = rows()[0].ZohoNotificationId, NotificationText = "Hi ##Inv_customer_name##", eStatus = (int)DbStatus.Active });
                Assert.Equal("Hi ##Inv_customer_name##", ZU.GetNotificationText("60001234567", eModule.invoices, null).NotificationText);
                Assert.Equal("Hi ##Inv_customer_name##", BU.GetWhatsAppSMSTemplateDt(new Query { OrganizationId = "60001234567" }).Rows[0][CS.NotificationText]);

                // The tags a module offers: its fields (and the organisation's custom fields from Zoho, for a signed-in client: none here).
                var columns = new DataTable();
                // The organisation id has no signed-in client here, so the columns come only from
                // the invoice model's fields.
                BU.GetModulePlaceholder(eModule.invoices, "60001234567", ref columns);
                Assert.Contains("Inv_invoice_number", columns.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Contains("Inv_Bill_city", columns.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                // The invoice's own id is not offered as a tag, while the number and billing city
                // are.
                Assert.DoesNotContain("Inv_invoice_id", columns.Columns.Cast<DataColumn>().Select(c => c.ColumnName));

                // eModule.File is absent from the module list offered for WhatsApp, while invoices
                // are in it.
                DataTable modules = BU.GetModuledtForWhatsApp(eUsePurpuse.Select);
                Assert.Contains(modules.Rows.Cast<DataRow>(), r => (int)eModule.invoices == Convert.ToInt32(r[CS.Id]));
                Assert.DoesNotContain(modules.Rows.Cast<DataRow>(), r => (int)eModule.File == Convert.ToInt32(r[CS.Id]));
            }
        }

        [Fact]
        public void PendingMessagesKeepAMarkerFilePerClient()
        {
            using (new DatabaseTests())
            {
                int client = DX.Insert(new Client { ClientName = "Pending Co", eStatus = 1 });
                // A Pending row with TryCount 0 gives this client something waiting to be sent.
                int msg = DX.Insert(new ZohoWhatsAppMsg { ClientId = client, OrganizationId = "60001234567", MobileNo = "919820011111", NotificationText = "Hi", eWhatsAppStatus = (int)eWhatsAppStatus.Pending, InsertTime = DateTime.Now, LastUpdateTime = DateTime.Now, TryCount = 0 });
                Web.Run(() => null);
                string folder = Path.Combine(Web.AppDir, "Upload", "WhatsAppMsgFile", "PendingWAClientId");
                Directory.CreateDirectory(folder);
                // The stale marker 999999.txt is written first so the run can be seen removing a
                // marker for a client with nothing pending.
                File.WriteAllText(Path.Combine(folder, "999999.txt"), "old");

                // CheckPendingWA runs inside a request so it can find the marker folder under the
                // site root.
                Web.Run(() => { ZU.CheckPendingWA(); return null; });
                Assert.True(File.Exists(Path.Combine(folder, client + ".txt")));
                Assert.False(File.Exists(Path.Combine(folder, "999999.txt"))); // no longer pending

                // Once the only message is marked SentSuccess, the client's marker is deleted on
                // the next check.
                DX.Update(new ZohoWhatsAppMsg { ZohoWhatsAppMsgId = msg, eWhatsAppStatus = (int)eWhatsAppStatus.SentSuccess });
                Web.Run(() => { ZU.CheckPendingWA(); return null; });
                Assert.False(File.Exists(Path.Combine(folder, client + ".txt")));
            }
        }
    }
}
