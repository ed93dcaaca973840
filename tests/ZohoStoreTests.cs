using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Xunit;
using ZALDENO;
using ZALDENO.ZOHO;

namespace Tests
{
    /// <summary>
    /// The Zoho jobs that keep what they learn: master-data look-ups and caches, tokens and organisations stored in the
    /// database (a fresh one from Schema.sql served by stubs/SqlServer, as DatabaseTests makes it), against the ZohoBooks
    /// and ProductWeb stand-ins.
    /// </summary>
    public class ZohoStoreTests
    {
        const string Org = "60001234567";

        /// <summary>A client row under the product's client id (Client.ClientId is an identity column).</summary>
        static void AddClient(int clientId, int? maxOrganization)
        {
            DatabaseTests.Sql("SET IDENTITY_INSERT Client ON; INSERT INTO Client (ClientId, ClientName, MaxOrganization, eStatus) VALUES (@p0, @p1, @p2, 1); SET IDENTITY_INSERT Client OFF",
                clientId, "Client " + clientId, (object)maxOrganization ?? DBNull.Value);
        }

        [Fact]
        public void MasterDataIsLookedUpByNameOrIdAndKeptPerOrganisation()
        {
            using (var hosts = new Hosts(tally: false))
            {
                string token = ZU.GetAuthToken(eZohoApp.ZohoBooks, 101);
                Assert.Equal("460000000040005", ZU.GetChartOfAccount("cost of goods sold", Org, token, 101).account_id);
                Assert.Equal("Sales", ZU.GetChartOfAccount("460000000040001", Org, token, 101, false).account_name);
                Assert.Null(ZU.GetChartOfAccount("No Such Account", Org, token, 101).account_id);
                Assert.Equal(30, ZU.GetChartOfAccountLocalList(Org, ClientId: 101).Count);
                Assert.Equal("460000000050002", ZU.GetCategory("interior paints", Org, token, eZohoApp.ZohoBooks, ClientId: 101).category_id);
                Assert.Equal("Bhiwandi Depot", ZU.GetWarehouse("460000000095002", Org, ZU.GetAuthToken(eZohoApp.ZohoInventory, 101)).warehouse_name);
                // Outside a request the warehouses are read with the token given (what was kept of them set aside first).
                ZU.lstWarehouseLocal.RemoveAll(w => w.OrganizationId == Org);
                Assert.Equal("Andheri Godown, Bhiwandi Depot", string.Join(", ", ZU.GetWarehouseList(Org, ZU.GetAuthToken(eZohoApp.ZohoInventory, 101)).Select(w => w.warehouse_name)));
                // Taxes: a tax group is a tax too; TCS and TDS taxes are kept apart.
                Assert.Equal("460000000030020", ZU.GetTaxIdFromName("gst18", Org, token, 101).tax_id);
                Assert.Null(ZU.GetTaxIdFromName("Professional Fees (194J)", Org, token, 101).tax_id);
                Assert.Equal("460000000030010", ZU.GetOtherTax("Professional Fees (194J)", Org, token, 101).tax_id);
                Assert.Equal("460000000030011", ZU.GetOtherTax("460000000030011", Org, token, 101).tax_id);
                // An item's tax for a registered customer: GST within the state, IGST across states.
                Assert.Equal("460000000030020", ZU.GetItemTaxId("460000000020001", "460000000060001", Org, 101));
                Assert.Equal("460000000030006", ZU.GetItemTaxId("460000000020002", "460000000060003", Org, 101));
                Assert.Equal("", ZU.GetItemTaxId("460000000020003", "460000000060001", Org, 101));   // no tax preference

                // In a request of the site the warehouses are read with the signed-in client's token.
                Assert.Equal("Andheri Godown, Bhiwandi Depot", Web.Run(() => string.Join(", ", ZU.GetWarehouseList("60001234567", "").Select(w => w.warehouse_name)), clientId: 101, port: new Uri(BU.AddOnURL).Port).Value);

                // What was read is answered from memory afterwards, Zoho or not.
                hosts.Zoho.Stop();
                Assert.Equal("460000000040005", ZU.GetChartOfAccount("Cost of Goods Sold", Org, token, 101).account_id);
                Assert.Equal("460000000030021", ZU.GetTaxIdFromName("460000000030021", Org, token, 101).tax_id);
                Assert.Equal("Andheri Godown", ZU.GetWarehouse("andheri godown", Org).warehouse_name);
            }
        }

