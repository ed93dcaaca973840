/*
 * Each test gets its own database because xUnit builds a new class instance per test and disposes
 * it afterwards, so rows never carry over between tests. The helpers NewClient and Grant insert
 * Client and ClientAuthority rows, and Page calls CheckPageAuthority for a hand-built ClientLogin.
 * Code that needs a session runs inside Web.Run with a clientId, which becomes the signed-in
 * client for that call. Values the library stores on background threads are read through
 * DatabaseTests.Wait, which polls a query until its predicate holds. Hosts starts stub servers
 * only where a test calls out to them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using Xunit;
using ZALDENO;

namespace Tests
{
    /// <summary>
    /// 001_ZALDENO's client jobs (current and master client, settings, authority, WhatsApp entitlement, client events,
    /// approvals, e-way bill balance, notifications, short links) through the SQL Server stand-in, each test on a fresh
    /// database; the web parts inside an ASP.NET request (tests/Web.cs), which carries the database in.
    /// </summary>
    public sealed class ClientTests : IDisposable
    {
        /// <summary>
        /// Made with each test instance and dropped in Dispose, so every test starts on an empty
        /// database.
        /// </summary>
        readonly DatabaseTests db = new DatabaseTests();

        public void Dispose() => db.Dispose();

        /// <summary>
        /// LastDisplayReport is set to today only when a display-report flag is passed, so that
        /// flag decides whether the display-report grace applies today. The id returned is the new
        /// ClientId, and status defaults to 1 (active); tests pass 2 for a disabled client.
        /// </summary>
        static int NewClient(string name, int designation, int status = 1, bool sms = false, bool books = false, int? displayReport = null, bool autoWish = false) =>
            new Client { ClientName = name, DesignationId = designation, eStatus = status, IsSMSClient = sms, IsBooksClient = books, IsAutoEventWish = autoWish,
                eDisplayReport = displayReport, LastDisplayReport = displayReport == null ? (DateTime?)null : BU.IndianDateTime.Today, MobileNo = "9876543210" }.Insert();

        /// <summary>
        /// expiresInDays null leaves no expiry, while a negative count dates the row in the past:
        /// -1 gives yesterday and 0 gives today. Add/edit and delete are always granted, so only
        /// the view flag varies between rows.
        /// </summary>
        static void Grant(int clientId, eAuthority authority, int? expiresInDays, bool view = true) =>
            new ClientAuthority { ClientId = clientId, eAuthority = (int)authority, IsAllowView = view, IsAllowAddEdit = true, IsAllowDelete = true,
                ExpiryDate = expiresInDays == null ? (DateTime?)null : BU.IndianDateTime.Today.AddDays(expiresInDays.Value) }.Insert();

        [Fact]
        public void MasterClientIsMadeOnceAndTheSignedInClientComesFromTheSession()
        {
            // The second call returns the same id, which shows the master client is created once
            // and then reused. That id also serves as the SMS system admin.
            int master = BU.GetMasterClientId();
            Assert.Equal(master, BU.GetMasterClientId());
            Assert.Equal(master, SMSUtilities.GetSystemAdminUserId());
            Logins login = new Logins { ClientId = master }.SelectList<Logins>().Single();
            // The master's single login has CS.TALREVIA as its user name, and the stored password,
            // read back with its salt, is the expected default.
            Assert.Equal((CS.TALREVIA, "<default-password>"), (login.Username, LoginUtilities.GetDBPassword(login.Password, login.PwdSalt)));
            Assert.True(BU.IsAdmin(master));

            SMSUtilities.ResetClient();
            Assert.Equal(CS.TALREVIA, SMSUtilities.GetClient(master).ClientName);
            int other = NewClient("Kavya Textiles", (int)eDesignation.Client);
            Assert.Equal("Kavya Textiles", SMSUtilities.GetClient(other).ClientName);
            Assert.Equal((int)eDesignation.Client, BU.GetDesignationId(other));
            Assert.False(BU.IsAdmin(other));

            // Outside a request, and in a request whose session holds nobody, there is no client.
            Assert.Equal(0, BU.GetClientId());
            // All three values are read inside one request whose session holds the client, and the
            // array is compared as a whole.
            Assert.Equal(new[] { other, other, 542 }, (int[])Web.Run(() => new[] { BU.GetClientId(), ZU.GetOrgAdminClientId("60001234567").Value, ZU.GetOrgAdminClientId("723249718").Value }, clientId: other).Value);
            // Removing the session key inside the request brings GetClientId back to 0, the same
            // result as outside a request.
            Assert.Equal(0, Web.Run(() => { HttpContext.Current.Session.Remove(LoginUtilities.SessionId); return BU.GetClientId(); }).Value);
        }

        [Fact]
        public void SettingsFallBackToTheirDefaultsWhichAreStored()
        {
            // The client has no stored settings yet, so the report font comes back as its default.
            int client = NewClient("Kavya Textiles", (int)eDesignation.Client);
            Assert.Equal("Arial", BU.GetNameValue(eNameValue.ReportFont, client));
            // The default is also written to the database, but not at once, so the test polls
            // until the row appears.
            Assert.Equal("Arial", DatabaseTests.Wait(() => new NameValue { ClientId = client, NameId = (int)eNameValue.ReportFont }.SelectList<NameValue>(), l => l.Count > 0).Single().Value);
            // Setting a value returns true; the new value is then polled for because the write may
            // land later.
            Assert.True(BU.SetNameValue(eNameValue.ReportFont, "Verdana", client));
            Assert.Equal("Verdana", DatabaseTests.Wait(() => BU.GetNameValue(eNameValue.ReportFont, client), v => v == "Verdana"));
            // Inside a request, the report font and size follow the signed-in client: the font is
            // the value just set and the size is still its default of 14.
            Assert.Equal(new[] { "Verdana", "14" }, (string[])Web.Run(() => new[] { BU.GetReportFont(), BU.GetReportFontSize() }, clientId: client).Value);

            // Books settings: the item account defaults to the organisation's "Cost of Goods Sold" account in Zoho.
            using (new Hosts(tally: false))
            {
                const string org = "60001234567";
                // The empty second argument and client 101 select the setting. The first read
                // takes the value from the Books stub and stores it for this organisation and
                // client.
                Assert.Equal("460000000040005", ZU.GetBookNameValue(eBookNameValue.ItemAccountId, "", org, 101));
                Assert.Equal("460000000040005", new BookNameValue { OrgId = org, ClientId = 101 }.SelectList<BookNameValue>().Single().BookValue);
                // Setting the value again replaces the stored row, so the Single check below still
                // finds one row.
                Assert.True(ZU.SetBookNameValue(eBookNameValue.ItemAccountId, "", "460000000040099", org, 101));
                Assert.Equal("460000000040099", ZU.GetBookNameValue(eBookNameValue.ItemAccountId, "", org, 101));
                Assert.Single(new BookNameValue { OrgId = org, ClientId = 101 }.SelectList<BookNameValue>());
            }
        }

        /// <summary>
        /// valid tells whether the page may open. Judging by the assertions, pageAuth is true when
        /// a rights row exists but refuses the page, and false when the client has no row at all.
        /// LastDisplayReport is today, so passing displayReport switches on the grace for today.
        /// </summary>
        static (bool valid, bool pageAuth) Page(string page, int clientId, int designation = (int)eDesignation.Client, int? displayReport = null)
        {
            bool valid = false, pageAuth = false;
            var login = new ClientLogin { ClientId = clientId, DesignationId = designation, eDisplayReport = displayReport, LastDisplayReport = BU.IndianDateTime.Today };
            BU.CheckPageAuthority(page, null, login, eIssueType.JobWork, ref valid, ref pageAuth);
            return (valid, pageAuth);
        }

        [Fact]
        public void AuthorityFollowsAdminRowsExpiryAndTheDisplayReportGrace()
        {
            // Setup: a live contact right, an invoice right that expired yesterday, a bill right
            // without view, an SMS compose right that expired, and a disabled client holding a
            // live contact right.
            int admin = NewClient("Admin", (int)eDesignation.Admin), client = NewClient("Kavya Textiles", (int)eDesignation.Client, books: true);
            int disabled = NewClient("Old Traders", (int)eDesignation.Client, status: 2);
            Grant(client, eAuthority.BooksContact, 30);
            Grant(client, eAuthority.BooksInvoice, -1);
            Grant(client, eAuthority.BooksBill, 30, view: false);
            Grant(client, eAuthority.SMSCompose, -1);
            Grant(disabled, eAuthority.BooksContact, 30);

            // An admin gets every right on a feature it has no row for.
            Authority a = BU.GetAuthority(eAuthority.BooksItem, admin);
            Assert.True(a.IsView && a.IsAddEdit && a.IsDelete);
            a = BU.GetAuthority(eAuthority.BooksContact, client);
            Assert.True(a.IsView && a.IsAddEdit && a.IsDelete);
            // The expired invoice row still gives view, but not add/edit or delete.
            a = BU.GetAuthority(eAuthority.BooksInvoice, client);
            Assert.Equal((true, false, false), (a.IsView, a.IsAddEdit, a.IsDelete));
            a = BU.GetAuthority(eAuthority.BooksItem, client);
            Assert.False(a.IsView || a.IsAddEdit || a.IsDelete);

            // Page names match without regard to case: "ZBContact" here and "zbcontact" below
            // reach the same right.
            Assert.Equal((true, false), Page("ZBContact", client));
            Assert.Equal((false, true), Page("zbinvoice", client));                                  // expired: the row tells it apart
            // The same expired row opens the page when the display report is on and ran today.
            Assert.Equal((true, false), Page("zbinvoice", client, displayReport: (int)eDisplayReport.On)); // ... but the display report runs today
            Assert.Equal((false, false), Page("zbitem", client));                                    // never granted
            Assert.Equal((false, true), Page("smscompose", client));
            Assert.Equal((false, false), Page("zbbill", client));                                    // granted without view
            Assert.Equal((false, false), Page("zbcontact", disabled));                               // not active: every right dropped
            // The home page opens even for a disabled client.
            Assert.Equal((true, false), Page("home", disabled));
            // managecountry opens only for the admin designation.
            Assert.Equal((false, false), Page("managecountry", client));
            Assert.Equal((true, false), Page("managecountry", admin, (int)eDesignation.Admin));
            // The client's rows as a table; the expired invoice row passes by default but fails
            // when the fourth argument is true.
            DataTable rows = new ClientAuthority { ClientId = client }.Select();
            Assert.True(BU.IsAllowedAuthority(rows, eAuthority.BooksInvoice, new ClientLogin()));
            Assert.False(BU.IsAllowedAuthority(rows, eAuthority.BooksInvoice, new ClientLogin(), true));

            // Defaults: the SMS set for an SMS client, the Books set for a Books client, the organisation page for all but admins.
            int both = NewClient("Both", (int)eDesignation.Client, sms: true, books: true), neither = NewClient("Neither", (int)eDesignation.Client);
            // Defaults are applied per client. The assertions expect 20 rows for an SMS-and-Books
            // client, only the organisation right for a client with neither, and none for the
            // admin.
            foreach (int id in new[] { both, neither, admin })
                BU.SetDefaultAuthority(id);
            Assert.Equal(20, new ClientAuthority { ClientId = both }.SelectList<ClientAuthority>().Count);
            Assert.Equal((int)eAuthority.ZBOrganization, new ClientAuthority { ClientId = neither }.SelectList<ClientAuthority>().Single().eAuthority);
            Assert.Empty(new ClientAuthority { ClientId = admin }.SelectList<ClientAuthority>());
        }

        [Fact]
        public void InARequestTheMenuChequePrintingRedirectionAndPagesFollowTheSignedInClient()
        {
            // The Books client has a contact right with no expiry, cheque printing that expired
            // two days ago, and a bill right without view. The SMS client has cheque printing for
            // ten more days.
            int books = NewClient("Kavya Textiles", (int)eDesignation.Client, books: true), sms = NewClient("Rao Consultants", (int)eDesignation.Client, sms: true);
            Grant(books, eAuthority.BooksContact, null);
            Grant(books, eAuthority.BooksChequePrinting, -2);
            Grant(books, eAuthority.BooksBill, null, view: false);
            Grant(sms, eAuthority.BooksChequePrinting, 10);

            // The menu opens with a "Books" heading, then lists the viewable rights in order. The
            // expired cheque-printing row stays in, and the bill row without view is left out.
            DataTable menu = (DataTable)Web.Run(() => BU.GetAuthorityData(false), clientId: books).Value;
            Assert.Equal(new[] { "Books", BU.GetDescription(eAuthority.BooksContact), BU.GetDescription(eAuthority.BooksChequePrinting) },
                menu.Rows.Cast<DataRow>().Select(r => r[CS.AuthorityName].ToString()));
            // With true the list goes past 50 rows whatever the client holds.
            Assert.True(((DataTable)Web.Run(() => BU.GetAuthorityData(true), clientId: books).Value).Rows.Count > 50);

            // The expiry message ends with the expiry date, two days back, in CS.ddMMyyyy format.
            string expired = "Your Subscription for this feature is Expired by " + BU.IndianDateTime.Today.AddDays(-2).ToString(CS.ddMMyyyy);
            Func<object> cheque = () => { var m = new ZMessage(); return BU.IsBooksChequePrintingPermission(ref m) + " " + m.Message; };
            Assert.Equal("False " + expired, Web.Run(cheque, clientId: books).Value);
            Assert.Equal("True ", Web.Run(cheque, clientId: sms).Value);
            // A client with no row at all gets the same message with no date.
            Assert.Equal("False Your Subscription for this feature is Expired", Web.Run(cheque, clientId: NewClient("None", (int)eDesignation.Client)).Value);

            // SetRedirection ends in an HTTP redirect, so the target is read from the Location
            // header Web.Run returns. The Books client lands on ZBContact and the SMS client on
            // SMSCompose.
            Func<object> redirect = () => { BU.SetRedirection(); return null; };
            Assert.EndsWith("/ZBContact.aspx", Web.Run(redirect, clientId: books).Headers["Location"]);
            Assert.EndsWith("/SMSCompose.aspx", Web.Run(redirect, clientId: sms).Headers["Location"]);

            // GetPageList reads the .aspx files in Web.AppDir, so empty files are written first.
            // The results are lower-cased and cut at the first dot, so "Report.Print.aspx" becomes
            // "report".
            Directory.CreateDirectory(Web.AppDir);
            foreach (string page in new[] { "ZBContact.aspx", "Home.aspx", "Report.Print.aspx" })
                File.WriteAllText(Path.Combine(Web.AppDir, page), "");
            Assert.Equal(new[] { "home", "report", "zbcontact" }, ((List<string>)Web.Run(() => BU.GetPageList(), clientId: books).Value).OrderBy(p => p));
        }

        [Fact]
        public void WhatsAppNeedsAnActiveClientWithALiveRight()
        {
            // All clients here have designation 2. Deleted carries DbStatus.Delete and disabled
            // carries status 2. None has a row without view, expired and grace have rows that
            // ended yesterday, and valid's row ends today.
            int deleted = NewClient("Gone", 2, status: (int)DbStatus.Delete), disabled = NewClient("Off", 2, status: 2);
            int none = NewClient("None", 2), expired = NewClient("Expired", 2), grace = NewClient("Grace", 2, displayReport: (int)eDisplayReport.On), valid = NewClient("Valid", 2);
            Grant(disabled, eAuthority.WhatsAppIntegration, null);
            foreach (int id in new[] { expired, grace })
                Grant(id, eAuthority.WhatsAppIntegration, -1);
            Grant(valid, eAuthority.WhatsAppIntegration, 0);
            Grant(none, eAuthority.WhatsAppIntegration, null, view: false);

            // Id 99999 belongs to no client. Each call fills msg through its ref argument, and
            // both are joined into one string.
            var said = new[] { 99999, deleted, disabled, none, expired, grace, valid }.Select(id =>
            {
                string msg = "";
                return ZU.IsAllowedWAAuthority(id, ref msg) + " " + msg;
            });
            // A deleted client reads the same as a missing one. The grace client passes on an
            // expired row because its display report is on, and an expiry of today still counts as
            // live.
            Assert.Equal(new[] { "False Provided Client does not Exits.", "False Provided Client does not Exits.",
                "False Oops, Your Account Disabled. Please Contact Service Provider.", "False You have no Permission for this Software.",
                "False You are not Authorized to access this feature", "True ", "True " }, said);
        }

        [Fact]
        public void ClientEventsTakeTheMasterClientsTemplates()
        {
            // The master's event gets two templates, and the event is then updated to point at the
            // wish template.
            int master = BU.GetMasterClientId();
            int masterEvent = new SMSClientEvent { ClientId = master, SMSEventName = "Diwali", eStatus = 1, SMSDate = new DateTime(2026, 11, 8) }.Insert();
            int wish = new SMSTemplate { ClientId = master, EventId = masterEvent, TemplateName = "Diwali Wish", SMSText = "Happy Diwali", eSMSLanguage = 2, eUnicode = 0, eStatus = 1 }.Insert();
            new SMSTemplate { ClientId = master, EventId = masterEvent, TemplateName = "Diwali Offer", SMSText = "10% off", eSMSLanguage = 2, eUnicode = 0, eStatus = 1 }.Insert();
            new SMSClientEvent { SMSClientEventId = masterEvent, SMSTemplateId = wish }.Update();
            // Three SMS clients: one wishes automatically, one does not, and one is disabled.
            int auto = NewClient("Auto", 2, sms: true, autoWish: true), manual = NewClient("Manual", 2, sms: true), off = NewClient("Off", 2, status: 2, sms: true);

            var date = new DateTime(2026, 11, 9);
            // The first call names only the auto client. The second passes no ids and a date one
            // day later.
            BU.ManageClientEvent(new List<int> { auto }, new List<SMSClientEvent> { new SMSClientEvent { SMSEventName = "Diwali", SMSDate = date, eAutoWish = 1 } });
            BU.ManageClientEvent(new List<int>(), new List<SMSClientEvent> { new SMSClientEvent { SMSEventName = "Diwali", SMSDate = date.AddDays(1), eAutoWish = 1 } });

            // The auto client still has a single event, now on the later date, so the second call
            // updated its row rather than adding one. The manual client also gets an event from
            // the call with no ids.
            SMSClientEvent e = new SMSClientEvent { ClientId = auto }.SelectList<SMSClientEvent>().Single();
            // An auto-wish client's event waits as Pending, while the manual client's event is
            // Approve.
            Assert.Equal((date.AddDays(1), (int)eApproveStatus.Pending), (e.SMSDate.Value, e.eAutoWish.Value));
            // Both master templates are copied to the auto client and attached to its own event.
            // The event's chosen template is the copy of the master's wish.
            List<SMSTemplate> copied = new SMSTemplate { ClientId = auto }.SelectList<SMSTemplate>();
            Assert.Equal(new[] { "Diwali Offer", "Diwali Wish" }, copied.Select(t => t.TemplateName).OrderBy(n => n));
            Assert.All(copied, t => Assert.Equal(e.SMSClientEventId, t.EventId));
            Assert.Equal(copied.Single(t => t.TemplateName == "Diwali Wish").SMSTemplateId, e.SMSTemplateId);
            Assert.Equal((int)eApproveStatus.Approve, new SMSClientEvent { ClientId = manual }.SelectList<SMSClientEvent>().Single().eAutoWish);
            Assert.Empty(new SMSClientEvent { ClientId = off }.SelectList<SMSClientEvent>());
            // Copying leaves the master's own two templates unchanged.
            Assert.Equal(2, new SMSTemplate { ClientId = master }.SelectList<SMSTemplate>().Count);
        }

        [Fact]
        public void ADraftIsApprovedWhereTheOrganisationAsksNoApproval()
        {
            const string org = "60001234567";
            // Feature value 1 is used as it stands, and the config row below uses the same number.
            var feature = (eFeature)1;
            // With no approval config for the organisation, a saved Draft is recorded as Approved.
            BU.SaveApprovalLog(org, feature, 7, eZApprovalStatus.Draft, 101, "first");
            Assert.Equal((int)eZApprovalStatus.Approved, BU.GetLastApprovalLog(org, feature, 7).eZApprovalStatus);
            // An active config row for this organisation and feature means a Draft must now wait.
            new ConfigApprovals { OrganizationId = org, eFeature = 1, eStatus = (int)eActive.Active }.Insert();
            // The pause keeps the two log rows' times apart, so the second row is the one read
            // back as last.
            Thread.Sleep(20);
            BU.SaveApprovalLog(org, feature, 7, eZApprovalStatus.Draft, 101, "second");
            ApprovalLog last = BU.GetLastApprovalLog(org, feature, 7);
            Assert.Equal(((int)eZApprovalStatus.Draft, "second"), (last.eZApprovalStatus, last.Note));
            // Record 8 has no log, so the status comes back null.
            Assert.Null(BU.GetLastApprovalLog(org, feature, 8).eZApprovalStatus);
        }

        [Fact]
        public void EwayBillBalanceComesFromTheRunningSubscription()
        {
            int client = NewClient("Kavya Textiles", 2);
            new ZohoOrganization { ClientId = client, OrganizationId = "60001234567", OrganizationName = "Demo Traders" }.Insert();
            new ZohoOrganization { ClientId = client, OrganizationId = "60007654321", OrganizationName = "Demo Services" }.Insert();
            const string sub = "INSERT INTO EwayBillSubscription (OrganizationId, StartDate, EndDate, AssignBalance, UsedBalance, eStatus) VALUES (@p0, @p1, @p2, @p3, @p4, 1)";
            DateTime today = BU.IndianDateTime.Today;
            // The first organisation's subscription is running: it started 10 days ago, ends in
            // 20, and has 500 assigned with 120 used. The second ended 10 days ago with 300
            // unused.
            DatabaseTests.Sql(sub, "60001234567", today.AddDays(-10), today.AddDays(20), 500, 120);
            DatabaseTests.Sql(sub, "60007654321", today.AddDays(-40), today.AddDays(-10), 300, 0);
            DatabaseTests.Sql("INSERT INTO EwayBillLog (OrganizationId, EwayBillNo, InsertTime) VALUES (@p0, @p1, @p2)", "60001234567", "331000000001", today);

            int total = 0, rem = 0; int? id = null; string error = "";
            DateTime start = DateTime.MinValue, end = DateTime.MinValue;
            // 500 assigned minus 120 used gives 380 remaining; the logged e-way bill is not
            // subtracted a second time. The end date is the running subscription's end.
            BU.GetRemainingPrintEwayBillBal("60001234567", ref total, ref rem, ref start, ref end, ref id, ref error);
            Assert.Equal((500, 380, today.AddDays(20), ""), (total, rem, end, error));
            // The second organisation has no running subscription, so only the error message is
            // checked.
            BU.GetRemainingPrintEwayBillBal("60007654321", ref total, ref rem, ref start, ref end, ref id, ref error);
            Assert.Equal("Ensure Your Subscription Plan is Active Or Expired.", error);

            DataTable subs = BU.GetEwayBillSubscriptionDt(new Query { ClientId = client });
            // The subscription table lists the remaining balance for each organisation, expired or
            // not, in the column spelled "ReamingBalance". Sorting puts the first organisation
            // first.
            Assert.Equal(new[] { "380", "300" }, subs.Rows.Cast<DataRow>().OrderByDescending(r => r["OrganizationId"].ToString() == "60001234567").Select(r => r["ReamingBalance"].ToString()));
            DataTable log = BU.GetEwayBillLogDt(new Query { ClientId = client });
            // The log row carries its organisation's name from ZohoOrganization.
            Assert.Equal(("331000000001", "Demo Traders"), (log.Rows[0]["EwayBillNo"].ToString(), log.Rows.Cast<DataRow>().Single()["OrganizationName"].ToString()));
        }

        [Fact]
        public void NotificationsGoToTheClientOrEveryActiveAdmin()
        {
            // Designation 1 marks admins; the retired admin has status 2 and must get nothing.
            int admin1 = NewClient("Admin One", 1), admin2 = NewClient("Admin Two", 1), retired = NewClient("Retired Admin", 1, status: 2);
            int client = new Client { ClientName = "Kavya Textiles", DesignationId = 2, eStatus = 1, RemindNote = "renewal call" }.Insert();
            int later = NewClient("Later", 2);
            DateTime today = BU.IndianDateTime.Today;
            // Reminder dates are set by SQL: tomorrow for the client and five days ahead for the
            // other.
            DatabaseTests.Sql("UPDATE Client SET ReminderDate = @p0 WHERE ClientId = @p1", today.AddDays(1), client);
            DatabaseTests.Sql("UPDATE Client SET ReminderDate = @p0 WHERE ClientId = @p1", today.AddDays(5), later);

            // A first argument of 0 sends the reminder to every active admin. Passing the client's
            // id sends the contact notification to that client.
            BU.CrateNotification(0, client, eComponantType.Client, eNotificationType.ClientReminder, "");
            BU.CrateNotification(client, client, eComponantType.Client, eNotificationType.ClientContact, "");
            // Notifications are stored in the background, so the test polls until all three rows
            // exist.
            List<Notification> sent = DatabaseTests.Wait(() => new Notification().SelectList<Notification>(), l => l.Count >= 3);
            // The reminder text is the client name with its note, and the #Time# and #MobileNo#
            // placeholders are stored as they are. Sorting on the id prefix fixes the order.
            Assert.Equal(new[] { admin1 + " Kavya Textiles (renewal call) on #Time#", admin2 + " Kavya Textiles (renewal call) on #Time#", client + " Newsletter : #MobileNo# Need To Contact You." },
                sent.Select(n => n.ClientId + " " + n.NotificationText).OrderBy(t => t));
            // New notifications start unread and closed.
            Assert.All(sent, n => Assert.Equal(((int)eNotification.UnRead, (int)eNotification.Close), (n.eReadStatus.Value, n.eViewStatus.Value)));
            Assert.Equal("", BU.GetDefaultNotification(eNotificationType.SMSSend));
            // The same type gives a CSS icon class with true and an image URL with false.
            Assert.Equal(("fa fa-bell-o", "https://talrevia.example/SystemImages/NotificationIcon/Bell.png"), (BU.GetNotificationImage(eNotificationType.ClientReminder, true), BU.GetNotificationImage(eNotificationType.ClientReminder, false)));

            // In a request for the first admin, only that admin's notification comes back.
            DataTable mine = (DataTable)Web.Run(() => BU.GetNotification(), clientId: admin1).Value;
            Assert.Equal("Kavya Textiles (renewal call) on #Time#", mine.Rows.Cast<DataRow>().Single()["NotificationText"]);
            // Only the client whose reminder falls tomorrow is listed; the one five days out is
            // not.
            Assert.Equal(new[] { "Kavya Textiles" }, BU.SetClientReminder().Rows.Cast<DataRow>().Select(r => r["ClientName"].ToString()));
            Assert.Empty(new Notification { ClientId = retired }.SelectList<Notification>());
        }

        [Fact]
        public void AShortLinkIsKeptOncePerModuleRecord()
        {
            // The short code doubles as the module record id and is the key the row is found by.
            ZU.GenerateMinifyURL(101, "460000000070001", "INV-000001", "https://books.example/inv/1");
            DateTime first = new SMSFiles { FileShortCode = "460000000070001" }.SelectList<SMSFiles>().Single().UploadTime.Value;
            // The same record with a new target keeps one row; the update may land later, so the
            // test polls until the target ends in "1b".
            ZU.GenerateMinifyURL(101, "460000000070001", "INV-000001", "https://books.example/inv/1b");
            SMSFiles link = DatabaseTests.Wait(() => new SMSFiles { FileShortCode = "460000000070001" }.SelectList<SMSFiles>(), l => l.Count == 1 && l[0].FileExtention.EndsWith("1b")).Single();
            // File type 7, the file name and the first upload time all survive the second call;
            // only the target changes.
            Assert.Equal((7, "INV-000001", first), (link.FileType.Value, link.FileName, link.UploadTime.Value));
        }
    }
}
