/*
 * Drives the Zoho-to-Tally screen through its own UI: each test opens FrmZBtoTally from the main
 * window's menu, sets its check boxes, dates and search text through private fields read by
 * reflection, clicks buttons by handler name, and reads the grid's DataTable back as rows. Exports
 * to Tally are checked by parsing the Masters.xml and Vouchers.xml files the Tally host keeps
 * under hosts.Root, and XML and Excel exports by reading the files written into Ui.Folder. Fetch
 * has to run before Export, because the export works on the grid that Fetch filled. Ui.Folder is
 * set before an export that writes a file and cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using DALTATRA;
using Newtonsoft.Json.Linq;
using Xunit;
using CS = ZALDENO.CS;

namespace Tests
{
    /// <summary>
    /// Zoho to Tally (FrmZBtoTally): each test signs in and opens the screen from MDIMain's menu, as a user does,
    /// against the stand-ins (Zoho organisation 60001234567, April 2024, branch Head Office).
    /// </summary>
    public class ZohoToTallyTests
    {
        /// <summary>
        /// Every document check box on the form; Fetch sets each of them on every call.
        /// </summary>
        static readonly string[] AllTypes = { "chkInvoice", "chkDebitNote", "chkReceipt", "chkCreditNote", "chkBill", "chkPayment", "chkVendorCredit", "chkExpenses", "chkJournals", "chkFundTrans" };

        static T C<T>(Form form, string name)
        {
            // A wrong field name makes GetField return null and GetValue throw a
            // NullReferenceException. A wrong T throws an InvalidCastException.
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// April(5) gives 5 April 2024, the month the fetched documents fall in.
        /// </summary>
        static DateTime April(int day) { return new DateTime(2024, 4, day); }

        static FrmZBtoTally Open()
        {
            // The list is static, so it can otherwise carry contacts over from an earlier test in
            // the same process.
            AppHelper.lstUpdateContactList.Clear(); // a fresh program start
            StartTests.SignIn(new FrmLogin());
            Ui.Click(Program.objMDIFrmBase, "mnuZBtoTally_Click");
            // First fails the test here if the menu click opened no FrmZBtoTally child.
            return (FrmZBtoTally)Program.objMDIFrmBase.MdiChildren.First(f => f is FrmZBtoTally);
        }

        /// <summary>Ticks the given document boxes (the others off), sets the range and clicks Import.</summary>
        static List<DataRow> Fetch(FrmZBtoTally form, DateTime from, DateTime to, params string[] boxes)
        {
            // Boxes not named are unticked, so a box ticked by an earlier Fetch on the same form
            // is cleared. Fetch(form, a, b, "chkJournals") leaves only chkJournals ticked.
            foreach (string box in AllTypes) C<CheckBox>(form, box).Checked = boxes.Contains(box);
            C<DateTimePicker>(form, "dtpFromDate").Value = from;
            C<DateTimePicker>(form, "dtpToDate").Value = to;
            Ui.Click(form, "btnImportFromZB_Click");
            return Rows(form);
        }

        static List<DataRow> Rows(FrmZBtoTally form)
        {
            var dt = C<DataGridView>(form, "dgvInvoice").DataSource as DataTable;
            // Before any import the grid may have no DataTable bound, so an empty list is returned
            // instead of failing.
            return dt == null ? new List<DataRow>() : dt.Rows.Cast<DataRow>().ToList();
        }

        static string[] Names(IEnumerable<DataRow> rows)
        {
            // Ordinal order keeps the result comparable with AprilHeadOffice, which is listed in
            // that order: "Bill" before "CreditNote" before "CustomerPayment".
            return rows.Select(r => r[CS.VoucherType] + " " + r[CS.VoucherNumber]).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        /// <summary>Clicks Export To Tally / Export To XML and waits for the worker threads to finish.</summary>
        static void Export(FrmZBtoTally form, string to)
        {
            // The handler name is built from the argument: "Tally" gives btnExportToTally_Click
            // and "Xml" gives btnExportToXml_Click.
            Ui.Click(form, "btnExportTo" + to + "_Click");
            var button = C<Button>(form, "btnExportTo" + to);
            // While the export runs, the button's text contains "Stop"; the wait ends when it goes
            // back, within the 120 limit.
            Ui.WaitUntil(() => !button.Text.Contains("Stop"), 120);
            // One more second passes after the button settles, so the summary grid's last updates
            // land before anything is asserted.
            DateTime settled = DateTime.Now.AddSeconds(1);
            Ui.WaitUntil(() => DateTime.Now > settled); // the summary's last grid updates
        }

        /// <summary>
        /// Returns every child element of the given kind under each TALLYMESSAGE. With
        /// CheckCharacters off, loading does not throw on the forbidden character.
        /// </summary>
        static List<XElement> Tally(Hosts hosts, string file, string kind)
        {
            // Tally's names may hold &#4;, which XML 1.0 forbids.
            using (var reader = XmlReader.Create(Path.Combine(hosts.Root, "Tally", file), new XmlReaderSettings { CheckCharacters = false }))
                return XDocument.Load(reader).Descendants("TALLYMESSAGE").Elements(kind).ToList();
        }

        static XElement Master(Hosts hosts, string kind, string name)
        {
            // Returns null when no master has that name, which is how the tests assert absence;
            // two masters with the same name throw.
            return Tally(hosts, "Masters.xml", kind).SingleOrDefault(m => (string)m.Attribute("NAME") == name);
        }

        static XElement Voucher(Hosts hosts, string number)
        {
            // Exactly one voucher must carry the number, or Single fails the test.
            return Tally(hosts, "Vouchers.xml", "VOUCHER").Single(v => (string)v.Element("VOUCHERNUMBER") == number);
        }

        /// <summary>
        /// The sixteen April documents of branch Head Office, sorted as Names sorts them. Tests
        /// also use Length (16) as the number of vouchers expected.
        /// </summary>
        static readonly string[] AprilHeadOffice =
        {
            "BankTransaction 460000000078001", "BankTransaction 460000000078002", "BankTransaction 460000000078003", "BankTransaction 460000000078004",
            "Bill MPC-7781", "Bill PS/24-25/0012", "CreditNote CN-000001", "CustomerPayment 1", "DebitNote CDN-000001", "Expense 460000000076001",
            "Expense 460000000076002", "Invoice INV-000001", "Journal JRNL-000001", "Journal JRNL-000002", "VendorCredit DN-000001", "VendorPayment 1"
        };

        [Fact]
        public void FetchListsTheDocumentsByVoucherDateByModificationDateAndBySearch()
        {
            using (new Hosts())
                Ui.Run(() =>
                {
                    var form = Open();
                    // With this ticked, each fetched row's ActionInTally is set by checking Tally;
                    // here every row comes back as CS.Create.
                    C<CheckBox>(form, "chkCheckActioninTally").Checked = true;
                    // Voucher date: every kind of the branch (Head Office), the void invoice left out, each to be created in Tally.
                    var rows = Fetch(form, April(1), April(30), AllTypes);
                    Assert.Equal(AprilHeadOffice, Names(rows));
                    Assert.All(rows, r => Assert.Equal(CS.Create, r[CS.ActionInTally]));
                    Func<string, string> total = number => rows.Single(r => (string)r[CS.VoucherNumber] == number)[CS.Total].ToString();
                    // Compares the Total cells as text: 7670 for the invoice, 531 for the credit
                    // note and 10000 for the bank transaction.
                    Assert.Equal(new[] { "7670", "531", "10000" }, new[] { total("INV-000001"), total("CN-000001"), total("460000000078001") });

                    // Modification date: documents changed on 7-8 April; journals and bank transactions by date up to To + 1.
                    C<RadioButton>(form, "rbtnModificationDate").Checked = true;
                    // The form keeps its check boxes and radio button between fetches, so only the
                    // date basis changes here.
                    Assert.Equal(new[] { "BankTransaction 460000000078004", "CreditNote CN-000001", "Journal JRNL-000002" }, Names(Fetch(form, April(7), April(8), AllTypes)));

                    // Search text: Zoho is asked without dates; the voucher dates are then kept to the range here.
                    C<TextBox>(form, "txtSearch").Text = "Sharma";
                    // With the search text, the 6–7 April range leaves only the two Sharma
                    // documents.
                    Assert.Equal(new[] { "CreditNote CN-000001", "DebitNote CDN-000001" }, Names(Fetch(form, April(6), April(7), AllTypes)));
                    // None of the three fetches showed a message.
                    Assert.Empty(Ui.Messages);
                });
        }

        [Fact]
        public void PostingCreatesTheVouchersAndTheMastersTallyLacked()
        {
            using (var hosts = new Hosts())
                Ui.Run(() =>
                {
                    // Counted before the form opens, so the later comparison counts only the
                    // vouchers this export added.
                    int before = Tally(hosts, "Vouchers.xml", "VOUCHER").Count;
                    Assert.Null(Master(hosts, "LEDGER", "Sharma Enterprises"));
                    var form = Open();
                    Fetch(form, April(1), April(30), AllTypes);
                    Export(form, "Tally");

                    Assert.All(Rows(form), r => Assert.Equal(CS.CREATED, r[CS.TallyStatus]));
                    // Sixteen new vouchers: one for each fetched row.
                    Assert.Equal(before + AprilHeadOffice.Length, Tally(hosts, "Vouchers.xml", "VOUCHER").Count);
                    var invoice = Voucher(hosts, "INV-000001");
                    Assert.Equal("Sales", (string)invoice.Element("VOUCHERTYPENAME"));
                    // The customer's ledger line carries the invoice total as a negative amount.
                    Assert.Equal("-7670.00", (string)invoice.Elements("LEDGERENTRIES.LIST").First(e => (string)e.Element("LEDGERNAME") == "Sharma Enterprises").Element("AMOUNT"));
                    // The masters first missing: party ledgers, stock item with its stock group chain and unit, tax ledgers.
                    Assert.Equal("Sundry Debtors", (string)Master(hosts, "LEDGER", "Sharma Enterprises").Element("PARENT"));
                    Assert.Equal("Sundry Creditors", (string)Master(hosts, "LEDGER", "Patel Suppliers").Element("PARENT"));
                    var item = Master(hosts, "STOCKITEM", "Royal Emulsion 1L");
                    Assert.Equal("Interior Paints", (string)item.Element("PARENT"));
                    Assert.Equal("ltr", (string)item.Element("BASEUNITS"));
                    Assert.Equal("Paints", (string)Master(hosts, "STOCKGROUP", "Interior Paints").Element("PARENT"));
                    Assert.NotNull(Master(hosts, "UNIT", "ltr"));
                    Assert.Equal("Duties & Taxes", (string)Master(hosts, "LEDGER", "CGST9 (9%)").Element("PARENT"));

                    // Fetched again with the check in Tally (its first ticked type, sales): the invoice is now to be
                    // altered, so not selected.
                    C<CheckBox>(form, "chkCheckActioninTally").Checked = true;
                    // Single also proves that the refetch lists INV-000001 exactly once.
                    var again = Fetch(form, April(1), April(30), AllTypes).Single(r => (string)r[CS.VoucherNumber] == "INV-000001");
                    Assert.Equal(CS.Alter, again[CS.ActionInTally]);
                    // A row marked Alter comes back with Select cleared.
                    Assert.False((bool)again[CS.Select]);
                });
        }

        [Fact]
        public void XmlExportWritesTheVouchersToAFileAndPostsNothing()
        {
            using (var hosts = new Hosts())
                Ui.Run(() =>
                {
                    // Counted so the test can show afterwards that the XML export posted no
                    // voucher.
                    int before = Tally(hosts, "Vouchers.xml", "VOUCHER").Count;
                    var form = Open();
                    Fetch(form, April(1), April(30), AllTypes);
                    // A fresh "out" folder under hosts.Root receives the exported file.
                    Ui.Folder = Directory.CreateDirectory(Path.Combine(hosts.Root, "out")).FullName;
                    Export(form, "Xml");
                    // The success message can appear after the button settles, so the test waits
                    // for it separately.
                    Ui.WaitUntil(() => Ui.Messages.Any(m => m.StartsWith("Export Successfully")));

                    var file = XDocument.Load(Path.Combine(Ui.Folder, "ZBtoTally_Voucher.xml"));
                    // The file is a Tally import request holding all sixteen vouchers.
                    Assert.Equal("Import Data", (string)file.Descendants("TALLYREQUEST").Single());
                    Assert.Equal(AprilHeadOffice.Length, file.Descendants("VOUCHER").Count());
                    Assert.Contains(file.Descendants("VOUCHER"), v => (string)v.Element("VOUCHERNUMBER") == "JRNL-000001" && (string)v.Element("VOUCHERTYPENAME") == "Journal");
                    // The voucher count is unchanged and the party ledger is still missing, so
                    // nothing reached Tally.
                    Assert.Equal(before, Tally(hosts, "Vouchers.xml", "VOUCHER").Count);
                    Assert.Null(Master(hosts, "LEDGER", "Sharma Enterprises"));
                    // Ui.Folder is set on the Ui type, so it is cleared for the tests that follow.
                    Ui.Folder = null;
                });
        }

        [Fact]
        public void ExcelExportWritesTheGridAndSaysItWasSaved()
        {
            using (var hosts = new Hosts())
                Ui.Run(() =>
                {
                    var form = Open();
                    Fetch(form, April(1), April(30), AllTypes);
                    Ui.Folder = Directory.CreateDirectory(Path.Combine(hosts.Root, "out")).FullName;
                    // Clicked without Export's wait: the file is read as soon as the handler
                    // returns.
                    Ui.Click(form, "btnExportToExcel_Click");

                    // Tab-separated lines with blanks dropped: one header line plus one line per
                    // row, 17 in all.
                    string[] lines = File.ReadAllLines(Path.Combine(Ui.Folder, "Zoho_Voucher.xls")).Where(l => l != "").ToArray();
                    string[] header = lines[0].Split('\t');
                    // The Select column is left out of the exported file.
                    Assert.DoesNotContain(CS.Select, header);
                    Assert.Equal(AprilHeadOffice.Length + 1, lines.Length);
                    string[] invoice = lines.Select(l => l.Split('\t')).Single(c => c[Array.IndexOf(header, CS.VoucherNumber)] == "INV-000001");
                    // The Zoho id is written with a leading apostrophe, so a spreadsheet keeps the
                    // long id as text.
                    Assert.Equal("'460000000070001", invoice[Array.IndexOf(header, CS.ZID)]);
                    // Exactly one message is shown, naming the chosen folder.
                    Assert.StartsWith("Export Successfully: File saved to : " + Ui.Folder, Assert.Single(Ui.Messages));
                    Ui.Folder = null;
                });
        }

        [Fact]
        public void ALedgerTallyLacksIsCreatedAndTheVoucherPostedAgain()
        {
            using (var hosts = new Hosts())
                Ui.Run(() =>
                {
                    // The ledger is confirmed absent first, so the export has to create it.
                    Assert.Null(Master(hosts, "LEDGER", "Accumulated Depreciation"));
                    var form = Open();
                    // Only journals are ticked and only 5 April is in range, which leaves one row.
                    Assert.Equal(new[] { "Journal JRNL-000001" }, Names(Fetch(form, April(5), April(5), "chkJournals")));
                    Export(form, "Tally");

                    Assert.Equal(CS.CREATED, Rows(form).Single()[CS.TallyStatus]);
                    var journal = Voucher(hosts, "JRNL-000001");
                    // The posted voucher names both ledgers, in this order.
                    Assert.Equal(new[] { "Depreciation Expense", "Accumulated Depreciation" }, journal.Elements("LEDGERENTRIES.LIST").Select(e => (string)e.Element("LEDGERNAME")));
                    // The account's parent account in Zoho becomes its group in Tally.
                    Assert.Equal("Furniture and Equipment", (string)Master(hosts, "LEDGER", "Accumulated Depreciation").Element("PARENT"));
                    // The Zoho parent account is created in Tally as a group master, not only
                    // named as the ledger's parent.
                    Assert.NotNull(Master(hosts, "GROUP", "Furniture and Equipment"));
                    Assert.NotNull(Master(hosts, "LEDGER", "Depreciation Expense"));
                });
        }

        [Fact]
        public void ATotalsDifferenceUnderOneGoesToRoundOff()
        {
            using (var hosts = new Hosts())
                Ui.Run(() =>
                {
                    // Bill MPC-7790: 1336.50 + CGST 33.41 + SGST 33.41 = 1403.32, rounded by Zoho to a total of 1403.00.
                    var form = Open();
                    // May 2024 with only bills ticked leaves the one bill.
                    Assert.Equal(new[] { "Bill MPC-7790" }, Names(Fetch(form, new DateTime(2024, 5, 1), new DateTime(2024, 5, 31), "chkBill")));
                    Export(form, "Tally");

                    Assert.Equal(CS.CREATED, Rows(form).Single()[CS.TallyStatus]);
                    // Keyed by ledger name; two entries with the same ledger name would make
                    // ToDictionary throw.
                    var lines = Voucher(hosts, "MPC-7790").Elements("LEDGERENTRIES.LIST").ToDictionary(e => (string)e.Element("LEDGERNAME"), e => (string)e.Element("AMOUNT"));
                    Assert.Equal("1403.00", lines["Mumbai Packaging Co"]);
                    // 1403.32 − 1403.00 = 0.32 goes to the Round Off ledger, so the voucher
                    // balances against Zoho's rounded total.
                    Assert.Equal("0.32", lines["Round Off"]);
                });
        }

        [Fact]
        public void AnExpiredZohoTokenIsRefreshedOnce()
        {
            using (var hosts = new Hosts())
                Ui.Run(() =>
                {
                    var form = Open();
                    // The token held after sign-in is the one the fetch below would use.
                    string held = AppHelper.ZAuthToken;
                    // Expiring it makes Zoho refuse the first call of the fetch.
                    hosts.Zoho.Tokens.Expire(held);

                    Assert.Equal(new[] { "Bill MPC-7781", "Bill PS/24-25/0012" }, Names(Fetch(form, April(1), April(30), "chkBill")));
                    // The refresh happens without any message to the user.
                    Assert.Empty(Ui.Messages);
                    var issued = (JArray)JObject.Parse(File.ReadAllText(hosts.Zoho.Tokens.FilePath))["access_tokens"];
                    // Exactly one new access token was issued, and it differs from the expired
                    // one: the token was refreshed once, not on every call.
                    Assert.NotEqual(held, (string)Assert.Single(issued)["token"]);
                });
        }
    }
}