        [Fact]
        public void ItemsAndContactsAreFoundInTheDatabaseFirstThenInZoho()
        {
            using (new DatabaseTests())
            using (new Hosts(tally: false))
            {
                string token = ZU.GetAuthToken(eZohoApp.ZohoBooks, 101);
                // Zoho's name search is a "contains": only the exact name counts, in any case.
                Assert.Equal("", ZU.GetItemIdFromName("Paint", "", Org, token, ClientId: 101));
                Assert.Equal("460000000060001", ZU.GetItemIdFromName("royal emulsion 1l", "", Org, token, ClientId: 101));
                Assert.Equal("460000000060001", DatabaseTests.Wait(() => DX.SelectList(new ZohoItem { OrganizationId = Org, SKU = "RE-1L" }), l => l.Count > 0).Single().ZohoItemId);
                // A stored item answers without Zoho, found by SKU when its name changed.
                ZU.UpsertItem(new LineItem { item_id = "460000000069999", name = "Old Primer", sku = "OP-1" }, Org);
                DatabaseTests.Wait(() => DX.SelectList(new ZohoItem { ZohoItemId = "460000000069999" }), l => l.Count > 0);
                Assert.Equal("460000000069999", ZU.GetItemIdFromName("Wall Primer 1L", "OP-1", Org, token, ClientId: 101));
                ZU.UpsertItem(new ZohoItem { ZohoItemId = "460000000069999", ItemName = "Wall Primer 1L", SKU = "OP-1", OrganizationId = Org, eStatus = 1 });
                Assert.Equal("Wall Primer 1L", DatabaseTests.Wait(() => DX.SelectList(new ZohoItem { ZohoItemId = "460000000069999" }).Single().ItemName, n => n == "Wall Primer 1L"));
                Assert.Equal("", ZU.GetItemIdFromName("", "", Org, token));

                Assert.Equal("460000000020003", ZU.GetContactIdFromName("Patel Suppliers", Org, token));
                Assert.Equal("460000000020003", DX.SelectList(new ZohoContact { ContactName = "Patel Suppliers", OrganizationId = Org }).Single().ZohoContactId);
            }
        }

        [Fact]
        public void TokensAreKeptPerClientAndAppAndAGrantCodeOrTheLoginPasswordGivesThem()
        {
            using (new DatabaseTests())
            using (var hosts = new Hosts(tally: false))
            {
                ZU.AccountsURL = ZohoAPI.BaseURL + "accounts.zoho.com";
                ZU.SetAuthToken("1000.7c1e0a52d3b94f0e.grantcode01", "", "0123456789abcdef0123456789abcdef", 101);
                // A new grant replaces the row; a short (legacy) token held is kept as BooksAuthToken.
                ZU.SetAuthToken("1000.7c1e0a52d3b94f0e.grantcode02", "", "", 101);
                ZohoAuthToken row = DX.SelectList(new ZohoAuthToken { ClientId = 101 }).Single();
                Assert.Equal("1000.7c1e0a52d3b94f0e.grantcode02 0123456789abcdef0123456789abcdef", row.GrantToken + " " + row.BooksAuthToken);

                string access = ZU.GetAccessToken(new ZohoAuthToken(), eZohoApp.ZohoBooks, 101);
                Assert.True(hosts.Zoho.Tokens.IsValidAccessToken(access));
                row = DX.SelectList(new ZohoAuthToken { ClientId = 101 }).Single();
                Assert.Equal(access, row.AuthToken);
                Assert.NotNull(hosts.Zoho.Tokens.FindRefreshToken(row.RefreshToken));
                Assert.Equal("", ZU.GetAccessToken(new ZohoAuthToken(), eZohoApp.ZohoCRM, 101));   // no CRM grant stored

                // Exchanged for a client, the tokens are stored for it.
                string refresh = "", crm = "";
                ZU.GetZohoAccessToken(eZohoApp.ZohoCRM, ZU.TalreviaZohoClientIdForCom, ZU.TalreviaClientSecretForCom, "1000.7c1e0a52d3b94f0e.grantcode03", ref refresh, ref crm, "", 101);
                Assert.Equal(crm, DX.SelectList(new ZohoAuthToken { ClientId = 101, eZohoApp = (int)eZohoApp.ZohoCRM }).Single().AuthToken);

                // The legacy authtoken is asked for with the client's stored login password.
                LoginUtilities.CreateLogin(101, "accounts@demotraders.example", "Demo@123");
                string legacy = ZU.RegisterAuthToken(eZohoApp.ZohoBooks, 101);
                Assert.Equal(32, legacy.Length);
                Assert.True(hosts.Zoho.Tokens.IsValidAccessToken(legacy));
                LoginUtilities.CreateLogin(102, "accounts@demotraders.example", "Wrong@123");
                Assert.Equal("", ZU.RegisterAuthToken(eZohoApp.ZohoBooks, 102));
            }
        }

