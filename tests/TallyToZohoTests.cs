using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DALTATRA;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The export buttons of frmTallyToZB, opened from the main window's menu after sign-in, against the Tally stand-in
    /// (its masters and April 2024 vouchers) or the XML the screen saved from it; each sheet is read back from the folder
    /// the folder dialog picked.
    /// </summary>
    public class TallyToZohoTests
    {
        static readonly string ExeDir = AppHelper.GetExecutablePath(), XmlDir = Path.Combine(ExeDir, "XML");

        /// <summary>Signs in as a user would and opens the screen from the menu, on an empty XML folder tree.</summary>
        static Form Open(bool live, bool fromJournal = false)
        {
            if (Directory.Exists(XmlDir)) Directory.Delete(XmlDir, true);
            var login = new FrmLogin();
            login.Show();
            login.Controls.Find("txtUserName", false)[0].Text = "demo";
            login.Controls.Find("txtPassword", false)[0].Text = "Demo@123";
            Ui.Click(login, "btnLogin_Click");
            Ui.Click(Program.objMDIFrmBase, "mnuTallyToZB_Click");
            Form form = Program.objMDIFrmBase.MdiChildren.First(f => f is frmTallyToZB);
            Get<DateTimePicker>(form, "dtpFromDate").Value = new DateTime(2024, 4, 1);
            Get<DateTimePicker>(form, "dtpToDate").Value = new DateTime(2024, 4, 30);
            Get<CheckBox>(form, "chkFromJournal").Checked = fromJournal;
            Source(form, live);
            return form;
        }

        static T Get<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        static void Source(Form form, bool live)
        {
            Get<RadioButton>(form, live ? "rbtnFromTally" : "rbtnFromXML").Checked = true;
        }

        /// <summary>Clicks each button (it must be enabled) with a new empty folder for the folder dialog to pick.</summary>
        static void Click(Form form, params string[] buttons)
        {
            Ui.Folder = Path.Combine(Path.GetTempPath(), "sheets_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Ui.Folder);
            foreach (string button in buttons)
            {
                Assert.True(Get<Button>(form, button).Enabled, button);
                Ui.Click(form, button + "_Click");
            }
        }

        /// <summary>The rows of a sheet written to the picked folder, each as column header -> cell.</summary>
        static List<Dictionary<string, string>> Sheet(string name)
        {
            string[] lines = File.ReadAllLines(Path.Combine(Ui.Folder, name + ".xls"));
            string[] header = lines[0].Split('\t');
            return lines.Skip(1).Where(l => l != "").Select(l => l.Split('\t').Select((cell, i) => new { cell, i }).ToDictionary(c => header[c.i], c => c.cell)).ToList();
        }

        /// <summary>The named cells of each row joined with "|", so a sheet is checked in one line per row.</summary>
        static string[] Rows(string sheet, params string[] columns)
        {
            return Sheet(sheet).Select(r => string.Join("|", columns.Select(c => r[c]))).ToArray();
        }

        static Dictionary<string, string> Texts(params string[] sheets)
        {
            return sheets.ToDictionary(s => s, s => File.ReadAllText(Path.Combine(Ui.Folder, s + ".xls")));
        }

        static void Saved(string folder, string item = "Masters.xml")
        {
            Directory.CreateDirectory(Path.Combine(XmlDir, folder));
            File.Copy(Path.Combine(Hosts.RepoDir, "stubs", "Tally", "data", item), Path.Combine(XmlDir, folder, "Saved.xml"));
        }

        [Fact]
        public void ContactsAreTheLedgersUnderDebtorsAndCreditorsWithAddressGstAndOpeningBalance()
        {
            using (new Hosts())
                Ui.Run(() =>
                {
                    Click(Open(live: true), "btnExportContacts");
                    Assert.Equal(new[] { "Export Successfully: File saved to : " + Ui.Folder + "\\Contacts.xls \nDo you want to open folder location?" }, Ui.Messages);
                    Assert.Equal(new[]
                    {
                        "Bharat Stores|Customer|North Zone Debtors|MH|Ms.|Priya Shah|27AAACB5678K1Z2|business_gst|44 Station Road,Pune-411001,|Maharashtra|411001||",
                        "Acme Traders|Customer|Sundry Debtors|KA|Mr.|Ravi Kumar|29AABCA1234F1Z5|business_gst|12 MG Road,Bengaluru-560001,|Karnataka|560001|5000|Debit",
                        "Coastal Supplies|Vendor|Sundry Creditors|KA||Anil Rao|29AAFCC4321L1Z9|business_gst|Port Road,Mangaluru-575001,|Karnataka|575001|12000|Credit",
                        "Deccan Distributors|Vendor|Sundry Creditors|TS|||36AADCD8765M1Z3|business_gst|8 Market Street,Hyderabad-500003,|Telangana|500003||",
                    }, Rows("Contacts", "Display Name", "Contact", "Parent", "Source Of Supply", "Salutation", "First Name", "GST Identification Number(GSTIN)",
                        "GST Treatment", "Billing Address", "Billing State", "Billing Code", "Opening Balance", "Debit or Credit"));
                    Assert.Equal("91 98450 12345|080 2555 0101|accounts@acme.example|AABCA1234F", Rows("Contacts", "Mobile", "Phone", "EmailID", "PAN Number")[1]);
                    Assert.True(File.Exists(Path.Combine(XmlDir, "ACCOUNTS", "Master.xml")));
                });
        }

        [Fact]
        public void ChartOfAccountsFromTallyAndAgainFromTheXmlItSavedWithTallyClosed()
        {
            using (var hosts = new Hosts())
                Ui.Run(() =>
                {
                    Form form = Open(live: true);
                    Click(form, "btnChartofAccount");
                    string[] accounts = Rows("ChartofAccounts", "Account Name", "Account Type", "Parent Account", "Opening Balance", "Debit or Credit");
                    Assert.Equal(29, accounts.Length);
                    Assert.Equal(new[] { "Reserves & Surplus|Equity|Capital Account||", "Capital|Equity|Capital Account|175000|Credit" }, accounts.Take(2));
                    Assert.Contains("HDFC Bank|Bank|Bank Accounts|150000|Debit", accounts);
                    Assert.Contains("Cash|Cash|Cash-in-Hand|25000|Debit", accounts);
                    Assert.Contains("CGST|Other Current Liability|Duties & Taxes||", accounts);
                    Assert.Contains("Sales|Income|Sales Accounts||", accounts);
                    Assert.Contains("Purchase|Cost of Goods Sold|Purchase Accounts||", accounts);
                    Assert.Contains("Office Rent|Other Expense|Indirect Expenses||", accounts);
                    Assert.DoesNotContain(accounts, a => a.StartsWith("Acme Traders") || a.StartsWith("North Zone Debtors") || a.StartsWith("Coastal Supplies"));
                    var live = Texts("ChartofAccounts");

                    hosts.Tally.Stop();
                    Source(form, live: false);
                    Click(form, "btnChartofAccount");
                    Assert.Equal(live, Texts("ChartofAccounts"));
                });
        }

        [Fact]
        public void ContactsAndChartOfAccountsAtOnceWriteBothSheets()
        {
            using (new Hosts())
                Ui.Run(() =>
                {
                    Click(Open(live: true), "btnContactAndCOAccount");
                    Assert.Equal(new[] { "Export Successfully: File saved to : " + Ui.Folder + "\nDo you want to open folder location?" }, Ui.Messages);
                    Assert.Equal(new[] { "Bharat Stores", "Acme Traders", "Coastal Supplies", "Deccan Distributors" }, Rows("Contacts", "Display Name"));
                    Assert.Equal(29, Sheet("ChartofAccounts").Count);
                });
        }

        [Fact]
        public void StockItemsFromTheSavedXmlTakeGstFromTheirGroupsAndZohoNamesFromTheSkuMap()
        {
            string map = Path.Combine(ExeDir, "AP");
            Directory.CreateDirectory(map);
            File.WriteAllText(Path.Combine(map, "All_APL_SKU.txt"), "{\"ZBItem\":[{\"SKU\":\"SKU-USB-1M\",\"Name\":\"USB-C Cable (1 m)\"}]}");
            try
            {
                using (new Hosts(tally: false))
                    Ui.Run(() =>
                    {
                        Form form = Open(live: false);
                        Assert.False(Get<Button>(form, "btnStockItems").Enabled);
                        Saved("STOCKITEMS");
                        Source(form, live: true);
                        Assert.False(Get<Button>(form, "btnStockItems").Enabled);
                        Source(form, live: false);
                        Click(form, "btnStockItems");
                        Assert.Equal(new[]
                        {
                            "True|USB Cable 1m|USB-C Cable (1 m)|'SKU-USB-1M|85444299|Cables|Nos|120.00|GST18|IGST18|100|False|Primary Batch|||100",
                            "False|Power Adapter 65W||'SKU-PA-65W|8504|Electronics|Nos|600.00|GST18|IGST18|40|True|PA-2401|2024-01-15|2027-01-15|25",
                            "False|Power Adapter 65W||'SKU-PA-65W|8504|Electronics|Nos|600.00|GST18|IGST18|40|True|PA-2402|2024-02-10|2027-02-10|15",
                        }, Rows("StockItems", "IsAPProduct", "Tally Item Name", "Item Name", "SKU", "HSN/SAC", "Group Name", "Usage Unit", "Rate",
                            "Intra State Tax Name", "Inter State Tax Name", "Initial Stock", "Track Batches", "Batch Reference#", "Manufactured Date", "Expiry Date", "Quantity In").Take(3));
                        Assert.Equal(new[] { "Copper Wire|Cables|Kgs|400.00|GST18|50", "Solder Paste|Consumables|Kgs|800.00||10" },
                            Rows("StockItems", "Tally Item Name", "Group Name", "Usage Unit", "Rate", "Intra State Tax Name", "Initial Stock").Skip(3));
                    });
            }
            finally
            {
                Directory.Delete(map, true);
                // The screen keeps the map for the life of the process.
                typeof(frmTallyToZB).GetField("lstGlobalAllAPLSKU", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
    }
}
