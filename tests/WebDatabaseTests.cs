/*
 * Runs the library's record-reading and record-writing web jobs inside a real request through
 * Web.Run, each test on the database its own DatabaseTests instance sets up and releases. Records
 * go in with DX on the test's side before a request. The request's code then builds the page
 * controls the jobs fill and returns plain values that cross back for the assertions. Template and
 * Grid build the GridView columns and row controls a page's markup would otherwise declare, so
 * jobs that walk grid rows find their controls by ID. When a request writes on background threads,
 * DatabaseTests.Wait polls the database before anything is read back.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZALDENO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The web jobs that read or write records: inside a request (tests/Web.cs) on the fresh database DatabaseTests makes
    /// on the SQL Server stand-in for each test.
    /// </summary>
    public sealed class WebDatabaseTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for every test, so each test gets a database of
        /// its own.
        /// </summary>
        readonly DatabaseTests db = new DatabaseTests();

        /// <summary>
        /// xUnit calls this after each test, so the database is released even when an assertion has
        /// failed.
        /// </summary>
        public void Dispose() => db.Dispose();

        /// <summary>A template column holding the controls a page's markup gives it; a text control shows its row's column of the same name.</summary>
        class Template : ITemplate
        {
            /// <summary>
            /// These are factories rather than controls, because ASP.NET calls InstantiateIn once
            /// per row and each row needs its own control instances.
            /// </summary>
            readonly Func<Control>[] make;
            public Template(params Func<Control>[] make) { this.make = make; }

            public void InstantiateIn(Control container)
            {
                foreach (Func<Control> m in make)
                {
                    Control c = m();
                    // Only text controls get a binding handler; checkboxes and dropdowns are added
                    // unbound and keep their default state.
                    if (c is ITextControl)
                        c.DataBinding += (s, e) =>
                        {
                            // The control's naming container is the GridViewRow it sits in. When
                            // the grid is bound to a DataTable, that row's DataItem is a
                            // DataRowView.
                            var row = (DataRowView)((GridViewRow)c.NamingContainer).DataItem;
                            // The column name is the ID without its three-letter prefix, so
                            // txtColumnTitle reads ColumnTitle and lblColumnName reads ColumnName.
                            // txtWidth is the one exception and reads ColumnWidth.
                            string column = c.ID.Substring(3) == "Width" ? "ColumnWidth" : c.ID.Substring(3);
                            // If the table has no column of that name, the control's text is left
                            // as it was instead of throwing.
                            if (row.Row.Table.Columns.Contains(column))
                                ((ITextControl)c).Text = row[column].ToString();
                        };
                    container.Controls.Add(c);
                }
            }
        }

        /// <summary>
        /// Puts the template column first and then one BoundField per named column. The grid is
        /// added to the current page's form so its rows sit in the page's control tree. dt may be
        /// null when the library binds its own data source.
        /// </summary>
        static GridView Grid(DataTable dt, Template template, params string[] columns)
        {
            var grd = new GridView { AutoGenerateColumns = false, DataSource = dt };
            grd.Columns.Add(new TemplateField { ItemTemplate = template });
            foreach (string column in columns)
                grd.Columns.Add(new BoundField { DataField = column, HeaderText = column });
            ((Page)HttpContext.Current.Handler).Form.Controls.Add(grd);
            return grd;
        }

        [Fact]
        public void DropDownsFillFromTheTablesAndAClientWithoutFirmsIsSentToAddOne()
        {
            // A country, state, city and area chain, so the area dropdown can show the whole chain
            // in its text.
            int india = DX.Insert(new Country { CountryName = "India", eStatus = 1 });
            int punjab = DX.Insert(new State { StateName = "Punjab", CountryId = india, eStatus = 1 });
            int city = DX.Insert(new City { CityName = "Amritsar", StateId = punjab, eStatus = 1 });
            DX.Insert(new Area { AreaName = "Lawrence Road", CityId = city, Pincode = 143001, eStatus = 1 });
            int asha = DX.Insert(new Client { ClientName = "Asha", DesignationId = 2, eStatus = 1 });
            DX.Insert(new Client { ClientName = "Bala", DesignationId = 2, eStatus = 1 });
            DX.Insert(new ZohoOrganization { ClientId = asha, OrganizationId = "60001", OrganizationName = "Asha Traders" });
            // A second organization for the same client; the expected firm list holds only the
            // first one.
            DX.Insert(new ZohoOrganization { ClientId = asha, OrganizationId = "667849374", OrganizationName = "Hidden" });
            DX.Insert(new ZohoContact { OrganizationId = "60001", ZohoContactId = "c1", ContactName = "Sharma", eContactType = (int)eContactType.customer });
            DX.Insert(new ZohoContact { OrganizationId = "60001", ZohoContactId = "v1", ContactName = "Mills", eContactType = (int)eContactType.vendor });
            DX.Insert(new ZohoItem { OrganizationId = "60001", ZohoItemId = "i1", ItemName = "Pen", SKU = "P-1" });

            // Runs with the first client signed in; that client owns the organizations, so the
            // firm dropdown fills instead of redirecting.
            var v = (string[])Web.Run(() =>
            {
                // Flattens a dropdown to 'value=text|...@selectedIndex', so one string checks its
                // items, their order and the selection together.
                Func<DropDownList, string> items = d => string.Join("|", d.Items.Cast<ListItem>().Select(i => i.Value + "=" + i.Text)) + "@" + d.SelectedIndex;
                DropDownList area = new DropDownList(), client = new DropDownList(), firm = new DropDownList(), designation = new DropDownList(), currency = new DropDownList(),
                    plain = new DropDownList(), contact = new DropDownList(), item = new DropDownList();
                BU.FillAreaddl(ref area, new Query(), "-- Area --");
                BU.FillClientddl(ref client, new Query { eStatus = 1 }, "-- Client --");
                ZU.SetFirmddl(ref firm, eUsePurpuse.Select);
                BU.GetDesignationddl(ref designation, "");
                BU.FillEnumddl<eCurrency>(ref currency, "");
                var dt = new DataTable();
                dt.Columns.Add("Id", typeof(int));
                dt.Columns.Add("Name");
                dt.Rows.Add(4, "Four");
                BU.FillDropdown(ref plain, dt, "-- Any --", "Id", "Name");
                ZU.SetContactddl(ref contact, "60001", eUsePurpuse.Search, eContactType.vendor);
                ZU.SetItemddl(ref item, "60001", eUsePurpuse.Select, true);
                return new[] { items(area), items(client), items(firm), items(designation), items(currency), items(plain), items(contact), items(item) };
            }, clientId: asha).Value;
            // The area list selects index 1, its only real entry, while the other lists stay on
            // index 0. The contact list, asked for vendors, holds only the vendor contact.
            Assert.Equal(new[] { "0=-- Area --|1=Lawrence Road (Amritsar, Punjab, India)@1", "0=-- Client --|1=Asha|2=Bala@0", "60001=Asha Traders - 60001@0",
                "0=|1=Admin|2=Client|3=MasterUser@0", "0=None|1=Indian Rupee@0", "0=-- Any --|4=Four@0", "0=-- All Contact --|v1=Mills@0", "0=-- Select Item --|i1=Pen | P-1@0" }, v);

            // asha + 1 is the next client inserted, and it has no organization. The firm dropdown
            // therefore redirects: the status is 302, and Value stays null because the redirect
            // ends the request before the code returns.
            var r = Web.Run(() => { var firm = new DropDownList(); ZU.SetFirmddl(ref firm, eUsePurpuse.Select); return firm.Items.Count; }, clientId: asha + 1);
            Assert.Equal(302, r.Status);
            Assert.Equal("/ZBOrganization.aspx", r.Headers["Location"]);
            Assert.Null(r.Value);
        }

        [Fact]
        public void ACustomReportIsBuiltFromItsSettingsWhichAreSaved()
        {
            // The report job calls the add-on site. Its port, read from BU.AddOnURL, is passed to
            // each Web.Run so the request arrives on the port that URL names.
            using (var hosts = new Hosts(tally: false))
            {
                // Builds an Outstanding table of two contacts and fills the settings grid from it.
                // It then reads the settings back and renders the report HTML and two page
                // headers. The grid's bound columns are one per enumRptFormat name.
                Func<object> report = () =>
                {
                    var dt = new DataTable();
                    dt.Columns.Add("contact_name");
                    dt.Columns.Add("mobile");
                    foreach (string c in new[] { "outstanding_receivable_amount", "unused_credits_receivable_amount", "outstanding_payable_amount", "unused_credits_payable_amount" })
                        dt.Columns.Add(c, typeof(decimal));
                    dt.Columns.Add("note");
                    // The test expects 120.50 in the HTML, the sum 100.5 + 20 of the receivables.
                    // The names are out of alphabetical order, so the report's sort shows as Amar
                    // before Zed.
                    dt.Rows.Add("Zed", "9000000001", 100.5m, 0m, 0m, 0m, "late");
                    dt.Rows.Add("Amar", "9000000002", 20m, 5m, 0m, 0m, "");
                    GridView grd = Grid(null, new Template(() => new Label { ID = "lblColumnName" }, () => new TextBox { ID = "txtFontColor" }, () => new TextBox { ID = "txtBackColor" },
                        () => new TextBox { ID = "txtColumnTitle" }, () => new TextBox { ID = "txtFilter" }, () => new CheckBox { ID = "chkShowColunm" }, () => new TextBox { ID = "txtColumnSrNo" },
                        () => new CheckBox { ID = "chkIsGroup" }, () => new TextBox { ID = "txtGroupSrNo" }, () => new TextBox { ID = "txtHeaderRow" }, () => new DropDownList { ID = "ddlSummary" },
                        () => new TextBox { ID = "txtSortOrder" }, () => new DropDownList { ID = "ddlSortDirection" }, () => new DropDownList { ID = "ddlAlignment" }, () => new TextBox { ID = "txtWidth" },
                        () => new CheckBox { ID = "chkIsNewPage" }, () => new CheckBox { ID = "chkIsSummary" }, () => new CheckBox { ID = "chkIsSummaryTitle" }, () => new CheckBox { ID = "chkIsBold" },
                        () => new TextBox { ID = "txtTitleWidth" }, () => new TextBox { ID = "txtFontSize" }, () => new CheckBox { ID = "chkIsPrintOnEachGroup" }),
                        Enum.GetNames(typeof(enumRptFormat)));
                    // The handler is attached before binding, so each settings row is filled as
                    // BindHelperGrid binds it.
                    grd.RowDataBound += (s, e) => BU.grdReport_OnRowDataBound(ref grd, s, e);
                    BU.BindHelperGrid(ref grd, dt, false, ePage.Outstanding, 0);
                    // GetFilterDt reads the settings back out of the grid's controls. The test
                    // expects 7 rows, one for each of the table's 7 columns.
                    DataTable settings = BU.GetFilterDt(ref grd, true, true, ePage.Outstanding, 0);
                    string html = CustomReport.SetReport(settings, dt, ePage.Outstanding, 0, "", false, "60001234567");
                    var cs = new DataTable();
                    cs.Columns.Add("ContactName");
                    cs.Rows.Add("Amar");
                    return new[] { settings.Rows.Count.ToString(), html, BU.GetPageHeader(cs, ePage.CustomerStatement), BU.GetPageHeader(cs, ePage.Outstanding) };
                };
                int port = new Uri(BU.AddOnURL).Port;
                // A firm Zoho does not know is read from the database, with its address.
                int india = DX.Insert(new Country { CountryName = "India", eStatus = 1 });
                int punjab = DX.Insert(new State { StateName = "Punjab", CountryId = india, eStatus = 1 });
                int city = DX.Insert(new City { CityName = "Amritsar", StateId = punjab, eStatus = 1 });
                DatabaseTests.Sql("INSERT INTO Address (Address1, Address2, Pincode, CityId, StateId, CountryId) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", "12 Mall Road", "Near Gate", 143001, city, punjab, india);
                DX.Insert(new ZohoOrganization { ClientId = 101, OrganizationId = "60009", OrganizationName = "Local Firm", OrgAddressId = 1 });
                // The ## tokens are replaced by the firm's name and by its address joined as
                // lines, city-pincode, state and country.
                Assert.Equal("Local Firm|12 Mall Road, Near Gate, Amritsar-143001, Punjab, India", Web.Run(() =>
                    BU.GetReportHeader("##OrganizationName##|##OrganizationAddress##", ePage.Outstanding, 0, "60009"), clientId: 101, port: port).Value);

                var v = (string[])Web.Run(report, clientId: 101, port: port).Value;
                Assert.Equal("7", v[0]);
                string html = v[1];
                Assert.Contains("Demo Traders Pvt Ltd", html);
                Assert.Contains("Outstanding", html);
                Assert.Contains("font-family: Arial;font-size: 14px;", html);
                // The statement header is compared with its div wrappers stripped; the Outstanding
                // page gets an empty header.
                Assert.Contains("<b>Statement of Amar</b>", "<b>" + v[2].Trim().Replace("<div>", "").Replace("</div>", "") + "</b>");
                Assert.Equal("", v[3]);
                Assert.True(html.IndexOf("Amar") < html.IndexOf("Zed"));
                Assert.Contains("120.50", html);

                // The settings were saved for the client: the next request reads them instead of the defaults.
                var saved = new GridHelper { ClientId = 101, ePage = (int)ePage.Outstanding };
                // The settings are saved off the request thread, so the count is polled until all
                // 7 rows exist.
                DatabaseTests.Wait(() => DX.SelectCount(saved), n => n >= 7);
                var r = Web.Run(() =>
                {
                    // Starts from the settings saved above and adds a column the settings don't
                    // know.
                    DataTable dt = BU.SetReportSettingStructure(false, ePage.Outstanding, 0);
                    dt.Columns.Add("x");
                    dt.Rows[0]["x"] = "1";
                    // The asserts that follow show what this does: it writes the settings as JSON
                    // under tempDownload/DynamicReport, saves a ReportTemplate and registers a
                    // script that opens DynamicReport.aspx.
                    BU.OpenCustomeReport(ePage.Outstanding, dt, new System.Collections.Generic.List<string> { "ColumnName", "missing" }, "60001234567");
                    return dt.Rows.Count;
                }, clientId: 101, port: port);
                // The count stays 7, so the extra column x added no settings row.
                Assert.Equal(7, r.Value);
                Assert.Contains("OpenNewWindow('DynamicReport.aspx?ds=Outstanding", r.Body);
                Assert.Contains("&OrgId=60001234567&Page=6&PageHeader=');", r.Body);
                // Single also checks that only one file was written in that folder.
                string file = System.IO.Directory.GetFiles(System.IO.Path.Combine(Web.AppDir, "tempDownload", "DynamicReport")).Single();
                Assert.StartsWith("[{\"ColumnName\":", System.IO.File.ReadAllText(file));
                Assert.Equal(1, DX.SelectCount(new ReportTemplate { ClientId = 101, ePage = (int)ePage.Outstanding }));
                // The settings now belong to that template. The library writes them (and the font settings it first
                // read) on threads of their own; they end before the database does.
                Assert.Equal(7, DatabaseTests.Wait(() => DX.SelectCount(new GridHelper { ClientId = 101, ReportTemplateId = 1 }), n => n >= 7));
                // A fixed half second, because no count marks the end of the font-setting writes.
                System.Threading.Thread.Sleep(500);
                Assert.Equal(new[] { "14", "Arial" }, new[] { BU.GetNameValue(eNameValue.ReportFontSize, 101), BU.GetNameValue(eNameValue.ReportFont, 101) });
            }
        }

        [Fact]
        public void ChequeSettingsAndTheChequeTakenFromTheTickedRows()
        {
            var v = (string[])Web.Run(() =>
            {
                // Client 5 is signed in. The default setting is inserted for that client, so the
                // lookup by ClientId 5 finds exactly one row.
                int id = ZU.InsertDefaultChequeSetting();
                ChequeSetting saved = DX.SelectList<ChequeSetting>(new ChequeSetting { ClientId = 5 }).Single();
                string css = "";
                ZU.GetChequeCSS(saved, ref css);
                // Turning IsHorizontal on for the same setting adds the rotate rule at the end of
                // the CSS; the default CSS has none.
                saved.IsHorizontal = 1;
                string vertical = "";
                ZU.GetChequeCSS(saved, ref vertical);
                return new[] { id + " " + saved.ClientId + " " + saved.SettingName + " " + saved.DateFormat + " " + saved.BoxWidth, css, vertical };
            }, clientId: 5).Value;
            Assert.Equal("1 5 Default DDMMYYYY 202", v[0]);
            Assert.Contains(".lbldate {top: 25px;left: 625px;letter-spacing:5px}.lblname {top: 60px;left: 120px;}", v[1]);
            Assert.DoesNotContain("rotate", v[1]);
            Assert.EndsWith(".divhorizontal { transform: rotate(-90deg); margin-top: 226px; }", v[2]);

            // The payees come from the query string because this code crosses into the
            // application's domain and may capture nothing. A third entry only switches ticking
            // on: with more than two entries, the first two rows are ticked.
            Func<object> cheque = () =>
            {
                var dt = new DataTable();
                foreach (string c in new[] { "Date", "Amount", "Payee", "Ref", "Status" })
                    dt.Columns.Add(c);
                string[] payees = HttpContext.Current.Request.QueryString["payees"].Split(',');
                dt.Rows.Add("05-03-2024", "1200.50", payees[0], "INV-1", "1");
                dt.Rows.Add("06-03-2024", "99.50", payees[1], "", "1");
                dt.Rows.Add("07-03-2024", "5", "Other", "INV-9", "2");
                // Grid puts the chkSend checkbox column before the bound columns.
                GridView grd = Grid(dt, new Template(() => new CheckBox { ID = "chkSend" }), "Date", "Amount", "Payee", "Ref", "Status");
                grd.DataBind();
                for (int i = 0; i < 2; i++)
                    ((CheckBox)grd.Rows[i].FindControl("chkSend")).Checked = payees.Length > 2;
                bool valid = false;
                ChequeDetail d = ZU.GetChequeDetail(grd, "chkSend", "Date", "Amount", "Payee", "Ref", "", "", "Status", "", "", "", ref valid);
                return new[] { valid + " " + d.Date?.ToString("yyyy-MM-dd") + " " + d.Amount + " " + d.AccountName + " " + d.OtherDetail + " " + d.Status };
            };
            // Both ticked rows share one payee. The expected detail has the later date, the sum
            // 1200.50 + 99.50 = 1300.00, the first row's reference and status 1. UrlEncode keeps
            // the '&' in the name from splitting the query.
            var r = Web.Run(cheque, query: "payees=" + HttpUtility.UrlEncode("R & Sons,R & Sons,tick"));
            Assert.Equal("True 2024-03-06 1300.00 R & Sons INV-1 1", ((string[])r.Value)[0]);
            // Two different payees ticked together: valid is false and an alert asks for a single
            // payee.
            r = Web.Run(cheque, query: "payees=A,B,tick");
            Assert.StartsWith("False", ((string[])r.Value)[0]);
            Assert.Contains("Please Select Data Of Any Single Payeer.", r.Body);
            // With only two entries nothing is ticked. valid stays true, the detail is empty and
            // an alert says no record was selected.
            r = Web.Run(cheque, query: "payees=A,B");
            Assert.Equal("True  0   ", ((string[])r.Value)[0]);
            Assert.Contains("You Have Not Selected Any Record.", r.Body);
        }
    }
}
