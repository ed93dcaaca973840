/*
 * Each test opens its own DatabaseTests and a local SMTP server (Smtp), plus Hosts where Books
 * contacts or tokens are looked up. MailBox rows point at that server's port without SSL, and the
 * tests read the raw messages it received from smtp.Mails. The tests cover how a mailbox is
 * chosen, the legacy sender that reads the client's NameValue settings, RFQ mails, and approval
 * notifications. Settled waits for default settings that GetNameValue writes in the background, so
 * none outlives the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using Xunit;
using ZALDENO;

namespace Tests
{
    /// <summary>E-mail through the library's mailbox settings to a real SMTP server (aiosmtpd), read back from what it received.</summary>
    public class MailTests
    {
        /// <summary>
        /// The mailbox is picked by purpose (boxFor) and owner (ParentId) and always points at the
        /// local server. An empty password is passed to trigger the missing-credentials error.
        /// </summary>
        static MailBox Box(Smtp smtp, string parentId, eMailBoxFor boxFor, string email, string password = "secret", string bcc = null) =>
            new MailBox { eMailBoxFor = (int)boxFor, ParentId = parentId, Email = email, Password = password, Host = "127.0.0.1", Port = smtp.Port, IsUseSSL = false, BCC = bcc };

        /// <summary>Waits for the settings GetNameValue stores on threads of their own (a default it hands out), so none outlives the database.</summary>
        static void Settled(int client, int settings)
        {
            // Polls up to 100 times at 100 ms, about ten seconds, then returns whether or not the
            // count was reached.
            for (int i = 0; i < 100 && DX.SelectCount(new NameValue { ClientId = client }) < settings; i++) Thread.Sleep(100);
        }

        [Fact]
        public void SendMailGoesOutThroughTheClientsMailbox()
        {
            using (new DatabaseTests())
            using (var smtp = new Smtp())
            {
                // Personal mailbox for owner "101", with a BCC address that must not show in the
                // headers.
                DX.Insert(Box(smtp, "101", eMailBoxFor.Personal, "office@demotraders.example", bcc: "audit@demotraders.example"));
                // Attachments are passed as one string with paths joined by '#'.
                string a = Path.GetTempFileName(), b = Path.GetTempFileName(), err = "";
                File.WriteAllText(a, "statement");
                File.WriteAllText(b, "ledger");

                // err is also the assertion's message, so a failure shows the library's reason.
                Assert.True(BU.SendMail("ravi@sharmaent.example, suresh@karretail.example", "Statement for April", "<b>Dear customer</b>", a + "#" + b, true, ref err, "101", eMailBoxFor.Personal, "manish@patelsup.example"), err);
                string mail = Assert.Single(smtp.Mails);
                Assert.Contains("From: office@demotraders.example", mail);
                Assert.Contains("To: ravi@sharmaent.example, suresh@karretail.example", mail);
                // no CC set on the mailbox: the sender gets a copy, besides the caller's CC
                Assert.Contains("Cc: office@demotraders.example, manish@patelsup.example", mail);
                // BCC shows only among the envelope recipients, so just the X-RcptTo line is
                // searched.
                Assert.Contains("audit@demotraders.example", mail.Substring(mail.IndexOf("X-RcptTo:")).Split('\n')[0]);
                Assert.Contains("Subject: Statement for April", mail);
                Assert.Contains("filename=" + Path.GetFileName(a), mail);
                Assert.Contains("filename=" + Path.GetFileName(b), mail);

                // The legacy sender reads the client's EmailFrom* settings.
                foreach (var nv in new[] { (eNameValue.EmailFromEmailId, "office@demotraders.example"), (eNameValue.EmailFromEmailIdPassword, "secret"),
                    (eNameValue.EmailFromHost, "127.0.0.1"), (eNameValue.EmailFromPort, smtp.Port.ToString()), (eNameValue.EmailFromUseSSL, "false") })
                    DX.Insert(new NameValue { ClientId = 101, NameId = (int)nv.Item1, Name = nv.Item1.ToString(), Value = nv.Item2 });
                // This sender takes client 101's settings instead of a MailBox row.
                Assert.True(BU.SendMail_OLD("ravi@sharmaent.example", "Reminder", "Please pay", "", false, ref err, 101), err);
                Assert.Equal(2, smtp.Mails.Length);
                Assert.Contains(smtp.Mails, m => m.Contains("Subject: Reminder"));
                // 8 = the five settings inserted above plus three defaults stored while reading
                // them.
                Settled(101, 8); // UserName, CC and BCC were not set
            }
        }

        [Fact]
        public void AMailboxIsChosenByPurposeAndOwnerAndNeedsItsCredentials()
        {
            using (new DatabaseTests())
            using (var smtp = new Smtp())
            {
                string err = "";
                DX.Insert(Box(smtp, "334", eMailBoxFor.Personal, "desk@talrevia.example"));
                DX.Insert(Box(smtp, "60001234567", eMailBoxFor.RFQ, "rfq@demotraders.example", password: ""));

                // No client (outside a request): a personal mail goes from the fallback owner 334, with no copy to itself.
                Assert.True(BU.SendMail("ravi@sharmaent.example", "Welcome", "Hello", "", false, ref err), err);
                string mail = Assert.Single(smtp.Mails);
                Assert.Contains("From: desk@talrevia.example", mail);
                Assert.DoesNotContain("Cc:", mail);
                // ... but any other mailbox needs its owner.
                Assert.False(BU.SendMail("ravi@sharmaent.example", "RFQ", "", "", false, ref err, "", eMailBoxFor.RFQ));
                Assert.Equal("ParentId not Provided", err);

                // Owner 102 has no mailbox row.
                Assert.False(BU.SendMail("ravi@sharmaent.example", "RFQ", "", "", false, ref err, "102", eMailBoxFor.Personal));
                Assert.Equal("Mail Box Setting not Set", err);
                // The RFQ mailbox exists, but its password is empty.
                Assert.False(BU.SendMail("ravi@sharmaent.example", "RFQ", "", "", false, ref err, "60001234567", eMailBoxFor.RFQ));
                Assert.Equal("Email or Password not Provided", err);
                // The legacy sender with no settings stored for the client: defaults hold no address.
                Assert.False(BU.SendMail_OLD("ravi@sharmaent.example", "Reminder", "", "", false, ref err, 102));
                Assert.Equal("Email or Password not Provided", err);
                // Only the first mail went out; every failed call sent nothing.
                Assert.Single(smtp.Mails);
                // Client 102 has no stored settings, so the test waits for the six defaults the
                // legacy sender's reads store.
                Settled(102, 6);
            }
        }

        /// <summary>
        /// The organisation and vendor contact ids that the Books stub answers for.
        /// </summary>
        const string Org = "60001234567", Vendor = "460000000020003"; // Patel Suppliers in the Zoho stand-in

        /// <summary>Inserts a row of a table the library has no model for; gives its id (column id).</summary>
        static int Sql(string id, string sql, params object[] values)
        {
            // The table name is the third word of the INSERT text ("INSERT INTO ZohoRFQ ..." gives
            // "ZohoRFQ"). MAX(id) picks the new row because the database is fresh and nothing else
            // inserts.
            DatabaseTests.Sql(sql, values);
            return Convert.ToInt32(DBHelper.ExecuteSqlDataTable("SELECT MAX(" + id + ") FROM " + sql.Split(' ')[2], false, new List<SqlParameter>()).Rows[0][0]);
        }

        /// <summary>
        /// Active client with designation 2 unless told otherwise.
        /// </summary>
        static int Client(string name, int designation = 2) => DX.Insert(new Client { ClientName = name, MobileNo = "9820000000", eStatus = 1, DesignationId = designation });

        [Fact]
        public void AnRfqIsMailedToEachVendorWithItsItemsAndResponseLinks()
        {
            using (new DatabaseTests())
            using (new Hosts(tally: false))
            using (var smtp = new Smtp())
            {
                int client = Client("Demo Traders");
                DX.Insert(new ZohoOrganization { ClientId = client, OrganizationId = Org, OrganizationName = "Demo Traders Pvt Ltd" });
                DX.Insert(Box(smtp, Org, eMailBoxFor.RFQ, "rfq@demotraders.example"));
                // ##...## placeholders are filled in; ##Unknown## has no value, and the assertions
                // expect it removed.
                int template = DX.Insert(new MailTemplate { MailSubject = "RFQ ##RFQNumber## from ##OrgName##", MailBody = "##ClientName## asks for a quote by ##RFQDate##.##Unknown##" });

                // The request is made on the product web service's port: the library asks its own site (there, stubs/ProductWeb) for Zoho tokens.
                string answer = (string)Web.Run(() =>
                {
                    // The template and client ids reach the request through its query string.
                    var q = HttpContext.Current.Request.QueryString;
                    // Builds one vendor line with a quantity, an optional test address and one
                    // "Size" custom field.
                    Func<string, decimal, string, string, RFQVendorMail> line = (contact, qty, cf, test) => new RFQVendorMail
                    { ZohoContactId = contact, Quantity = qty, TestMailId = test, lstRFQItemCF = new List<RFQItemCF> { new RFQItemCF { Name = "Size", Value = cf } } };
                    var rfqs = new List<RFQ>
                    {
                        new RFQ { RFQId = 7, RFQNumber = 12, RFQDate = new DateTime(2024, 4, 5), MailTemplateId = int.Parse(q["template"]), lstRFQVendorMail = new List<RFQVendorMail>
                            { line("460000000020003", 5, "10 mm", null), line("460000000020003", 2, "<20 mm>", null), line("460000000020004", 1, "30 mm", "qa@demotraders.example") } },
                        new RFQ { RFQId = 8, lstRFQVendorMail = new List<RFQVendorMail> { line("460000000020003", 1, "", null) } }, // no template: left out
                    };
                    string msg = "";
                    // The call drops the RFQ that has no template from the list; "1|" below shows
                    // one RFQ left and an empty message.
                    BU.SendRFQMailToVendor(rfqs, int.Parse(q["client"]), "60001234567", ref msg);
                    return rfqs.Count + "|" + msg;
                }, query: "template=" + template + "&client=" + client, clientId: 101, port: new Uri(BU.AddOnURL).Port).Value;

                Assert.Equal("1|", answer);
                // Two mails: one to the vendor listing both of its lines, and one to the test
                // address.
                Assert.Equal(2, smtp.Mails.Length);
                string vendor = smtp.Mails.Single(m => m.Contains("To: manish@patelsup.example")); // the contact's address, from Zoho
                Assert.Contains("Subject: RFQ 12 from Demo Traders Pvt Ltd", vendor);
                // RFQDate is written as dd-MM-yyyy.
                Assert.Contains("Demo Traders asks for a quote by 05-04-2024.", vendor);
                Assert.DoesNotContain("##", vendor);
                // one mail lists both of the vendor's items
                Assert.Contains("<strong>Qty:</strong>5</div><div class='divItemCFDetail'><strong>Size:</strong>10 mm", vendor);
                // Custom field values are HTML-encoded.
                Assert.Contains("<strong>Size:</strong>&lt;20 mm&gt;", vendor);
                // Each of the three response links is built from RFQ id 7 and the vendor's contact
                // id.
                foreach (var response in new[] { eVendorResponse.Accepted, eVendorResponse.AttemptLater, eVendorResponse.Refused })
                    Assert.Contains("href='" + BU.GetRFQVendorResponseURL(7, Vendor, response) + "'", vendor);
                // a test row goes to its test address with its contact's items
                Assert.Contains("30 mm", smtp.Mails.Single(m => m.Contains("To: qa@demotraders.example")));
            }
        }

        [Fact]
        public void AnApprovedRfqNotifiesOnlyClientsAllowedRfqSalesAndMailsTheAcceptedVendors()
        {
            using (new DatabaseTests())
            using (new Hosts(tally: false))
            using (var smtp = new Smtp())
            {
                // Designation 1 makes the admin. The sales-desk client holds a live BookRFQSales
                // right; the old desk's right expired yesterday.
                int client = Client("Demo Traders"), allowed = Client("Sales desk"), expired = Client("Old desk"), admin = Client("Admin", 1);
                DX.Insert(new ClientAuthority { ClientId = allowed, eAuthority = (int)eAuthority.BookRFQSales, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = false, ExpiryDate = DateTime.Today.AddDays(30) });
                DX.Insert(new ClientAuthority { ClientId = expired, eAuthority = (int)eAuthority.BookRFQSales, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = false, ExpiryDate = DateTime.Today.AddDays(-1) });
                DX.Insert(new ZohoOrganization { ClientId = client, OrganizationId = Org, OrganizationName = "Demo Traders Pvt Ltd" });
                DX.Insert(Box(smtp, Org, eMailBoxFor.RFQ, "rfq@demotraders.example"));
                int template = DX.Insert(new MailTemplate { MailSubject = "RFQ ##RFQNumber## confirmed", MailBody = "Please deliver:" });
                // RFQ rows are written with SQL because the library has no model for these tables.
                int rfq = Sql("RFQId", "INSERT INTO ZohoRFQ (ClientId, OrganizationId, RFQNumber, RFQDate, ApprovedMailTemplateId, eStatus) VALUES (@p0, @p1, @p2, @p3, @p4, 1)", client, Org, "12", new DateTime(2024, 4, 5), template);
                int item = Sql("RFQItemId", "INSERT INTO ZohoRFQItem (RFQId) VALUES (@p0)", rfq);
                Sql("RFQItemVendorId", "INSERT INTO ZohoRFQItemVendor (RFQItemId, VendorRate, eAccepted) VALUES (@p0, 100, 1)", item); // every item accepted: status 6

                // The one-row table carries the RFQ's status before approval. The first id in the
                // list is the approving client, and the rest are candidates to notify.
                Func<int, string> approve = old => (string)Web.Run(() =>
                {
                    var q = HttpContext.Current.Request.QueryString;
                    var dtOld = new DataTable();
                    dtOld.Columns.Add(CS.RFQStatus);
                    dtOld.Rows.Add(q["old"]);
                    // One item with one accepted vendor delivering in 3 days, a "Size" field, a
                    // number parameter with a unit, and an attachment parameter.
                    var items = new List<RFQItem> { new RFQItem
                    {
                        Quantity = 5, lstRFQItemCF = new List<RFQItemCF> { new RFQItemCF { Name = "Size", Value = "10 mm" } },
                        lstRFQItemVendor = new List<RFQItemVendor> { new RFQItemVendor { ZohoContactId = "460000000020003", eAccepted = 1, DeliveryDay = "3" } },
                        lstRFQItemCategoryPara = new List<RFQItemCategoryPara>
                        {
                            new RFQItemCategoryPara { ParaName = "Weight", ParaValue = "5", UnitName = "kg", eFieldDataType = (int)eFieldDataType.Number },
                            new RFQItemCategoryPara { ParaName = "Drawing", ParaValue = "drawing.pdf", ItemParaValueId = 9, eFieldDataType = (int)eFieldDataType.attachment },
                        },
                    } };
                    var clients = q["clients"].Split(',').Select(int.Parse).ToList();
                    BU.SendRFQApprovedNotifyAndMail(dtOld, int.Parse(q["rfq"]), items, new Client { ClientId = clients[0], ClientName = "Demo Traders" }, clients.Skip(1).ToList());
                    return "";
                }, query: "old=" + old + "&rfq=" + rfq + "&clients=" + string.Join(",", client, allowed, expired, admin), clientId: 101, port: new Uri(BU.AddOnURL).Port).Value;
                // Notifications for this RFQ only, found by component id and type.
                Func<List<Notification>> notes = () => DX.SelectList(new Notification { ComponantId = rfq, eComponantType = (int)eComponantType.ZohoRFQ });

                approve(6); // already approved: nothing
                // From status 2 the approval goes on to notify and mail.
                approve(2);
                DatabaseTests.Wait(notes, n => n.Count >= 2); // stored on threads of their own
                // Only the client with a live right and the admin are notified; neither the
                // expired desk nor the approving client is.
                Assert.Equal(new[] { allowed, admin }, notes().Select(n => n.ClientId.Value).OrderBy(c => c));
                // Each item is written as its custom fields, then "X" and the quantity, then the
                // delivery days in brackets.
                Assert.Contains("#12: RFQ Confirmrd by Demo Traders: Size: 10 mm X 5 [3 Days]", notes()[0].NotificationText);

                // A single mail for the two calls confirms the first call sent nothing.
                string mail = Assert.Single(smtp.Mails);
                Assert.Contains("To: manish@patelsup.example", mail);
                Assert.Contains("Subject: RFQ 12 confirmed", mail);
                // The number parameter is shown with its unit, and the attachment as a link whose
                // text is the file name.
                Assert.Contains("<strong>Weight:</strong><div>5 kg</div>", mail);
                Assert.Contains(">drawing.pdf</a>", mail);
            }
        }
    }
}
