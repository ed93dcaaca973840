/*
 * Drives the Tally-to-Zoho export screen end to end, inside Ui.Run so the form code runs on its
 * own STA thread and its dialogs are answered. Open signs in, opens the screen from the MDI menu,
 * and sets the April 2024 range and the source radio. Click points Ui.Folder at a fresh temp
 * folder and invokes each button's handler, which writes its sheet there. Sheet, Rows and Texts
 * read those tab-separated .xls files back, so they must come after the Click that wrote them.
 * Hosts wraps each test; stopping its Tally part makes the second pass rely only on what the first
 * pass saved under XmlDir.
 */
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
        /// <summary>
        /// XmlDir is the XML folder beside the executable. The screen saves live exports there
        /// (ACCOUNTS/Master.xml, for example) and reads it in XML mode, and Saved seeds it. It is
        /// shared by every test.
        /// </summary>
        static readonly string ExeDir = AppHelper.GetExecutablePath(), XmlDir = Path.Combine(ExeDir, "XML");

        /// <summary>Signs in as a user would and opens the screen from the menu, on an empty XML folder tree.</summary>
        static Form Open(bool live, bool fromJournal = false)
        {
            // Clearing the XML tree first means exports left by an earlier test cannot enable a
            // button or feed XML mode. The empty-folder test depends on this.
            if (Directory.Exists(XmlDir)) Directory.Delete(XmlDir, true);
            StartTests.SignIn(new FrmLogin());
            // The menu handler, not a constructor, creates the screen as an MDI child, so it is
            // then looked up among MdiChildren.
            Ui.Click(Program.objMDIFrmBase, "mnuTallyToZB_Click");
            Form form = Program.objMDIFrmBase.MdiChildren.First(f => f is frmTallyToZB);
            // The range covers every voucher the assertions expect, from 2024-04-02 up to the
            // journal on 2024-04-30.
            Get<DateTimePicker>(form, "dtpFromDate").Value = new DateTime(2024, 4, 1);
            Get<DateTimePicker>(form, "dtpToDate").Value = new DateTime(2024, 4, 30);
            Get<CheckBox>(form, "chkFromJournal").Checked = fromJournal;
            Source(form, live);
            return form;
        }

        /// <summary>
        /// Find searches nested containers too. A missing name throws at [0], and a control of
        /// another type fails the cast.
        /// </summary>
        static T Get<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        static void Source(Form form, bool live)
        {
            // Only the chosen radio is set. The tests switch to live and back to XML so the screen
            // looks at the XML folder again after a file has been added.
            Get<RadioButton>(form, live ? "rbtnFromTally" : "rbtnFromXML").Checked = true;
        }

        /// <summary>Clicks each button (it must be enabled) with a new empty folder for the folder dialog to pick.</summary>
        static void Click(Form form, params string[] buttons)
        {
            // A single Click call shares one new folder among all its buttons. The next Click call
            // moves Ui.Folder elsewhere, so sheets read earlier must be captured before it.
            Ui.Folder = Path.Combine(Path.GetTempPath(), "sheets_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Ui.Folder);
            foreach (string button in buttons)
            {
                // Ui.Click calls the handler directly, which would ignore a disabled button, so
                // Enabled is asserted first.
                Assert.True(Get<Button>(form, button).Enabled, button);
                // Handlers follow the designer naming, e.g. btnInvoice gives btnInvoice_Click.
                Ui.Click(form, button + "_Click");
            }
        }

        /// <summary>The rows of a sheet written to the picked folder, each as column header -> cell.</summary>
        static List<Dictionary<string, string>> Sheet(string name)
        {
            // Although named .xls, the sheet is read as plain text: the first line holds the
            // headers and the rest are tab-separated rows.
            string[] lines = File.ReadAllLines(Path.Combine(Ui.Folder, name + ".xls"));
            string[] header = lines[0].Split('\t');
            // Blank lines are dropped, and each cell is keyed by the header at its index. A row
            // longer than the header, or a repeated header name, throws here.
            return lines.Skip(1).Where(l => l != "").Select(l => l.Split('\t').Select((cell, i) => new { cell, i }).ToDictionary(c => header[c.i], c => c.cell)).ToList();
        }

        /// <summary>The named cells of each row joined with "|", so a sheet is checked in one line per row.</summary>
        static string[] Rows(string sheet, params string[] columns)
        {
            // For columns "Display Name" and "Contact", the Acme row becomes "Acme
            // Traders|Customer". An empty cell leaves two adjacent pipes, and a column missing
            // from a row throws KeyNotFoundException.
            return Sheet(sheet).Select(r => string.Join("|", columns.Select(c => r[c]))).ToArray();
        }

        /// <summary>
        /// Whole file texts keyed by sheet name let a live run and an XML run be compared exactly,
        /// character for character.
        /// </summary>
        static Dictionary<string, string> Texts(params string[] sheets)
        {
            return sheets.ToDictionary(s => s, s => File.ReadAllText(Path.Combine(Ui.Folder, s + ".xls")));
        }

        /// <summary>Puts a copy of a file of the stand-in's books (kept in Tally's export form) in an XML folder, as a saved export.</summary>
        static void Saved(string folder, string file = "Masters.xml")
        {
            Directory.CreateDirectory(Path.Combine(XmlDir, folder));
            // The copy always lands as Saved.xml. File.Copy throws if that file already exists, so
            // each folder is seeded once per Open.
            File.Copy(Path.Combine(Hosts.RepoDir, "stubs", "Tally", "data", file), Path.Combine(XmlDir, folder, "Saved.xml"));
        }

        [Fact]
        public void ContactsAreTheLedgersUnderDebtorsAndCreditorsWithAddressGstAndOpeningBalance()
        {
            // Ui.Run joins its thread before returning, so the hosts are disposed only after the
            // form work ends.
            using (new Hosts())
                Ui.Run(() =>
                {
                    Click(Open(live: true), "btnExportContacts");
                    // Each recorded message is the caption, ": ", then the text. Ui.Answer replies
                    // No to this offer to open the folder.
                    Assert.Equal(new[] { "Export Successfully: File saved to : " + Ui.Folder + "\\Contacts.xls \nDo you want to open folder location?" }, Ui.Messages);
                    Assert.Equal(new[]
                    {
                        "Bharat Stores|Customer|North Zone Debtors|MH|Ms.|Priya Shah|27AAACB5678K1Z2|business_gst|44 Station Road,Pune-411001,|Maharashtra|411001||",
                        "Acme Traders|Customer|Sundry Debtors|KA|Mr.|Ravi Kumar|29AABCA1234F1Z5|business_gst|12 MG Road,Bengaluru-560001,|Karnataka|560001|5000|Debit",
                        "Coastal Supplies|Vendor|Sundry Creditors|KA||Anil Rao|29AAFCC4321L1Z9|business_gst|Port Road,Mangaluru-575001,|Karnataka|575001|12000|Credit",
                        "Deccan Distributors|Vendor|Sundry Creditors|TS|||36AADCD8765M1Z3|business_gst|8 Market Street,Hyderabad-500003,|Telangana|500003||",
                    }, Rows("Contacts", "Display Name", "Contact", "Parent", "Source Of Supply", "Salutation", "First Name", "GST Identification Number(GSTIN)",
                        "GST Treatment", "Billing Address", "Billing State", "Billing Code", "Opening Balance", "Debit or Credit"));
                    // Index 1 is Acme Traders, the second row in sheet order.
                    Assert.Equal("91 98450 12345|080 2555 0101|accounts@acme.example|AABCA1234F", Rows("Contacts", "Mobile", "Phone", "EmailID", "PAN Number")[1]);
                    // A live export also leaves Tally's reply under XML/ACCOUNTS, and the XML pass
                    // below reads it from there.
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
                    // 29 accounts in total. Party ledgers and their groups are kept out, as the
                    // DoesNotContain check below confirms.
                    Assert.Equal(29, accounts.Length);
                    Assert.Equal(new[] { "Reserves & Surplus|Equity|Capital Account||", "Capital|Equity|Capital Account|175000|Credit" }, accounts.Take(2));
                    Assert.Contains("HDFC Bank|Bank|Bank Accounts|150000|Debit", accounts);
                    Assert.Contains("Cash|Cash|Cash-in-Hand|25000|Debit", accounts);
                    Assert.Contains("CGST|Other Current Liability|Duties & Taxes||", accounts);
                    Assert.Contains("Sales|Income|Sales Accounts||", accounts);
                    Assert.Contains("Purchase|Cost of Goods Sold|Purchase Accounts||", accounts);
                    Assert.Contains("Office Rent|Other Expense|Indirect Expenses||", accounts);
                    Assert.DoesNotContain(accounts, a => a.StartsWith("Acme Traders") || a.StartsWith("North Zone Debtors") || a.StartsWith("Coastal Supplies"));
                    // Captured now because the next Click switches Ui.Folder to a new, empty
                    // folder.
                    var live = Texts("ChartofAccounts");

                    // With Tally stopped, the second export can only come from the XML the first
                    // one saved.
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
                    // With two sheets written, the message names only the folder, with no file
                    // name.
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
            // The SKU map gives a Zoho name to SKU-USB-1M only. So just that item gets IsAPProduct
            // True and an Item Name, while Power Adapter's Item Name stays empty.
            File.WriteAllText(Path.Combine(map, "All_APL_SKU.txt"), "{\"ZBItem\":[{\"SKU\":\"SKU-USB-1M\",\"Name\":\"USB-C Cable (1 m)\"}]}");
            try
            {
                // No live Tally is started, so XML is the only source.
                using (new Hosts(tally: false))
                    Ui.Run(() =>
                    {
                        Form form = Open(live: false);
                        // The button stays off while the STOCKITEMS folder is empty.
                        Assert.False(Get<Button>(form, "btnStockItems").Enabled);
                        Saved("STOCKITEMS");
                        Source(form, live: true);
                        // Even with a saved file, the button stays off in live mode. It comes on
                        // only once XML is chosen again, which Click then asserts.
                        Assert.False(Get<Button>(form, "btnStockItems").Enabled);
                        Source(form, live: false);
                        Click(form, "btnStockItems");
                        // Power Adapter's initial stock of 40 is split across two batch rows,
                        // PA-2401 with 25 and PA-2402 with 15. That is why only the first three
                        // rows are taken here. SKUs carry a leading apostrophe.
                        Assert.Equal(new[]
                        {
                            "True|USB Cable 1m|USB-C Cable (1 m)|'SKU-USB-1M|85444299|Cables|Nos|120.00|GST18|IGST18|100|False|Primary Batch|||100",
                            "False|Power Adapter 65W||'SKU-PA-65W|8504|Electronics|Nos|600.00|GST18|IGST18|40|True|PA-2401|2024-01-15|2027-01-15|25",
                            "False|Power Adapter 65W||'SKU-PA-65W|8504|Electronics|Nos|600.00|GST18|IGST18|40|True|PA-2402|2024-02-10|2027-02-10|15",
                        }, Rows("StockItems", "IsAPProduct", "Tally Item Name", "Item Name", "SKU", "HSN/SAC", "Group Name", "Usage Unit", "Rate",
                            "Intra State Tax Name", "Inter State Tax Name", "Initial Stock", "Track Batches", "Batch Reference#", "Manufactured Date", "Expiry Date", "Quantity In").Take(3));
                        // Solder Paste gets no intra-state tax name, unlike its neighbours.
                        Assert.Equal(new[] { "Copper Wire|Cables|Kgs|400.00|GST18|50", "Solder Paste|Consumables|Kgs|800.00||10" },
                            Rows("StockItems", "Tally Item Name", "Group Name", "Usage Unit", "Rate", "Intra State Tax Name", "Initial Stock").Skip(3));

                        // An item with no group (no PARENT) leaves the items after it their groups' GST.
                        string saved = Path.Combine(XmlDir, "STOCKITEMS", "Saved.xml");
                        // Dropping PARENT from the USB item leaves it with no group. The match
                        // needs the data file's exact newline and indentation.
                        File.WriteAllText(saved, File.ReadAllText(saved).Replace("<PARENT>Cables</PARENT>\n          <DESCRIPTION>USB", "<DESCRIPTION>USB"));
                        // A new folder is used, but the edited Saved.xml is read again.
                        Click(form, "btnStockItems");
                        // Distinct folds Power Adapter's two batch rows into one, and the USB rows
                        // are left out. Every other item keeps the GST it had before.
                        Assert.Equal(new[] { "Power Adapter 65W|GST18", "Copper Wire|GST18", "Solder Paste|" },
                            Rows("StockItems", "Tally Item Name", "Intra State Tax Name").Where(r => !r.StartsWith("USB")).Distinct());
                    });
            }
            finally
            {
                // Runs in finally so the map file goes even when an assertion fails.
                Directory.Delete(map, true);
                // The screen keeps the map for the life of the process.
                typeof(frmTallyToZB).GetField("lstGlobalAllAPLSKU", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        [Fact]
        public void SalesReceiptsAndCreditNotesFromTallyAndAgainFromTheXmlTheySavedWithTallyClosed()
        {
            using (var hosts = new Hosts())
                Ui.Run(() =>
                {
                    Form form = Open(live: true);
                    // Seeds a saved stock item list before the sales exports. The purchase test
                    // seeds none.
                    Saved("STOCKITEMS");
                    Click(form, "btnInvoice", "btnReceipt", "btnCreditNote");
                    // SI/001: 4 × 250 = 1000, plus 18% = 1180. SI/002: 2 × 800 = 1600, less 10% =
                    // 1440, plus 18% = 1699.20, and an adjustment of 0.8 brings it to 1700.
                    Assert.Equal(new[]
                    {
                        "2024-04-02|SI/001|PO-7781|Acme Traders|29AABCA1234F1Z5|business_gst|KA|Sales|USB Cable 1m|'SKU-USB-1M|85444299|4|Nos|250||GST18|18|Tax Group||1180|2024-04-01|Primary Batch",
                        "2024-04-05|SI/002|BS-PO-19|Bharat Stores|27AAACB5678K1Z2|business_gst|MH|Sales|Power Adapter 65W|'SKU-PA-65W|8504|2|Nos|800|10|IGST18|18|Single|0.8|1700||PA-2401",
                    }, Rows("Invoice", "Invoice Date", "Invoice Number", "Order Number", "Customer Name", "GST Identification Number (GSTIN)", "GST Treatment",
                        "Place of Supply", "Account", "Item Name", "SKU", "HSN/SAC", "Quantity", "Usage unit", "Item Price", "Discount(%)", "Item Tax", "Item Tax %",
                        "Item Tax Type", "Adjustment", "TotalAmount", "Start Date", "Batch Reference"));
                    // The receipt of 1180 settles SI/001 in full.
                    Assert.Equal(new[] { "2024-04-10|RV/001|Acme Traders|Cheque|1180|HDFC Bank|CHQ-1001|SI/001|1180|No" }, Rows("CustomerPayment", "Payment Date",
                        "Payment Number", "Customer Name", "Payment Mode", "Amount", "Deposit To", "Reference Number", "Invoice Number", "Amount Applied to Invoice", "IsMultiCustomer"));
                    // One returned cable: 250 plus 18% = 295.
                    Assert.Equal(new[] { "2024-04-12|CN/001|SI/001|Acme Traders|Customer|Sales Return|Sales|USB Cable 1m|1|250|GST18|295|One cable returned damaged" },
                        Rows("CreditNote", "Credit Note Date", "Voucher Number", "Invoice Number", "Customer Name", "ContactType", "Reason", "Account", "Item Name",
                        "Quantity", "Item Price", "Item Tax", "TotalAmount", "Notes"));
                    // Captured before the XML pass replaces Ui.Folder.
                    var live = Texts("Invoice", "CustomerPayment", "CreditNote");

                    hosts.Tally.Stop();
                    Source(form, live: false);
                    Click(form, "btnInvoice", "btnReceipt", "btnCreditNote");
                    // The three sheets from saved XML must match the live ones exactly.
                    Assert.Equal(live, Texts("Invoice", "CustomerPayment", "CreditNote"));
                });
        }

        [Fact]
        public void PurchasesPaymentsAndVendorCreditsFromTallyTakeItemsFromTallysOwnItemList()
        {
            using (new Hosts())
                Ui.Run(() =>
                {
                    // No Saved call here, so the SKU and HSN values must come from Tally's own
                    // item list.
                    Click(Open(live: true), "btnBill", "btnPayment", "btnVendorCredit");
                    // USB: 10 × 150 = 1500. Copper: 5 × 400 = 2000, less 5% (100) = 1900. Together
                    // 3400, plus 18% = 4012, shown on both rows of the bill.
                    Assert.Equal(new[]
                    {
                        "2024-04-03|PI/001|CS-INV-88|Coastal Supplies|KA|Purchase|USB Cable 1m|'SKU-USB-1M|10|150|||4012",
                        "2024-04-03|PI/001|CS-INV-88|Coastal Supplies|KA|Purchase|Copper Wire||5|400|5|100|4012",
                    }, Rows("Bill", "Bill Date", "Bill Number", "PurchaseOrder", "Vendor Name", "Source of Supply", "Account", "Item Name", "SKU",
                        "Quantity", "Rate", "Discount(%)", "Discount Amount", "TotalAmount"));
                    Assert.Equal("85444299|GST18|18|Tax Group", Rows("Bill", "HSN/SAC", "Tax Name", "Tax Percentage", "Tax Type")[0]);
                    // The payment of 4012 is applied in full to bill CS-INV-88.
                    Assert.Equal(new[] { "2024-04-15|PV/001|Coastal Supplies|Bank Transfer|4012|HDFC Bank|NEFT-5521|CS-INV-88|4012" }, Rows("VendorPayment",
                        "Payment Date", "Payment Number", "Vendor Name", "Payment Mode", "Amount", "Paid Through", "Reference Number", "Bill Number", "Amount Applied to Bill"));
                    // 2 × 150 = 300, plus 18% = 354.
                    Assert.Equal(new[] { "2024-04-18|DN/001|CS-INV-88|Coastal Supplies|Vendor|Draft|Purchase|USB Cable 1m|2|150|GST18|18|354|Two cables returned to supplier" },
                        Rows("VendorCredit", "Vendor Credit Date", "Vendor Credit Number", "Bill Number", "Vendor Name", "ContactType", "Status", "Account",
                        "Item Name", "Quantity", "Rate", "Tax Name", "Tax Percentage", "TotalAmount", "Notes"));
                });
        }

        [Fact]
        public void JournalsAndExpensesFromTally()
        {
            using (new Hosts())
                Ui.Run(() =>
                {
                    Click(Open(live: true), "btnJournal", "btnExpense");
                    // One journal becomes one row per ledger line: 2500 debited to Electricity
                    // Charges and 2500 credited to Provision for Expenses. The number is split
                    // into prefix JV and suffix 001.
                    Assert.Equal(new[]
                    {
                        "2024-04-30|JV|001|Electricity Charges|2500||Electricity provision for April|Draft",
                        "2024-04-30|JV|001|Provision for Expenses||2500|Electricity provision for April|Draft",
                    }, Rows("Journal", "Journal Date", "Journal Number Prefix", "Journal Number Suffix", "Account", "Debit", "Credit", "Notes", "Status"));
                    // A payment to a party is marked Payment; one through a bank ledger of the accounts is an expense.
                    Assert.Equal(new[]
                    {
                        "2024-04-15|PV/001|HDFC Bank|4012|Coastal Supplies|NEFT-5521|||Payment",
                        "2024-04-20|PV/002|Office Rent|10000|HDFC Bank||GST18|18|Expense",
                    }, Rows("Expense", "Expense Date", "Expense Number", "Expense Account", "Expense Amount", "Paid Through", "Reference#", "Tax Name",
                        "Tax Percentage", "TransType"));
                });
        }

        [Fact]
        public void StockJournalsAndConsumptionFromTally()
        {
            using (new Hosts())
                Ui.Run(() =>
                {
                    Click(Open(live: true), "btnStockJournal", "btnConsumption");
                    // Source and destination go on separate rows of one reference. 5 Kgs × 400 =
                    // 2000 goes out and 20 Nos × 100 = 2000 comes in.
                    Assert.Equal(new[] { "SJ/001|2024-04-22|Copper Wire|5|400|Kgs|Main Location||||", "SJ/001|2024-04-22||||||USB Cable 1m|20|100|Nos" },
                        Rows("StockJournal", "Reference Number", "Date", "Source Item Name", "Source Quantity", "Source Rate", "Source Unit", "Source Warehouse",
                        "Destination Item Name", "Destination Quantity", "Destination Rate", "Destination Unit"));
                    // Consumption is written as a negative quantity adjustment.
                    Assert.Equal(new[] { "2024-04-25|CV/001|Solder Paste|-2|Consumption|Cost of Goods Sold|Inventory Asset" }, Rows("Consumption", "Date",
                        "Reference Number", "Item Name", "Quantity Adjusted", "Reason", "Account", "Inventory Account"));
                });
        }

        [Fact]
        public void SalesFromJournalKeepOnlyJournalsWhosePartyIsAZohoCustomer()
        {
            using (new Hosts())
                Ui.Run(() =>
                {
                    // chkFromJournal is on, so the invoice export also looks at journals.
                    Form form = Open(live: true, fromJournal: true);
                    // A sale booked as a journal to a party that Zoho knows as a customer (the stand-in's Zoho has Sharma Enterprises).
                    string answer = AppHelper.RequestTally("<ENVELOPE><HEADER><TALLYREQUEST>Import Data</TALLYREQUEST></HEADER><BODY><IMPORTDATA><REQUESTDATA>"
                        + "<TALLYMESSAGE><LEDGER NAME=\"Sharma Enterprises\"><PARENT>Sundry Debtors</PARENT></LEDGER></TALLYMESSAGE>"
                        + "<TALLYMESSAGE><VOUCHER VCHTYPE=\"Journal\"><DATE>20240426</DATE><VOUCHERTYPENAME>Journal</VOUCHERTYPENAME><VOUCHERNUMBER>JV/002</VOUCHERNUMBER>"
                        + "<PARTYLEDGERNAME>Sharma Enterprises</PARTYLEDGERNAME><NARRATION>Sale booked by journal</NARRATION>" + Line("Sharma Enterprises", "-1180.00")
                        + Line("Sales", "1000.00") + Line("CGST", "90.00") + Line("SGST", "90.00") + "</VOUCHER></TALLYMESSAGE></REQUESTDATA></IMPORTDATA></BODY></ENVELOPE>");
                    // Two objects are created, the party ledger and the journal voucher, one from
                    // each TALLYMESSAGE.
                    Assert.Contains("<CREATED>2</CREATED>", answer);
                    Click(form, "btnInvoice");
                    // The sales ledger stands in for the item, with quantity 1 at 1000. 1000 + 90
                    // CGST + 90 SGST = 1180.
                    Assert.Equal(new[] { "2024-04-26|JV/002|Sharma Enterprises|business_gst|Sales|Sales|1|1000|1180|Sale booked by journal" }, Rows("Invoice",
                        "Invoice Date", "Invoice Number", "Customer Name", "GST Treatment", "Item Name", "Account", "Quantity", "Item Price", "TotalAmount",
                        "Notes"));
                });
        }

        static string Line(string ledger, string amount)
        {
            // A negative amount is marked deemed positive, so the party line of -1180 reads as the
            // debit against the 1000 + 90 + 90 credits.
            return "<ALLLEDGERENTRIES.LIST><LEDGERNAME>" + ledger + "</LEDGERNAME><ISDEEMEDPOSITIVE>" + (amount.StartsWith("-") ? "Yes" : "No")
                + "</ISDEEMEDPOSITIVE><AMOUNT>" + amount + "</AMOUNT></ALLLEDGERENTRIES.LIST>";
        }

        [Fact]
        public void TallyWithNoCompanyOpenIsReportedAndNoSheetIsWritten()
        {
            using (var hosts = new Hosts())
                Ui.Run(() =>
                {
                    Form form = Open(live: true);
                    string settings = Path.Combine(hosts.Root, "Tally", "Settings.xml");
                    File.WriteAllText(settings, File.ReadAllText(settings).Replace("Demo Traders Pvt Ltd", ""));
                    Click(form, "btnExportContacts", "btnInvoice");
                    string message = "Select Company: Please Select Proper Company In Your Tally Software.\nTally Error: No company is open in Tally";
                    // Each button reports the error once, and neither writes a file to the picked
                    // folder.
                    Assert.Equal(new[] { message, message }, Ui.Messages);
                    Assert.Empty(Directory.GetFiles(Ui.Folder));
                });
        }

        [Fact]
        public void AnEmptyXmlFolderLeavesItsButtonOffAndIsReportedWhenClicked()
        {
            using (new Hosts(tally: false))
                Ui.Run(() =>
                {
                    Form form = Open(live: false);
                    Assert.False(Get<Button>(form, "btnInvoice").Enabled);
                    // Ui.Click reaches the handler even though the button is off, so its own
                    // empty-folder message can be checked.
                    Ui.Click(form, "btnInvoice_Click");
                    // The folder of a voucher type is named by the type's enum name.
                    string folder = ZALDENO.eVoucherType.Sales.ToString();
                    Assert.Equal(new[] { "Oops: No File Found in XML " + folder + " Folder" }, Ui.Messages);
                    // Seeding the Sales folder and switching the source away and back makes the
                    // screen enable the button.
                    Saved(folder, "Vouchers.xml");
                    Source(form, live: true);
                    Source(form, live: false);
                    Assert.True(Get<Button>(form, "btnInvoice").Enabled);
                });
        }
    }
}
