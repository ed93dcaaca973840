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
        readonly DatabaseTests db = new DatabaseTests();

        public void Dispose() => db.Dispose();

        /// <summary>A template column holding the controls a page's markup gives it; a text control shows its row's column of the same name.</summary>
        class Template : ITemplate
        {
            readonly Func<Control>[] make;
            public Template(params Func<Control>[] make) { this.make = make; }

            public void InstantiateIn(Control container)
            {
                foreach (Func<Control> m in make)
                {
                    Control c = m();
                    if (c is ITextControl)
                        c.DataBinding += (s, e) =>
                        {
                            var row = (DataRowView)((GridViewRow)c.NamingContainer).DataItem;
                            string column = c.ID.Substring(3) == "Width" ? "ColumnWidth" : c.ID.Substring(3);
                            if (row.Row.Table.Columns.Contains(column))
                                ((ITextControl)c).Text = row[column].ToString();
                        };
                    container.Controls.Add(c);
                }
            }
        }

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
            int india = DX.Insert(new Country { CountryName = "India", eStatus = 1 });
            int punjab = DX.Insert(new State { StateName = "Punjab", CountryId = india, eStatus = 1 });
            int city = DX.Insert(new City { CityName = "Amritsar", StateId = punjab, eStatus = 1 });
            DX.Insert(new Area { AreaName = "Lawrence Road", CityId = city, Pincode = 143001, eStatus = 1 });
            int asha = DX.Insert(new Client { ClientName = "Asha", DesignationId = 2, eStatus = 1 });
            DX.Insert(new Client { ClientName = "Bala", DesignationId = 2, eStatus = 1 });
            DX.Insert(new ZohoOrganization { ClientId = asha, OrganizationId = "60001", OrganizationName = "Asha Traders" });
            DX.Insert(new ZohoOrganization { ClientId = asha, OrganizationId = "667849374", OrganizationName = "Hidden" });

            var v = (string[])Web.Run(() =>
            {
                Func<DropDownList, string> items = d => string.Join("|", d.Items.Cast<ListItem>().Select(i => i.Value + "=" + i.Text)) + "@" + d.SelectedIndex;
                DropDownList area = new DropDownList(), client = new DropDownList(), firm = new DropDownList(), designation = new DropDownList(), currency = new DropDownList(), plain = new DropDownList();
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
                return new[] { items(area), items(client), items(firm), items(designation), items(plain) };
            }, clientId: asha).Value;
            Assert.Equal(new[] { "0=-- Area --|1=Lawrence Road (Amritsar, Punjab, India)@1", "0=-- Client --|1=Asha|2=Bala@0", "60001=Asha Traders - 60001@0",
                "0=|1=Admin|2=Client|3=MasterUser@0", "0=-- Any --|4=Four@0" }, v);

            var r = Web.Run(() => { var firm = new DropDownList(); ZU.SetFirmddl(ref firm, eUsePurpuse.Select); return firm.Items.Count; }, clientId: asha + 1);
            Assert.Equal(302, r.Status);
            Assert.Equal("/ZBOrganization.aspx", r.Headers["Location"]);
            Assert.Null(r.Value);
        }

        [Fact]
        public void ChequeSettingsAndTheChequeTakenFromTheTickedRows()
        {
            var v = (string[])Web.Run(() =>
            {
                int id = ZU.InsertDefaultChequeSetting();
                ChequeSetting saved = DX.SelectList<ChequeSetting>(new ChequeSetting { ClientId = 5 }).Single();
                string css = "";
                ZU.GetChequeCSS(saved, ref css);
                saved.IsHorizontal = 1;
                string vertical = "";
                ZU.GetChequeCSS(saved, ref vertical);
                return new[] { id + " " + saved.ClientId + " " + saved.SettingName + " " + saved.DateFormat + " " + saved.BoxWidth, css, vertical };
            }, clientId: 5).Value;
            Assert.Equal("1 5 Default DDMMYYYY 202", v[0]);
            Assert.Contains(".lbldate {top: 25px;left: 625px;letter-spacing:5px}.lblname {top: 60px;left: 120px;}", v[1]);
            Assert.DoesNotContain("rotate", v[1]);
            Assert.EndsWith(".divhorizontal { transform: rotate(-90deg); margin-top: 226px; }", v[2]);

            Func<object> cheque = () =>
            {
                var dt = new DataTable();
                foreach (string c in new[] { "Date", "Amount", "Payee", "Ref", "Status" })
                    dt.Columns.Add(c);
                string[] payees = HttpContext.Current.Request.QueryString["payees"].Split(',');
                dt.Rows.Add("05-03-2024", "1200.50", payees[0], "INV-1", "1");
                dt.Rows.Add("06-03-2024", "99.50", payees[1], "", "1");
                dt.Rows.Add("07-03-2024", "5", "Other", "INV-9", "2");
                GridView grd = Grid(dt, new Template(() => new CheckBox { ID = "chkSend" }), "Date", "Amount", "Payee", "Ref", "Status");
                grd.DataBind();
                for (int i = 0; i < 2; i++)
                    ((CheckBox)grd.Rows[i].FindControl("chkSend")).Checked = payees.Length > 2;
                bool valid = false;
                ChequeDetail d = ZU.GetChequeDetail(grd, "chkSend", "Date", "Amount", "Payee", "Ref", "", "", "Status", "", "", "", ref valid);
                return new[] { valid + " " + d.Date?.ToString("yyyy-MM-dd") + " " + d.Amount + " " + d.AccountName + " " + d.OtherDetail + " " + d.Status };
            };
            var r = Web.Run(cheque, query: "payees=" + HttpUtility.UrlEncode("R & Sons,R & Sons,tick"));
            Assert.Equal("True 2024-03-06 1300.00 R & Sons INV-1 1", ((string[])r.Value)[0]);
            r = Web.Run(cheque, query: "payees=A,B,tick");
            Assert.StartsWith("False", ((string[])r.Value)[0]);
            Assert.Contains("Please Select Data Of Any Single Payeer.", r.Body);
            r = Web.Run(cheque, query: "payees=A,B");
            Assert.Equal("True  0   ", ((string[])r.Value)[0]);
            Assert.Contains("You Have Not Selected Any Record.", r.Body);
        }
    }
}
