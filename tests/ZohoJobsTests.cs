/*
 * The tests call the library's Zoho helpers for client 101 inside a Hosts scope and compare the
 * answers with the records, messages and links the Zoho host is expected to give. Calls that need
 * a request run through Web.Run: a redirect, the session, the site's tempDownload folder, or a
 * script written to the page. That code runs in the application's own domain and can capture
 * nothing, so HostsQuery passes the current addresses in the query string and PointAtHosts copies
 * them into the library's static URLs there. Several tests create enough records to cross a page
 * boundary. They then check that PageNo 0 gathers every page while a numbered page returns just
 * that page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using Newtonsoft.Json.Linq;
using Xunit;
using ZALDENO;
using ZALDENO.ZOHO;
using ZALDENO.ZOHO.Analytics;
using ZALDENO.ZOHO.CRM;
using ZALDENO.ZOHO.WorkDrive;

namespace Tests
{
    /// <summary>
    /// The library's Zoho jobs (tokens, generic calls, links, flatteners, Analytics, WorkDrive, version check) through ZU and BU,
    /// for client 101, against the ZohoBooks stand-in (Books 60001234567, CRM, Analytics, WorkDrive, accounts) and ProductWeb.
    /// </summary>
    public class ZohoJobsTests
    {
        /// <summary>
        /// Ids of records the Zoho host is expected to hold: an Analytics organisation, workspace
        /// and two views, a CRM lead, and the WorkDrive root folder that the later tests create
        /// folders under.
        /// </summary>
        const string Org = "60001234567", ZAOrg = "70011223", WS = "1845000000006001", InvoiceView = "1845000000006101", LogView = "1845000000006102";
        const string Lead1 = "5725767000000411001", WDRoot = "wd3k1b0a1f0e1";

        static string TempFile(string name, string text)
        {
            // The GUID prefix keeps each call's file apart, while the name stays at the end so an
            // upload sees the intended file name and extension.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_" + name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>In the web application (its own domain): points the library at the stand-ins named in the request's query.</summary>
        static System.Collections.Specialized.NameValueCollection PointAtHosts()
        {
            // The collection also carries test values such as org and token, and is returned so
            // the request's code can read them.
            var q = HttpContext.Current.Request.QueryString;
            // The Books API base and the Books web URL are both set to the Zoho host's address,
            // and the accounts URL becomes that address plus the accounts.zoho.com path.
            ZohoAPI.BaseURL = ZU.BooksWebURL = q["zoho"];
            ZU.AccountsURL = q["zoho"] + "accounts.zoho.com";
            // The add-on URL and site URL are both set to the web address from the query, so links
            // the library builds in this domain point at the same site as in the test's domain.
            BU.AddOnURL = BU.SiteURL = q["web"];
            return q;
        }

        static string HostsQuery(string more = "")
        {
            // Both addresses are escaped so their slashes and colons survive the query string.
            // more is appended as given and must start with "&", as in
            // HostsQuery("&org=60001234567").
            return "zoho=" + Uri.EscapeDataString(ZohoAPI.BaseURL) + "&web=" + Uri.EscapeDataString(BU.AddOnURL) + more;
        }

        [Fact]
        public void TheVersionCheckAsksTheSiteWhetherANewerDesktopVersionIsOut()
        {
            using (new Hosts(tally: false, zoho: false))
            {
                Assert.True(ZU.IsUpdateZtoTallyApp("1.0.9.0"));
                Assert.False(ZU.IsUpdateZtoTallyApp("1.1.2.0"));
            }
        }

        [Fact]
        public void TokensComeFromTheSiteAndAGrantCodeIsExchangedAtTheDataCentreThatIssuedIt()
        {
            using (var hosts = new Hosts(tally: false))
            {
                // One access token for CRM and one refreshed Analytics token for client 101. The
                // host's token store must accept both as valid access tokens.
                string token = ZU.GetAuthToken(eZohoApp.ZohoCRM, 101), refreshed = ZU.GetRefreshToken(eZohoApp.ZohoAnalyticsV2, 101);
                Assert.True(hosts.Zoho.Tokens.IsValidAccessToken(token));
                Assert.True(hosts.Zoho.Tokens.IsValidAccessToken(refreshed));
                Assert.Equal("", ZU.GetAuthToken(eZohoApp.ZohoCRM, 102));   // CRM is not connected for client 102

                // An India account's code is refused at accounts.zoho.com and exchanged at accounts.zoho.in.
                ZU.AccountsURL = ZohoAPI.BaseURL + "accounts.zoho.com";
                string refresh = "", access = "";
                ZU.GetZohoAccessToken(eZohoApp.ZohoBooks, ZU.TalreviaZohoClientIdForCom, ZU.TalreviaClientSecretForCom, "1000.7c1e0a52d3b94f0e.incode01", ref refresh, ref access);
                Assert.True(hosts.Zoho.Tokens.IsValidAccessToken(access));
                // The refresh token handed back must be one the host issued, not just a non-empty
                // string.
                Assert.NotNull(hosts.Zoho.Tokens.FindRefreshToken(refresh));
                // A code is good once.
                refresh = access = "";
                ZU.GetZohoAccessToken(eZohoApp.ZohoBooks, ZU.TalreviaZohoClientIdForCom, ZU.TalreviaClientSecretForCom, "1000.7c1e0a52d3b94f0e.incode01", ref refresh, ref access);
                // Both ref strings stay empty on the second use of the same code, since access +
                // refresh concatenates to "".
                Assert.Equal("", access + refresh);
            }
        }

        [Fact]
        public void TheConsentRedirectLeadsToAGrantCodeThatGivesTokens()
        {
            using (var hosts = new Hosts(tally: false))
            {
                // RedirectURLForAccessCredencial ends the request with a redirect, so the result
                // carries the 302 status, the cookies and the Location header instead of a value.
                WebResult page = Web.Run(() => { PointAtHosts(); ZU.RedirectURLForAccessCredencial(eZohoApp.ZohoCRM); return null; }, query: HostsQuery());
                Assert.Equal(302, page.Status);
                // The redirect sets the ZohoApp cookie to 4, and the same 4 comes back below as
                // the state parameter from the accounts server.
                Assert.Contains(page.SetCookies, c => c.StartsWith("ZohoApp=4"));
                string consent = page.Headers["Location"];
                Assert.StartsWith(ZohoAPI.BaseURL + "accounts.zoho.com/oauth/v2/auth?client_id=YOUR_CLIENT_ID&redirect_uri=" + BU.AddOnURL + "ZohoSignup.aspx&scope=ZohoCRM.users.all,", consent);
                // The accounts server sends the browser back to the site with a code; the site exchanges it for tokens.
                Uri back = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }).GetAsync(consent).Result.Headers.Location;
                Assert.Equal(BU.AddOnURL + "ZohoSignup.aspx", back.GetLeftPart(UriPartial.Path));
                Assert.Equal("4", HttpUtility.ParseQueryString(back.Query)["state"]);
                // Set here again because PointAtHosts changed the library's URLs only in the
                // application's domain, not in this one.
                ZU.AccountsURL = ZohoAPI.BaseURL + "accounts.zoho.com";
                string refresh = "", access = "";
                // The grant code from the redirect's query is exchanged at the accounts URL for a
                // refresh and access token.
                ZU.GetZohoAccessToken(eZohoApp.ZohoCRM, ZU.TalreviaZohoClientIdForCom, ZU.TalreviaClientSecretForCom, HttpUtility.ParseQueryString(back.Query)["code"], ref refresh, ref access);
                Assert.True(hosts.Zoho.Tokens.IsValidAccessToken(access));
                // Asked for a new tab, the page opens the consent page in a new window.
                Assert.Contains("OpenNewWindow('" + ZohoAPI.BaseURL + "accounts.zoho.com/oauth/v2/auth?client_id=YOUR_CLIENT_ID",
                    Web.Run(() => { PointAtHosts(); ZU.RedirectURLForAccessCredencial(eZohoApp.ZohoBooks, true); return null; }, query: HostsQuery()).Body);
            }
        }

        [Fact]
        public void TheGenericCallsReadWriteAndActOnZohoRecords()
        {
            using (new Hosts(tally: false))
            {
                string token = ZU.GetAuthToken(eZohoApp.ZohoBooks, 101);
                Assert.Equal("INV-000002", ZU.Get<Invoice>("460000000070002", Org, AuthToken: token, ClientId: 101).invoice_number);
                // The contact list becomes a table with one row per contact, and each row gets the
                // organisation id in its CS.OrganizationId column.
                DataTable contacts = ZU.GetDataTable<ContactList>(new ZPara(), Org, false, "", token, ClientId: 101);
                Assert.Equal(4, contacts.Rows.Count);
                Assert.All(contacts.Rows.Cast<DataRow>(), r => Assert.Equal(Org, r[CS.OrganizationId]));
                // Two organisations' tables in one, each row with its own organisation.
                DataTable both = ZU.GetDataTable<ContactList>(new ZPara(), new List<NameId> { new NameId { Id = Org }, new NameId { Id = "60007654321" } }, false, "", token);
                Assert.Equal(new[] { "Sharma Enterprises/" + Org + "/Demo Traders Pvt Ltd", "Nair Interiors/60007654321/Demo Services LLP" },
                    both.Rows.Cast<DataRow>().Where((r, i) => i == 0 || i == 4).Select(r => r["contact_name"] + "/" + r[CS.OrganizationId] + "/" + r[CS.OrganizationName]));
                // Inventory needs its own token and app, so the Inventory token is passed along
                // with ZohoApp: eZohoApp.ZohoInventory.
                Assert.Equal(7, ZU.GetList<ItemList>(new ZPara(), Org, AuthToken: ZU.GetAuthToken(eZohoApp.ZohoInventory, 101), PageNo: 0, ZohoApp: eZohoApp.ZohoInventory, ClientId: 101).items.Count);

                Contact made = ZU.Create<Contact>(new Contact { contact_name = "Joshi Traders" }, Org, token, ClientId: 101);
                Assert.Equal("Joshi Traders & Sons", ZU.Update<Contact>(made.contact_id, new Contact { contact_name = "Joshi Traders & Sons" }, Org, token, ClientId: 101).contact_name);
                Assert.Equal("The contact has been deleted.", ZU.Delete<Contact>(made.contact_id, Org, token, ClientId: 101));
                // A second delete of the same contact fails, and Delete puts "Fail-Id: <id> | " in
                // front of Zoho's message.
                Assert.Equal("Fail-Id: " + made.contact_id + " | Contact does not exist.", ZU.Delete<Contact>(made.contact_id, Org, token, ClientId: 101));

                // An invoice through approval, then voided.
                Invoice inv = ZU.Create<Invoice>(new Invoice { customer_id = "460000000020001", line_items = new List<LineItem> { new LineItem { item_id = "460000000060001", quantity = 2, rate = 450 } } }, Org, token, ClientId: 101);
                Assert.Equal("The invoice has been submitted for approval.", ZU.ChangeApprovalStatus<Invoice>(inv.invoice_id, eZohoApprovalStatus.Submit, Org, token, ClientId: 101));
                Assert.Equal("You have approved the invoice.", ZU.ChangeApprovalStatus<Invoice>(inv.invoice_id, eZohoApprovalStatus.Approve, Org, token, ClientId: 101));
                // A refused approval comes back as "Id: <id> | " followed by Zoho's message,
                // unlike Delete's "Fail-Id:" prefix.
                Assert.Equal("Id: " + inv.invoice_id + " | Only a pending approval invoice can be approved.", ZU.ChangeApprovalStatus<Invoice>(inv.invoice_id, eZohoApprovalStatus.Approve, Org, token, ClientId: 101));
                Assert.Equal("Invoice status has been changed to void.", ZU.ChangeStatus<Invoice>(inv.invoice_id, "void", Org, token, ClientId: 101));

                // A vendor credit (896.80 left) applied to a bill, a landed cost, a statement mailed, an item image.
                Assert.Equal("Credits have been applied to the bill(s).", ZU.ApplyVendorCredit<VendorCredit>("460000000075001", new { bills = new[] { new { bill_id = "460000000073002", amount_applied = 500 } } }, Org, token));
                // The 500 applied lowers the bill's balance to 3700.
                Assert.Equal(3700, ZU.Get<Bill>("460000000073002", Org, AuthToken: token, ClientId: 101).balance);
                // The same 500 again is refused because only 396.80 of the credit is left (896.80
                // − 500).
                Assert.Equal("Id: 460000000075001 | The amount applied is more than the vendor credit balance.", ZU.ApplyVendorCredit<VendorCredit>("460000000075001", new { bills = new[] { new { bill_id = "460000000073002", amount_applied = 500 } } }, Org, token));
                Assert.Equal("Landed cost has been applied to the bill.", ZU.ApplyLandedCost<Bill>("460000000073002", new { landed_cost = 250, allocation = "quantity" }, Org, token));
                var mails = new List<string> { "ravi@sharmaent.example" };
                Assert.Equal("Statement has been sent to the customer.", ZU.SendMailStatement<Contact>(new ZPara { start_date = "2024-04-01", end_date = "2024-04-30" }, "460000000020001", new { to_mail_ids = mails, subject = "Statement" }, mails, Org, token, ClientId: 101));
                // With an empty mail list the statement is not sent. The call returns a skip
                // message naming the contact's id instead of calling Zoho.
                Assert.Equal("Id: 460000000020002 | Skipped Due to No Email Address Found", ZU.SendMailStatement<Contact>(new ZPara(), "460000000020002", new { }, new List<string>(), Org, token));
                Assert.Equal("The item image has been uploaded.", ZU.AttachImageToItem<LineItem>("460000000060001", TempFile("emulsion.png", "png"), Org, token, ClientId: 101));

                // A file read with the token, the list type, People search parameters.
                var file = ZU.GetFileResponseData(ZohoAPI.BaseURL + "books/v3/invoices/460000000070002", token, 101, true, Org);
                Assert.Contains("INV-000002", file.Content.ReadAsStringAsync().Result);
                // ListOfWhat gives the element type of the list passed in.
                Assert.Equal(typeof(Contact), ZU.ListOfWhat(new List<Contact>()));
                var people = ZU.GetPeopleZPara(null, new List<ZPeoplePara> { new ZPeoplePara { searchField = "EmployeeID", searchOperator = "Is", searchText = "E-7" }, new ZPeoplePara { searchField = "Department", searchOperator = "Is", searchText = "Sales" } });
                // Each search parameter is serialised as its own JSON object, and the objects are
                // joined with "|" into searchParams.
                Assert.Equal("{\"searchField\":\"EmployeeID\",\"searchOperator\":\"Is\",\"searchText\":\"E-7\"}|{\"searchField\":\"Department\",\"searchOperator\":\"Is\",\"searchText\":\"Sales\"}", people.searchParams);
            }
        }

        [Fact]
        public void ARefusedTokenIsRefreshedOnceAndTheCallRepeated()
        {
            using (var hosts = new Hosts(tally: false))
            {
                string books = ZU.GetAuthToken(eZohoApp.ZohoBooks, 101), crm = ZU.GetAuthToken(eZohoApp.ZohoCRM, 101), wd = ZU.GetAuthToken(eZohoApp.ZohoWorkDrive, 101);
                // Expiring the three tokens on the host makes every call below first get "not
                // authorized".
                foreach (string t in new[] { books, crm, wd }) hosts.Zoho.Tokens.Expire(t);
                // With IsRefreshToken: false the refusal is not retried, so the error comes back
                // as the invoice's ErrorMessage.
                Assert.Equal("You are not authorized to perform this operation", ZU.Get<Invoice>("460000000070002", Org, AuthToken: books, IsRefreshToken: false, ClientId: 101).ErrorMessage);
                // Each refused call gets a new token from the site and is made again.
                Assert.Equal("INV-000002", ZU.Get<Invoice>("460000000070002", Org, AuthToken: books, ClientId: 101).invoice_number);
                Assert.Equal(4, ZU.GetList<ContactList>(new ZPara(), Org, AuthToken: books, PageNo: 0, ClientId: 101).contacts.Count);
                Assert.Equal(4, ZU.GetDataTable<ContactList>(new ZPara(), Org, false, "", books, ClientId: 101).Rows.Count);
                Assert.Equal("tags updated successfully", ZU.ManageTag<LeadList>(new CRMTag { module = "Leads", action = "add_tags", ids = new List<string> { Lead1 }, tag_names = new List<string> { "Hot" } }, null, crm, ClientId: 101));
                string file = TempFile("note.txt", "hello");
                // The refresh path covers the WorkDrive upload as well; the uploaded file keeps
                // the name note.txt.
                Assert.Equal("note.txt", ZU.UploadFileToWorkDrive<WorkDriveUploadFile>(WDRoot, "note.txt", file, true, "", wd, 101).data[0].attributes.name);
                // WorkDrive is not connected for client 102: its upload is refused after one refresh, not retried without end.
                Assert.Equal("Invalid OAuth token.", ZU.UploadFileToWorkDrive<WorkDriveUploadFile>(WDRoot, "note.txt", file, true, "", "", 102).ErrorMessage);
                // For client 102 the CRM refusal also reaches the caller after one refresh, in the
                // CRM's lower-case wording.
                Assert.Equal("invalid oauth token", ZU.AttachDocumentToCRM<LeadList>(Lead1, file, null, "", 102).ErrorMessage);
            }
        }

        [Fact]
        public void CrmListsAreReadWhileInfoSaysMoreRecordsAndRecordsAreTaggedAndGetFiles()
        {
            using (new Hosts(tally: false))
            {
                string token = ZU.GetAuthToken(eZohoApp.ZohoCRM, 101);
                // CRM gives at most 200 records a page: 3 leads held, 198 more in two inserts.
                for (int n = 0; n < 2; n++)
                    Assert.Null(new LeadList { data = Enumerable.Range(0, 99).Select(i => new Lead { Last_Name = "Paging " + n + "-" + i, Company = "Paging Co" }).ToList() }
                        .Create<LeadList>(null, token, eZohoApp.ZohoCRM, ClientId: 101).ErrorMessage);
                // PageNo 0 reads every page, so all 201 distinct ids come back.
                Assert.Equal(201, new ZPara().GetList<LeadList>(null, AuthToken: token, PageNo: 0, ZohoApp: eZohoApp.ZohoCRM, ClientId: 101).data.Select(l => l.id).Distinct().Count());
                // PageNo 1 reads only the first page, which is full at 200.
                Assert.Equal(200, new ZPara().GetList<LeadList>(null, AuthToken: token, PageNo: 1, ZohoApp: eZohoApp.ZohoCRM, ClientId: 101).data.Count);
                // The criteria string is sent to CRM, which returns only the two leads from that
                // source, in that order.
                Assert.Equal(new[] { "Shah", "Nair" }, new ZPara { criteria = "(Lead_Source:equals:Web Site)" }.GetList<LeadList>(null, AuthToken: token, PageNo: 0, ZohoApp: eZohoApp.ZohoCRM, ClientId: 101).data.Select(l => l.Last_Name));

                Assert.Equal("tags updated successfully", ZU.ManageTag<LeadList>(new CRMTag { module = "Leads", action = "add_tags", ids = new List<string> { Lead1 }, tag_names = new List<string> { "Hot", "Expo" } }, null, token, ClientId: 101));
                // Removing Expo after adding Hot and Expo leaves only Hot, which the read-back
                // checks.
                Assert.Equal("tags updated successfully", ZU.ManageTag<LeadList>(new CRMTag { module = "Leads", action = "remove_tags", ids = new List<string> { Lead1 }, tag_names = new List<string> { "Expo" } }, null, token, ClientId: 101));
                // A null ErrorMessage on the returned LeadList means the attachment was accepted.
                Assert.Null(ZU.AttachDocumentToCRM<LeadList>(Lead1, TempFile("quote.pdf", "%PDF-1.4"), null, token, 101).ErrorMessage);
                Lead lead = ZU.Get<LeadList>(Lead1, null, AuthToken: token, ZohoApp: eZohoApp.ZohoCRM, ClientId: 101).data.Single();
                Assert.Equal(new[] { "Hot" }, lead.Tag.Select(t => t.name));
                // Only the end of the attachment's file name is fixed, so the name may carry
                // something before quote.pdf.
                Assert.EndsWith("quote.pdf", lead.Attachments.Single().File_Name);
            }
        }

        [Fact]
        public void LinksToZohoFollowTheIndiaDataCentreRule()
        {
            // An organisation id longer than 9 digits is on zoho.in, a shorter one on zoho.com.
            Assert.Equal("https://books.zoho.in/switch?organization_id=60001234567&redirect_url=/app#/invoices/4600", ZU.GetZOHOLinkURL(eModule.invoices, "4600", Org, ""));
            Assert.Equal("https://inventory.zoho.com/switch?organization_id=648321377&redirect_url=/app#/inventory/items/46", ZU.GetZOHOLinkURL(eModule.items, "46", "648321377", "", eZohoApp.ZohoInventory));
            // A CRM link uses the crm host and a tab path. It follows the same rule, so this
            // organisation's link goes to crm.zoho.in.
            Assert.Equal("https://crm.zoho.in/crm/tab/contacts/57", ZU.GetZOHOLinkURL(eModule.contacts, "57", Org, "", eZohoApp.ZohoCRM));
            // GetZOHOLink wraps the URL in an anchor with the given class and a new-tab target.
            // The & in the URL is written as &amp; inside the attribute.
            Assert.StartsWith("<a href='https://books.zoho.com/switch?organization_id=648321377&amp;redirect_url=/app#/bills/9' class='nounderline btn' target='_blank'>View ", ZU.GetZOHOLink(eModule.bills, "9", "", "648321377", eZohoApp.ZohoBooks, "btn"));
            // With an empty document id no link is made and the result is "".
            Assert.Equal("", ZU.GetZOHOLink(eModule.bills, "", "", Org));
            // The quotes module maps to the estimates API path. The PDF URL takes accept=pdf and
            // the organisation id in its query.
            Assert.Equal("https://books.zoho.in/api/v3/estimates/7?accept=pdf&type=invoice&organization_id=60001234567", ZU.GetZBPDFFileURL(eModule.quotes, "7", Org, new ZPara()));
            // For vendors the statement URL adds from_date and to_date from the ZPara dates and a
            // filter for outstanding items.
            Assert.Equal("https://books.zoho.com/api/v3/vendors/20003/statements?accept=pdf&type=invoice&organization_id=648321377&from_date=20240401&to_date=20240430&filter_by=Status.Outstanding",
                ZU.GetZBPDFFileURL(eModule.vendors, "20003", "648321377", new ZPara { start_date = "20240401", end_date = "20240430" }));
            // The logo URL follows the same data-centre rule by the organisation id's length.
            Assert.Equal("https://books.zoho.in/ZFInvoiceLogo.zbfs?logo_id=99", ZU.GetLogoUrl(Org, "99"));
            Assert.Equal("https://books.zoho.com/ZFInvoiceLogo.zbfs?logo_id=99", ZU.GetLogoUrl("648321377", "99"));
            // The fixed custom views of some clients and organisations.
            Assert.Equal("1598569000003363059", ZU.GetCustomerCustomView(206, eCustomerCustomView.ReceivableCustomer));
            Assert.Equal("1307012000001669031", ZU.GetItemCustomView("665961181", eItemCustomView.GroupNumberAssigned));
            Assert.Equal("123456789132456", ZU.GetItemCustomView(Org, eItemCustomView.NoSKUGenerated));
            Assert.Equal("1598569000003936204", ZU.GetSalesOrderCustomView(101, eSalesOrderCustomView.OpenOrPartiallyInvoiced));
        }

        [Fact]
        public void ItemDocumentsAndImagesAreDownloadedIntoTheSitesTempFolder()
        {
            using (new DatabaseTests())
            using (var hosts = new Hosts(tally: false))
            {
                // With an OAuth token (in the header) and with a legacy token (40 characters or less, in the query).
                foreach (string token in new[] { ZU.GetAuthToken(eZohoApp.ZohoBooks, 101), hosts.Zoho.Tokens.IssueLegacyToken().token })
                {
                    // The organisation and token go in the query string because the code runs in
                    // the application's domain and cannot capture them.
                    var files = (List<string>)Web.Run(() =>
                    {
                        var q = PointAtHosts();
                        return ZU.GetItemFiles(ZU.Get<LineItem>("460000000060001", q["org"], AuthToken: q["token"], ClientId: 101), q["org"], q["token"], 101);
                    }, query: HostsQuery("&org=" + Org + "&token=" + token)).Value;
                    // Single shows one document was downloaded, and its text starts with the PDF
                    // header the host serves.
                    Assert.StartsWith("%PDF-1.4", File.ReadAllText(files.Single()));
                }
                // A document the server does not have: the answer is a failure, also after the token is refreshed.
                Assert.False(ZU.GetFileResponseData(ZU.BooksWebURL + "DocTemplates_ItemImage_460000000069999.zbfs?organization_id=" + Org, ZU.GetAuthToken(eZohoApp.ZohoBooks, 101), 101, true).IsSuccessStatusCode);
                // The image is fetched once with the client's stored token, then found in the temp folder.
                ZU.SetAuthToken("", "", ZU.GetAuthToken(eZohoApp.ZohoBooks, 101), 101);
                string url = (string)Web.Run(() => ZU.GetItemImageFileURL("460000000090002", PointAtHosts()["org"], 101), query: HostsQuery("&org=" + Org)).Value;
                Assert.True(url.EndsWith("/tempDownload/DocTemplates_ItemImage_460000000090002_royal-emulsion.jpg"), url);
                // The image is written to the site's tempDownload folder under Web.AppDir with the
                // name the returned URL ends in.
                Assert.Equal("JPEG royal-emulsion\n", File.ReadAllText(Path.Combine(Web.AppDir, "tempDownload", "DocTemplates_ItemImage_460000000090002_royal-emulsion.jpg")));
                // The second call passes "1" as the organisation yet returns the same URL, so the
                // answer comes from the file already in the folder.
                Assert.Equal(url, Web.Run(() => ZU.GetItemImageFileURL("460000000090002", "1", 101), query: HostsQuery()).Value);
            }
        }

        [Fact]
        public void EnvelopesTakeTheContactsAddressAndTheDocumentsAddressIds()
        {
            using (new Hosts(tally: false))
            {
                // The ids of an invoice's addresses among its customer's, and a payment made's vendor addresses.
                DataTable dt = new DataTable();
                string contact = "", bill = "", ship = "", caption = "";
                var addresses = new List<Address>();
                // With false the call fills only the ids and caption; the ref strings and list
                // receive them.
                ZU.GetModuleWiseAddressForEnvelop(false, eModule.invoices, "460000000070002", Org, 101, ref dt, ref contact, ref bill, ref ship, ref caption, ref addresses);
                Assert.Equal("460000000020002 460000000021003 460000000021003", contact + " " + bill + " " + ship);   // it ships to the billing address: the first match
                Assert.Equal("<b>Customer:</b> Karnataka Retail Stores, <b>Invoice#:</b> INV-000002", caption);
                // For a payment made, the contact is the vendor and the billing and shipping ids
                // are two different addresses of that vendor.
                ZU.GetModuleWiseAddressForEnvelop(false, eModule.paymentsmade, "460000000074001", Org, 101, ref dt, ref contact, ref bill, ref ship, ref caption, ref addresses);
                Assert.Equal("460000000020003 460000000021005 460000000021006", contact + " " + bill + " " + ship);
                // With true the data table is filled too, with the invoice flattened under the
                // Inv_ prefix.
                ZU.GetModuleWiseAddressForEnvelop(true, eModule.invoices, "460000000070002", Org, 101, ref dt, ref contact, ref bill, ref ship, ref caption, ref addresses);
                Assert.Equal("INV-000002", dt.Rows[0]["Inv_invoice_number"]);
                // SetCorrectAddress drops empty parts and the space before a comma: "12 Park Road
                // , , Pune" becomes "12 Park Road, Pune".
                Assert.Equal("12 Park Road, Pune", "12 Park Road , , Pune".SetCorrectAddress());

                // In a request of the site: client 353 gets its envelope through the session, any other client the page that loads it.
                int site = new Uri(BU.AddOnURL).Port;
                // For client 353 PrintEnvelope puts an Envelope into the session, so the code
                // reads it back from there.
                WebResult page = Web.Run(() =>
                {
                    ZU.PrintEnvelope("460000000020001", PointAtHosts()["org"], "test");
                    var e = (Envelope)HttpContext.Current.Session["objEnvelope"];
                    return e.ContcatFullAddress + "|" + e.ContcatPerson + "|" + e.ContactMobile + "|" + e.OrgName + "|" + e.OrgAddress;
                }, query: HostsQuery("&org=" + Org), clientId: 353, port: site);
                // Address lines are joined with "</br>" for display, and the contact person,
                // mobile, organisation name and organisation address follow.
                Assert.Equal("22 Linking Road, Bandra West,</br>Mumbai-400050, Maharashtra, India|Ravi Sharma|9820011111|Demo Traders Pvt Ltd|Unit 4, Andheri Industrial Estate, Andheri East,</br>Mumbai-400069, Maharashtra, India", page.Value);
                Assert.Contains("OpenNewWindow('ZBPrintEnvelopeElveTia.aspx');", page.Body);
                // For client 101 nothing goes into the session. Instead the page script opens the
                // envelope page with ContactId and OrganizationId in its query.
                Assert.Contains("OpenNewWindow('ZBPrintEnvelope.aspx?ContactId=460000000020001&OrganizationId=60001234567');",
                    Web.Run(() => { ZU.PrintEnvelope("460000000020001", PointAtHosts()["org"], "test"); return null; }, query: HostsQuery("&org=" + Org), clientId: 101).Body);
            }
        }

        [Fact]
        public void ZohoRecordsAreFlattenedIntoTablesAndTemplates()
        {
            var inv = new Invoice
            {
                invoice_number = "INV-9", date = "2024-04-05", customer_name = "Sharma Enterprises", total = 472,
                custom_fields = ZU.SetCustomFieldValue(ZU.SetCustomFieldValue(null, "Lot # No", "L-1"), "cf_vehicle", "MH-12"),
                line_items = new List<LineItem>
                {
                    new LineItem { name = "Royal Emulsion 1L", quantity = 2, rate = 100, item_total = 200, tax_percentage = 18, discount = "10%", item_custom_fields = new List<CustomField> { new CustomField { label = "Shade", value = "Ivory" } } },
                    new LineItem { name = "Paint Brush 2in", quantity = 1, rate = 200, item_total = 200, tax_percentage = 0, discount = "0" }
                }
            };
            // A label such as cf_vehicle becomes the field's placeholder.
            Assert.Equal("cf_vehicle", inv.custom_fields[1].placeholder);
            // The return value is ignored, so the change is made to the field already in the list,
            // as the next read shows.
            ZU.SetCustomFieldValue(inv.custom_fields, "cf_vehicle", "MH-14");
            Assert.Equal("MH-14", ZU.GetCustomFieldValue(inv.custom_fields, "cf_vehicle"));

            DataTable dt = new DataTable();
            string tags = "";
            ZU.ObjToDatatable(inv, "Inv_", ref dt, ref tags);
            // The invoice date 2024-04-05 is written as 05-04-2024.
            Assert.Equal("05-04-2024", dt.Rows[0]["Inv_date"]);
            // A custom field's column is Inv_CF_ plus its label with "#" dropped and spaces made
            // "_": "Lot # No" becomes "Lot__No".
            Assert.Equal("L-1", dt.Rows[0]["Inv_CF_Lot__No"]);
            // TotalQuantity sums the line quantities: 2 + 1 = 3.
            Assert.Equal("3", dt.Rows[0]["Inv_TotalQuantity"].ToString());
            Assert.Contains("Inv_invoice_number\n", tags);

            // One row per line item, the header beside it; discount and tax columns computed.
            var columns = new List<string>();
            // Each line item becomes a row carrying the invoice's fields, and the column names are
            // returned through columns.
            DataTable lines = ZU.GetobjMargeLineItemToDataTable(new List<Invoice> { inv }, ref columns);
            Assert.Equal(2, lines.Rows.Count);
            Assert.Equal("INV-9", lines.Rows[1]["invoice_number"]);
            // ItemAmount for the first line is 200 less 10% = 180, plus 18% tax = 212.4.
            Assert.Equal(212.4m, lines.Rows[0][CS.ItemAmount]);
            Assert.Equal("Ivory", lines.Rows[0]["Shade"]);
            // The Shade column exists because the first line has that custom field, so the second
            // line, without it, holds DBNull.
            Assert.Equal(DBNull.Value, lines.Rows[1]["Shade"]);

            // JSON flattened: nested objects by prefix, a list into the template rows between its tags.
            DataTable dj = new DataTable();
            // A nested object's fields are named by their path under the prefix: address.city
            // becomes C_address_city.
            ZU.DynamicToDatatable("{\"name\":\"Sharma\",\"address\":{\"city\":\"Pune\"},\"date_format\":\"dd-MM-yyyy\"}", "C_", ref dj, ref tags);
            Assert.Equal("Pune", dj.Rows[0]["C_address_city"]);
            Assert.Equal("dd-MM-yyyy", dj.Rows[0]["C_date_format"]);
            string html = "<table>##P_items##<tr><td>##P_items_SrNo##</td><td>##P_items_name##</td></tr>##P_items##</table>";
            DataTable dp = new DataTable();
            // The HTML between the two ##P_items## markers is repeated once per item, with SrNo
            // counting from 1, and the markers themselves are removed.
            ZU.objDynamicToDatatable("{\"number\":\"SO-4\",\"date_format\":\"dd-MM-yyyy\",\"items\":[{\"name\":\"A\"},{\"name\":\"B\"}]}", "P_", ref html, ref dp, ref tags);
            Assert.Equal("<table><tr><td>1</td><td>A</td></tr><tr><td>2</td><td>B</td></tr></table>", html);
            // Plain fields of the same JSON still go into the single data row.
            Assert.Equal("SO-4", dp.Rows[0]["P_number"]);
            Assert.Equal("dd-MM-yyyy", dp.Rows[0]["P_date_format"]);

            // ##tags## filled from a row, left-over tags removed, a table as HTML.
            Assert.Equal(new[] { "Inv_invoice_number", "Inv_total" }, BU.GetTag("No ##Inv_invoice_number## for ##Inv_total##"));
            // Each tag is filled from the column of the same name in the row; the total 472 is
            // written as "472".
            Assert.Equal("No INV-9 for 472", BU.ReplaceHasTag(dt.Rows[0], "No ##Inv_invoice_number## for ##Inv_total##"));
            // A tag with no value is removed, leaving the text around it as it was.
            Assert.Equal("Dear , thanks", BU.RemoveHasTag("Dear ##Name##, thanks"));
            // zToHTML writes each cell with padding, and the numeric amount is right-aligned.
            Assert.Contains("<td style = 'padding:5px;text-align:right;'>472</td>", new DataTable { Columns = { "Amount" }, Rows = { { 472 } } }.zToHTML());
            var dict = new Dictionary<string, string>();
            // Each property or field becomes a key. A list left unset, like ids, is stored with a
            // null value.
            ZU.ObjToDictionary(new CRMTag { module = "Leads", action = "add_tags" }, ref dict);
            Assert.Equal("Leads", dict["module"]);
            Assert.Null(dict["ids"]);
        }

        [Fact]
        public void ZohoBooksDocumentsAreReadForTheirModule()
        {
            using (new Hosts(tally: false))
            {
                string token = ZU.GetAuthToken(eZohoApp.ZohoBooks, 101);
                // GetZBModuleDetail returns an object whose type follows the module, so the caller
                // casts it to Invoice, Contact or Bill.
                Assert.Equal("INV-000002", ((Invoice)ZU.GetZBModuleDetail("460000000070002", eModule.invoices, Org, "", token, 101)).invoice_number);
                Assert.Equal("Patel Suppliers", ((Contact)ZU.GetZBModuleDetail("460000000020003", eModule.vendors, Org, "", token, 101)).contact_name);
                // A missing bill still comes back as a Bill, carrying Zoho's message in
                // ErrorMessage.
                Assert.Equal("Bill does not exist.", ((Bill)ZU.GetZBModuleDetail("1", eModule.bills, Org, "", token, 101)).ErrorMessage);
            }
        }

        [Fact]
        public void AnalyticsReportsAreReadAndRowsWritten()
        {
            using (new DatabaseTests())
            using (new Hosts(tally: false))
            using (var smtp = new Smtp())
            {
                // v1: the rows of a report that meet the criteria.
                DataTable west = ZU.SelectZAV1(101, "owner@demotraders.example", "Sales Analysis", "Invoice Summary", "(\"Region\"='West')", ZAOrg);
                Assert.Equal(new[] { "INV-000101", "INV-000103" }, west.Rows.Cast<DataRow>().Select(r => (string)r["Invoice Number"]));
                // With "1" as the organisation, which is not the workspace's, the table comes back
                // with no columns at all.
                Assert.Empty(ZU.SelectZAV1(101, "owner@demotraders.example", "Sales Analysis", "Invoice Summary", "", "1").Columns);   // not the workspace's organisation

                // v2: a row added, rows updated by criteria, then read back.
                Assert.Equal("success", ZU.UpsertZAV2(101, WS, LogView, new Dictionary<string, string> { { "Run Id", "R-2" }, { "Status", "Running" } }, ZAOrg).status);
                Assert.Equal(1, (int)((JObject)ZU.UpsertZAV2(101, WS, LogView, new Dictionary<string, string> { { "Status", "Done" }, { "Records", "7" } }, ZAOrg, "\"Run Id\"='R-2'").data)["updatedRows"]);
                DataTable log = ZU.SelectZAV2(101, WS, LogView, "\"Status\"='Done'", ZAOrg);
                // The log view already held R-1, so both R-1 and R-2 match Done, with R-2's
                // Records now 7.
                Assert.Equal(new[] { "R-1:42", "R-2:7" }, log.Rows.Cast<DataRow>().Select(r => r["Run Id"] + ":" + r["Records"]));
                // With eZAModuleName.datasources the JSON lists the workspace's views, the invoice
                // summary among them.
                Assert.Contains("Invoice Summary", ZU.SelectZAV2JSon(101, WS, "", "", ZAOrg, eZAModuleName.datasources));

                // A bulk export job is polled until it is done.
                DataTable big = ZU.SelectZAV2(101, WS, InvoiceView, "\"Amount\" > 5000", ZAOrg, eZAModuleName.bulkdata);
                Assert.Equal(new[] { "INV-000101", "INV-000102", "INV-000103" }, big.Rows.Cast<DataRow>().Select(r => (string)r["Invoice Number"]));
                // A failed fetch is tried once more, then Zoho's failure is given back; each failed try mails support from the
                // fallback owner's (334) personal mailbox, as the code names no client's.
                DX.Insert(new MailBox { eMailBoxFor = (int)eMailBoxFor.Personal, ParentId = "334", Email = "desk@talrevia.example", Password = "secret", Host = "127.0.0.1", Port = smtp.Port, IsUseSSL = false });
                // View 999 does not exist, so Zoho's failure text is returned after the second
                // try.
                Assert.Contains("View not found", ZU.SelectZAV2JSon(101, WS, "999", "", ZAOrg));
                // Two mails, one for each failed try, all sent through the 334 mailbox.
                Assert.Equal(2, smtp.Mails.Length);
                Assert.All(smtp.Mails, m =>
                {
                    Assert.Contains("To: support@mailhost.example", m);
                    Assert.Contains("Subject: ZA Fetch Data (SelectZAV2JSon) | ClientId:101", m);
                    Assert.Contains("lstGetAnalyticJob:{\"status\":\"failure\",\"summary\":\"View not found\"}", m);
                    Assert.Contains("WorkspaceId: " + WS + "\n\nReportViewId: 999\n\nRetryCount: 0", m);
                });

                // ToDataTable takes the column names from column_order and fills each row by
                // position, so the second row's x is "B".
                Assert.Equal("B", "{\"response\":{\"result\":{\"column_order\":[\"x\"],\"rows\":[[\"A\"],[\"B\"]]}}}".ToDataTable().Rows[1]["x"]);
            }
        }

        [Fact]
        public void WorkDriveFoldersAreFoundOrMadeRenamedAndFilledPageByPage()
        {
            using (new Hosts(tally: false))
            {
                string err = "";
                // The root already holds a Catalogues folder, so its existing id is returned.
                Assert.Equal("wd3k1b0a1f0e2", ZU.GetOrCreateWorkDriveFolder("Catalogues", WDRoot, "", "", 101, ref err).id);
                // Colons and question marks are dropped and the slash becomes a comma: "Orders:
                // 2024/25?" gives "Orders 2024,25".
                string name = ZU.ReplaceCharacterForWorkDriveFolder("Orders: 2024/25?");
                Assert.Equal("Orders 2024,25", name);
                // The first call makes the folder under the root, and its parent_id shows where it
                // went.
                WorkDriveFiles orders = ZU.GetOrCreateWorkDriveFolder(name, WDRoot, "", "", 101, ref err);
                Assert.Equal(WDRoot, orders.attributes.parent_id);
                Assert.Equal(orders.id, ZU.GetOrCreateWorkDriveFolder(name, WDRoot, "", "", 101, ref err).id);   // found, not made again
                Assert.Equal("", err);
                // With false as the last argument a missing folder is not made, and err says it
                // was not found.
                ZU.GetOrCreateWorkDriveFolder("Archive", WDRoot, "", "", 101, ref err, false);
                Assert.Equal("Archive Folder Not Found.", err);
                Assert.Equal("Orders 2024-25", ZU.RenameWorkDriveFolder(orders.id, "Orders 2024-25", "", 101, ref err).attributes.name);
                // The same change sent as a patch through Create.
                var patch = new WorkDriveCreateFolder { data = new WorkDriveFiles { type = "files", attributes = new Attributes { name = "Orders FY25" } } };
                // ModuleName "files/{ModuleId}" has ModuleId filled in, and the final true sends
                // the body as a patch to that file.
                Assert.Equal("Orders FY25", patch.Create<WorkDriveFiles>("", "", eZohoApp.ZohoWorkDrive, true, 101, new ZPara { ModuleName = "files/{ModuleId}", ModuleId = orders.id }, true).attributes.name);

                // A file uploaded; the same name again is refused unless it may replace the file.
                string file = TempFile("list.pdf", "%PDF-1.4");
                // false means an existing file of that name may not be replaced, so the second
                // upload with false is refused.
                WorkDriveUploadFile up = ZU.UploadFileToWorkDrive<WorkDriveUploadFile>(orders.id, "Price List, May.pdf", file, false, "", "", 101);
                Assert.Equal("Price List, May.pdf", up.data[0].attributes.name);
                Assert.Equal("A file with the name Price List, May.pdf already exists.", ZU.UploadFileToWorkDrive<WorkDriveUploadFile>(orders.id, "Price List, May.pdf", file, false, "", "", 101).ErrorMessage);
                // With true the upload replaces the file and keeps its id.
                Assert.Equal(up.data[0].id, ZU.UploadFileToWorkDrive<WorkDriveUploadFile>(orders.id, "Price List, May.pdf", file, true, "", "", 101).data[0].id);

                // WorkDrive lists 50 a page: 51 folders and the file are read by offset, and a folder on the second page is found.
                for (int i = 0; i < 51; i++) ZU.CreateWorkDriveFolder("Batch " + i, orders.id, "", 101, ref err);
                // PageNo 0 reads page after page by offset, so every one of the 52 entries comes
                // back.
                var all = new ZPara { URLParentId = orders.id, URLParentName = "files" }.GetList<WorkDriveFileList>("", PageNo: 0, ZohoApp: eZohoApp.ZohoWorkDrive, ClientId: 101);
                Assert.Equal(52, all.data.Select(f => f.id).Distinct().Count());
                // A page asked for by its number is read once, though it is full.
                var first = System.Threading.Tasks.Task.Run(() => new ZPara { URLParentId = orders.id, URLParentName = "files" }.GetList<WorkDriveFileList>("", PageNo: 1, ZohoApp: eZohoApp.ZohoWorkDrive, ClientId: 101));
                Assert.True(first.Wait(TimeSpan.FromSeconds(30)), "page 1 read once");
                Assert.Equal(50, first.Result.data.Count);
                // Batch 50 is on the second page, and with false it is found there, not created.
                Assert.Equal(all.data.Single(f => f.attributes.name == "Batch 50").id, ZU.GetOrCreateWorkDriveFolder("Batch 50", orders.id, "", "", 101, ref err, false).id);
            }
        }
    }

    /// <summary>A caller's model of Zoho CRM leads (the library has none): ModuleName is the CRM module, its list is under "data".</summary>
    public class LeadList
    {
        /// <summary>
        /// The CRM module name, used when the library builds the record's URL.
        /// </summary>
        public string ModuleName = "Leads";
        public string ObjectName = "data";
        public string ErrorMessage { get; set; }
        public List<Lead> data { get; set; }
        /// <summary>
        /// Holds the response's info object, whose more-records flag the CRM list read follows from
        /// page to page.
        /// </summary>
        public Info info { get; set; }
    }

    public class Lead
    {
        public string id { get; set; }
        public string Last_Name { get; set; }
        public string Company { get; set; }
        /// <summary>
        /// Named Tag and Attachments to match the record's JSON, as the tag and attachment checks
        /// read them.
        /// </summary>
        public List<CRMTagName> Tag { get; set; }
        public List<CRMAttachment> Attachments { get; set; }
    }

    public class CRMTagName { public string name { get; set; } }

    public class CRMAttachment { public string File_Name { get; set; } }
}