        [Fact]
        public void QCReportsAreFoundForTheSelectedDocumentsItemsOrTheWholeDocument()
        {
            using (new DatabaseTests())
            using (new Hosts(tally: false))
            {
                // Report 1 tests an item of INV-000002, report 2 the whole of INV-000001.
                DatabaseTests.Sql("INSERT INTO QCReport (OrganizationId) VALUES (@p0); INSERT INTO QCReport (OrganizationId) VALUES (@p0)", Org);
                DatabaseTests.Sql("INSERT INTO QCHeader (HeaderSrNo, QCReportId) VALUES (1, 1); INSERT INTO QCHeader (HeaderSrNo, QCReportId) VALUES (1, 2); INSERT INTO QCColumnHeader (QCHeaderId) VALUES (1)");
                DatabaseTests.Sql("INSERT INTO QCColumn (ColumnName, LineItemId, ModuleId, QCColumnHeaderId, QCRowId, eModule) VALUES (@p0, @p1, @p2, 1, 1, @p3)", "Viscosity", "460000000060002", "460000000070002", (int)eModule.invoices);
                DatabaseTests.Sql("INSERT INTO QCParagraph (LineItemId, ModuleId, ParagraphValue, QCHeaderId, eModule) VALUES ('0', @p0, @p1, 2, @p2)", "460000000070001", "Passed.", (int)eModule.invoices);

                // In a request of the site, as the QC pages ask: the documents are read from Zoho with the signed-in client's token.
                WebResult page = Web.Run(() =>
                {
                    string err = "";
                    QCReportPrintDetail detail = ZU.GetQCReportPrintDetails(new List<string> { "460000000070002", "460000000070001", "460000000070004" }, eModule.invoices, "60001234567", ref err);
                    BU.PrintQCReportDetail(detail);
                    string none = "";
                    ZU.GetQCReportPrintDetails(new List<string> { "460000000070004" }, eModule.invoices, "60001234567", ref none);
                    return string.Join("|", detail.lstModuleDetail.Select(d => d.QCReportId + " " + d.ModuleId + " " + d.ItemId + " " + d.ItemName + " " + d.ModuleNo + " " + d.ModuleDate + " " + d.ContactName)) + "|" + err + none;
                }, clientId: 101, port: new Uri(BU.AddOnURL).Port);
                Assert.Equal("1 460000000070002 460000000060002 Wall Primer 4L INV-000002 04-04-2024 Karnataka Retail Stores|2 460000000070001   INV-000001 02-04-2024 Sharma Enterprises"
                    + "|There is No QC Report Created for Selected Invoice.", page.Value);
                Assert.Contains("OpenNewWindow('ZBPrintQCReport_New.aspx');", page.Body);
                string empty = "";
                Assert.Null(ZU.GetQCReportPrintDetails(new List<string>(), eModule.invoices, Org, ref empty).lstModuleDetail);
                Assert.Equal("Please Select Invoice.", empty);
            }
        }

        [Fact]
        public void OrganisationsAreSyncedWithinTheClientsLimit()
        {
            using (new DatabaseTests())
            using (new Hosts(tally: false))
            {
                Func<int, List<string>> stored = c => DX.SelectList(new ZohoOrganization { ClientId = c }).Select(o => o.OrganizationId).OrderBy(o => o).ToList();
                // No limit set: the client may add none.
                AddClient(102, null);
                ZU.SyncOrganization(102);
                Assert.Empty(stored(102));
                // 0: no limit. Zoho's trial organisation and the one without a plan period are left out.
                AddClient(101, 0);
                ZU.SyncOrganization(101);
                Assert.Equal(new[] { "60001234567", "60007654321" }, stored(101));
                DataTable local = DX.Select(new Query { OrganizationId = Org, ClientId = 101 }, eSP.qry_ZohoOrganization);
                Assert.Equal("Mumbai", local.Rows[0]["CityName"]);
                Organization org = ZU.GetOrganizationFromLocalDB(Org, 101);
                Assert.Equal("Demo Traders Pvt Ltd|Unit 4, Andheri Industrial Estate|400069|Maharashtra|India", org.name + "|" + org.address.street_address1 + "|" + org.address.zip + "|" + org.address.state + "|" + org.address.country);
                Assert.Equal(new[] { 101 }, ZU.GetOrganizationClient(Org));
                Assert.Equal("60001234567", ZU.GetOrganizationId(101));
                Assert.Contains(ZU.GetAdminOrganization(), o => o.OrganizationName == "Demo Services LLP (60007654321)");
                // A limit of 1 keeps the first and drops the rest.
                DatabaseTests.Sql("UPDATE Client SET MaxOrganization = 1 WHERE ClientId = @p0", 101);
                ZU.SyncOrganization(101);
                Assert.Equal(new[] { "60001234567" }, stored(101));

                // Places are found by name or added.
                int india = BU.GetCountryId(" India ");
                Assert.Equal(india, BU.GetCountryId("India"));
                int state = BU.GetStateId(india, "Maharashtra"), city = BU.GetCityId(state, "Mumbai");
                Assert.Equal(city, BU.GetCityId(state, "Mumbai"));
                Assert.NotEqual(city, BU.GetCityId(state, "Pune"));
                Assert.Equal(BU.GetAreaId(city, "Andheri", 400069), BU.GetAreaId(city, "Andheri", 400069));
                Assert.Equal("91", ZU.GetClientCountryCode(101));
                // One organisation's fixed custom fields.
                var pharma = new Organization { organization_id = ZU.TALDERIOPharmaLimitedOrgId };
                ZU.AddStaticCF(ref pharma);
                Assert.Equal("IECode=ABCDE1234F PAN=ABCDE1234F", string.Join(" ", pharma.custom_fields.Select(c => c.label + "=" + c.value)));
            }
        }
    }
}
