/*
 * Turns Tally master data into spreadsheet files for import, and prepares the folders that feed
 * the other exports. On load it builds an XML folder tree under the executable path.
 * SetButtonAction then enables each export button only when its source folder holds XML files, or
 * enables all but stock items when XML is not the source. The contacts and chart-of-accounts
 * handlers load an envelope through GetEnvelopeData, turn it into a DataTable and hand it to
 * ExportData, which writes one .xls per table. GetContacts must run before lstToDataTableContact
 * and GetContactType, because it sets lstTALLYMESSAGEAll, which both of them search.
 */
using TU = DALTATRA.AppHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using Utility;

namespace DALTATRA
{
    public partial class frmTallyToZB : BasePage
    {
        /// <summary>
        /// Read once per form instance and used only to build the window title in the Load handler.
        /// </summary>
        private string ZohoAPITitle = TU.GetZohoAPITitle();
        /// <summary>
        /// Keys already written as contact rows, each formed as ledger NAME followed by PARENT.
        /// GetContacts resets it on every export so a second export does not skip every ledger.
        /// </summary>
        private List<string> lstFullLedgerName = new List<string>();
        /// <summary>
        /// Every message of the last envelope given to GetContacts. The recursive contact walk and
        /// GetContactType search this list for children and parents, so it must be filled before
        /// either runs.
        /// </summary>
        private List<ZALDENO.Tally.TALLYMESSAGE> lstTALLYMESSAGEAll = new List<ZALDENO.Tally.TALLYMESSAGE>();
        private static List<ZBItems> lstGlobalAllAPLSKU;
        private List<string> lstFullAccountName = new List<string>();
        private int TxnProcessed = 0;
        private ZALDENO.Tally.ENVELOPE objAllMaster = new ZALDENO.Tally.ENVELOPE();
        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBox3;
        private Button btnExportContacts;
        private Button btnChartofAccount;
        private Button btnStockItems;
        private RadioButton rbtnFromXML;
        private RadioButton rbtnFromTally;
        private Button btnContactAndCOAccount;
        private Button btnInvoice;
        private Label label1;
        private DateTimePicker dtpFromDate;
        private DateTimePicker dtpToDate;
        private Label label2;
        private Button btnBill;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Button btnReceipt;
        private Button btnPayment;
        private Button btnVendorCredit;
        private Button btnCreditNote;
        private Button btnJournal;
        private CheckBox chkFromJournal;
        private ComboBox cmbOrg;
        private Button btnExpense;
        private ToolTip Tooltips;
        private Button btnStockJournal;
        private Button btnConsumption;
        public frmTallyToZB()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ensures the folders that SetButtonAction scans exist before any button state is
        /// computed. Directory.GetFiles throws on a missing folder, so the folders are created here
        /// first.
        /// </summary>
        private void frmTallyToZB_Load(object sender, EventArgs e)
        {
            Text = "Tally To " + ZohoAPITitle;
            string XMLFilePath = TU.GetExecutablePath() + "/XML";
            if (!System.IO.Directory.Exists(XMLFilePath))
                System.IO.Directory.CreateDirectory(XMLFilePath);

            XMLFilePath = XMLFilePath + "/";

            if (!System.IO.Directory.Exists(XMLFilePath + AccountFolderName))
                System.IO.Directory.CreateDirectory(XMLFilePath + AccountFolderName);

            if (!System.IO.Directory.Exists(XMLFilePath + ItemFolderName))
                System.IO.Directory.CreateDirectory(XMLFilePath + ItemFolderName);

            // Creates one folder per voucher type, named after the enum member. For example
            // SALESINVOICE gives "XML/SALESINVOICE". SetButtonAction builds the same names with
            // ToString, so the two must stay in step.
            foreach (var eRaw in Enum.GetValues(typeof(ZALDENO.eVoucherType)))
            {
                // EXPENSE gets no folder of its own. The expense button is driven by the PAYMENT
                // folder instead, or by the JOURNAL folder when chkFromJournal is checked.
                if (Convert.ToInt32(eRaw) == (int)ZALDENO.eVoucherType.EXPENSE)
                    continue;

                if (!System.IO.Directory.Exists(XMLFilePath + "" + eRaw))
                    System.IO.Directory.CreateDirectory(XMLFilePath + "" + eRaw);
            }
            // Starts with XML files as the source and journal mode off, so buttons follow folder
            // contents until the user switches source.
            rbtnFromTally.Checked = false;
            rbtnFromXML.Checked = true;
            chkFromJournal.Checked = false;
            LoadOrg();
        }

        private void frmTallyToZB_FormClosed(object sender, FormClosedEventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Enables every export button first, and then, in XML mode only, narrows each one to
        /// whether its folder tree contains at least one .xml file. When XML is not the source,
        /// only the stock items button stays off.
        /// </summary>
        private void SetButtonAction()
        {
            btnExportContacts.Enabled = btnChartofAccount.Enabled = btnContactAndCOAccount.Enabled = true;
            btnStockItems.Enabled = rbtnFromXML.Checked;
            btnInvoice.Enabled = btnReceipt.Enabled = btnCreditNote.Enabled = btnJournal.Enabled = btnStockJournal.Enabled = true;
            btnBill.Enabled = btnPayment.Enabled = btnVendorCredit.Enabled = btnExpense.Enabled = btnConsumption.Enabled = true;

            if (rbtnFromXML.Checked)
            {
                string XMLFilePath = TU.GetExecutablePath() + "/XML/";
                // SearchOption.AllDirectories counts files in nested subfolders too, so a file
                // anywhere under the folder enables the button.
                var lstdir = Directory.GetFiles(XMLFilePath + AccountFolderName, "*.xml", SearchOption.AllDirectories).ToList();
                btnExportContacts.Enabled = btnChartofAccount.Enabled = btnContactAndCOAccount.Enabled = lstdir.Count > 0;
                var lstStockItemdir = Directory.GetFiles(XMLFilePath + ItemFolderName, "*.xml", SearchOption.AllDirectories).ToList();
                btnStockItems.Enabled = lstStockItemdir.Count > 0;

                // With chkFromJournal checked, invoice, receipt, bill and payment all read the
                // JOURNAL folder instead of their own. Credit note, journal, stock journal, vendor
                // credit and consumption always use their own folders.
                var lstInvoicedir = Directory.GetFiles(XMLFilePath + (chkFromJournal.Checked ? ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.JOURNAL).ToString() : ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.SALESINVOICE).ToString()), "*.xml", SearchOption.AllDirectories).ToList();
                var lstReceiptdir = Directory.GetFiles(XMLFilePath + (chkFromJournal.Checked ? ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.JOURNAL).ToString() : ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.RECEIPT).ToString()), "*.xml", SearchOption.AllDirectories).ToList();
                var lstCreditNotedir = Directory.GetFiles(XMLFilePath + ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.CREDITNOTE).ToString(), "*.xml", SearchOption.AllDirectories).ToList();
                var lstJournaldir = Directory.GetFiles(XMLFilePath + ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.JOURNAL).ToString(), "*.xml", SearchOption.AllDirectories).ToList();
                var lstStockJournaldir = Directory.GetFiles(XMLFilePath + ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.STOCKJOURNAL).ToString(), "*.xml", SearchOption.AllDirectories).ToList();
                btnInvoice.Enabled = lstInvoicedir.Count > 0;
                btnReceipt.Enabled = lstReceiptdir.Count > 0;
                btnCreditNote.Enabled = lstCreditNotedir.Count > 0;
                btnJournal.Enabled = lstJournaldir.Count > 0;
                btnStockJournal.Enabled = lstStockJournaldir.Count > 0;

                var lstBilldir = Directory.GetFiles(XMLFilePath + (chkFromJournal.Checked ? ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.JOURNAL).ToString() : ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.BILL).ToString()), "*.xml", SearchOption.AllDirectories).ToList();
                var lstPaymentdir = Directory.GetFiles(XMLFilePath + (chkFromJournal.Checked ? ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.JOURNAL).ToString() : ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.PAYMENT).ToString()), "*.xml", SearchOption.AllDirectories).ToList();
                var lstVendorCreditdir = Directory.GetFiles(XMLFilePath + ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.VENDORCREDIT).ToString(), "*.xml", SearchOption.AllDirectories).ToList();
                var lstConsumptiondir = Directory.GetFiles(XMLFilePath + ((ZALDENO.eVoucherType)ZALDENO.eVoucherType.CONSUMPTION).ToString(), "*.xml", SearchOption.AllDirectories).ToList();
                btnBill.Enabled = lstBilldir.Count > 0;
                btnPayment.Enabled = lstPaymentdir.Count > 0;
                // Expense shares the payment file list because no EXPENSE folder is created on
                // load.
                btnExpense.Enabled = lstPaymentdir.Count > 0;
                btnVendorCredit.Enabled = lstVendorCreditdir.Count > 0;
                btnConsumption.Enabled = lstConsumptiondir.Count > 0;
            }
        }

        private void rbtnTally_CheckedChanged(object sender, EventArgs e)
        {
            SetButtonAction();
        }

        private void chkFromJournal_CheckedChanged(object sender, EventArgs e)
        {
            SetButtonAction();
        }

        /// <summary>
        /// Writes each table to "&lt;TableName&gt;.xls" in SaveFolder and offers to open the folder
        /// afterwards. The default empty SaveFolder never exists, so callers that omit it always
        /// get the folder picker. Cancelling the picker exports nothing.
        /// </summary>
        public void ExportData(List<DataTable> lstdtDatatable, string SaveFolder = "")
        {
            Cursor = Cursors.WaitCursor;
            if (!System.IO.Directory.Exists(SaveFolder))
            {
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                fbd.ShowNewFolderButton = true;
                fbd.Description = "Select Path to Export Data...";
                if (fbd.ShowDialog() == DialogResult.OK)
                    SaveFolder = fbd.SelectedPath;
                else
                {
                    Cursor = Cursors.Default;
                    return;
                }
            }

            int ExportFileCounter = 0;
            string msg = "";
            string lblfilename = "";
            // Tables are written in list order. A failure in ExportToExcel stops the loop, leaving
            // earlier files written and later ones unwritten.
            foreach (DataTable dtdatatable in lstdtDatatable)
            {
                string WorkSheetName = dtdatatable.TableName;

                //File Already exist check - Start
                if (System.IO.File.Exists(SaveFolder + "/" + WorkSheetName + ".xls"))
                {
                    msg = "File Named \"" + SaveFolder + "\\" + WorkSheetName + ".xls\"" + " already Exist. \nDo you want to Overwrite?";
                    // Answering No skips only this table; the remaining tables are still exported.
                    if (MessageBox.Show(msg, "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        Cursor = Cursors.Default;
                        continue;
                    }
                    else
                    {
                        try
                        {
                            System.IO.File.Delete(SaveFolder + "/" + WorkSheetName + ".xls");
                        }
                        catch(System.Exception ex)
                        {
                            // Retry restarts the whole export with the same folder, so tables
                            // already written are found again and their overwrite prompts appear a
                            // second time. Cancel abandons all remaining tables.
                            if (MessageBox.Show(ex.Message + "\n Please close the file and try again.", "Confirm Retry", MessageBoxButtons.RetryCancel, MessageBoxIcon.Question) == DialogResult.Retry)
                            {
                                ExportData(lstdtDatatable, SaveFolder);
                                return;
                            }
                            else
                            {
                                Cursor = Cursors.Default;
                                MessageBox.Show(ex.Message);
                                return;
                            }
                        }
                    }
                }
                //File Already exist check - End

                lblfilename = WorkSheetName;
                string errMsg = "";
                // ExportToExcel reports failure by returning false and filling errMsg, which is
                // shown as is.
                if (!ZALDENO.BU.ExportToExcel(lblfilename, SaveFolder, dtdatatable, ref errMsg))
                {
                    MessageBox.Show(errMsg, "Append to Excel", MessageBoxButtons.OK);
                    Cursor = Cursors.Default;
                    return;
                }
                ExportFileCounter = ExportFileCounter + 1;
            }
            // When every table was skipped, no success prompt is shown.
            if (ExportFileCounter == 0)
                return;

            // A single file is named in full. With several files only the folder is shown, because
            // lblfilename holds just the last table's name.
            if (ExportFileCounter == 1)
                msg = "File saved to : " + SaveFolder + "\\" + lblfilename + ".xls \nDo you want to open folder location?";
            else
                msg = "File saved to : " + SaveFolder + "" + "\nDo you want to open folder location?";

            if (MessageBox.Show(msg, "Export Successfully", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
            {
                // Opens Explorer from the WINDIR directory with the save folder as its argument,
                // so the folder opens in a new window.
                var winDir = Environment.GetEnvironmentVariable("WINDIR");
                Process prc = new Process();
                prc.StartInfo.FileName = winDir + @"\explorer.exe";
                prc.StartInfo.Arguments = SaveFolder;
                prc.Start();
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Loads the account masters from Tally or from the accounts XML folder, depending on
        /// rbtnFromTally. A non-empty errMsg aborts the export and is shown with the returned file
        /// label as its caption.
        /// </summary>
        private void btnExportContacts_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            string errMsg = "";

            string lblFileName = "";

            ZALDENO.Tally.ENVELOPE objAllMaster =
                GetEnvelopeData(rbtnFromTally.Checked, "", AccountFolderName, "List of Accounts", null, null, ref lblFileName, ref errMsg);
            if (!Validation.zIsNullOrEmpty(errMsg))
            {
                MessageBox.Show(errMsg, lblFileName, MessageBoxButtons.OK);
                Cursor = Cursors.Default;
                return;
            }

            DataTable dtContacts = GetContacts(objAllMaster);
            List<DataTable> lstdtDatatable = new List<DataTable>();
            lstdtDatatable.Add(dtContacts);

            // No folder is passed, so the user is always asked where to save.
            ExportData(lstdtDatatable);
            // Forces a collection after the envelope and table go out of scope, since the master
            // data can be large.
            GC.Collect();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// The column order here fixes the column layout of the exported sheet. Only some columns
        /// are filled; the rest stay empty.
        /// </summary>
        private DataTable GetContacts(ZALDENO.Tally.ENVELOPE objAllMaster)
        {
            DataTable dtContact = new DataTable();
            dtContact.Columns.Add("Display Name");
            dtContact.Columns.Add("Source Of Supply");
            dtContact.Columns.Add("Currency Code");
            dtContact.Columns.Add("Company Name");
            dtContact.Columns.Add("Salutation");
            dtContact.Columns.Add("First Name");
            dtContact.Columns.Add("Last Name");
            dtContact.Columns.Add("EmailID");
            dtContact.Columns.Add("Mobile");
            dtContact.Columns.Add("Phone");
            dtContact.Columns.Add("Facebook");
            dtContact.Columns.Add("Twitter");
            dtContact.Columns.Add("Notes");
            dtContact.Columns.Add("Website");
            dtContact.Columns.Add("GST Treatment");
            dtContact.Columns.Add("GST Identification Number(GSTIN)");
            dtContact.Columns.Add("PAN Number");
            dtContact.Columns.Add("Billing Attention");
            dtContact.Columns.Add("Billing Address");
            dtContact.Columns.Add("Billing Street2");
            dtContact.Columns.Add("Billing City");
            dtContact.Columns.Add("Billing State");
            dtContact.Columns.Add("Billing Country");
            dtContact.Columns.Add("Billing Code");
            dtContact.Columns.Add("Billing Fax");
            dtContact.Columns.Add("Shipping Attention");
            dtContact.Columns.Add("Shipping Address");
            dtContact.Columns.Add("Shipping Street2");
            dtContact.Columns.Add("Shipping City");
            dtContact.Columns.Add("Shipping State");
            dtContact.Columns.Add("Shipping Country");
            dtContact.Columns.Add("Shipping Code");
            dtContact.Columns.Add("Shipping Fax");
            dtContact.Columns.Add("Parent");
            dtContact.Columns.Add("Contact");
            dtContact.Columns.Add("Debit");
            dtContact.Columns.Add("Credit");
            dtContact.Columns.Add("Opening Balance");
            dtContact.Columns.Add("Debit or Credit");

            lstTALLYMESSAGEAll = objAllMaster.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE;
            // Because && binds tighter than ||, a message qualifies either when its single LEDGER
            // sits directly under Sundry Debtors or Sundry Creditors, or when any entry of its
            // group list does. Each chosen message therefore has a non-null LEDGER or lstGROUP,
            // which the walk below relies on.
            var lstLedgerGroup = lstTALLYMESSAGEAll.Where(o => o.LEDGER != null && (o.LEDGER.PARENT == "Sundry Debtors" || o.LEDGER.PARENT == "Sundry Creditors") || (o.lstGROUP != null && o.lstGROUP.Where(d => d.PARENT == "Sundry Debtors" || d.PARENT == "Sundry Creditors").ToList().Count > 0)).ToList();
            lstFullLedgerName = new List<string>();
            lstToDataTableContact(lstLedgerGroup, ref dtContact);
            dtContact.TableName = "Contacts";
            return dtContact;
        }

        /// <summary>
        /// Walks the group tree below the debtor and creditor groups and adds a row only for leaf
        /// entries, meaning entries that nothing else names as its parent. An entry with children
        /// is replaced by a recursive call over those children.
        /// </summary>
        private void lstToDataTableContact(List<ZALDENO.Tally.TALLYMESSAGE> lstLedgerGroup, ref DataTable dtContact)
        {
            foreach (var objLedgerGroup in lstLedgerGroup)
            {
                // A message carries either one LEDGER or a list of group entries of the same type,
                // so both are handled as one list.
                List<ZALDENO.Tally.LEDGER> lstZALDENOLedger = new List<ZALDENO.Tally.LEDGER>();
                if (objLedgerGroup.LEDGER != null)
                    lstZALDENOLedger.Add(objLedgerGroup.LEDGER);
                else
                    lstZALDENOLedger = objLedgerGroup.lstGROUP;

                foreach (var objSubLedger in lstZALDENOLedger)
                {
                    // The top groups themselves are never written as contacts; only what lies
                    // beneath them is.
                    if (objSubLedger.NAME == "Sundry Debtors" || objSubLedger.NAME == "Sundry Creditors")
                        continue;

                    // The key is a plain concatenation, so "ABC" under "Sundry Debtors" becomes
                    // "ABCSundry Debtors". An entry reached twice, for example once as a message
                    // of its own and once through its parent's children, is written once.
                    string fullname = objSubLedger.NAME + objSubLedger.PARENT;
                    if (!lstFullLedgerName.Contains(fullname))
                        lstFullLedgerName.Add(fullname);
                    else
                        continue;

                    var lstTallyEnvelopeGroup = new List<ZALDENO.Tally.TALLYMESSAGE>();
                    // Looks for children only when an entry is not its own parent, so a
                    // self-parented entry cannot recurse into itself forever.
                    if (objSubLedger.NAME != objSubLedger.PARENT)
                        lstTallyEnvelopeGroup = lstTALLYMESSAGEAll.Where(o => (o.lstGROUP != null && o.lstGROUP.Where(g => g.PARENT == objSubLedger.NAME).ToList().Count > 0) || (o.LEDGER != null && o.LEDGER.PARENT == objSubLedger.NAME)).ToList();

                    // Example: group "North" sits under Sundry Debtors and ledger "XYZ" has parent
                    // "North". "North" has a child, so it writes no row and recurses, and "XYZ"
                    // becomes a row with Parent "North".
                    if (lstTallyEnvelopeGroup.Count > 0)
                    {
                        lstToDataTableContact(lstTallyEnvelopeGroup, ref dtContact);
                        continue;
                    }

                    DataRow dr = dtContact.NewRow();
                    dr["Display Name"] = objSubLedger.NAME;

                    // When no party GSTIN is set, it is taken from the first GST registration
                    // entry. The value is written back onto the ledger so the GST treatment and
                    // GSTIN columns below both see it.
                    if (Validation.zIsNullOrEmpty(objSubLedger.PARTYGSTIN) && objSubLedger.LEDGSTREGDETAILS_LIST.Count > 0 && !Validation.zIsNullOrEmpty(objSubLedger.LEDGSTREGDETAILS_LIST[0].GSTIN))
                    {
                        objSubLedger.PARTYGSTIN = objSubLedger.LEDGSTREGDETAILS_LIST[0].GSTIN;
                    }
                    try
                    {
                        // The state comes first from the ledger's state name matched against the
                        // eGSTState descriptions. If that throws, the state falls back to the
                        // first two digits of a 15-character GSTIN cast to eGSTState. For example,
                        // a GSTIN beginning "27" gives the name of the member with value 27. If
                        // neither works the cell stays empty.
                        dr["Source Of Supply"] = ZALDENO.BU.GetEnumFromDescription<ZALDENO.eGSTState>(objSubLedger.LEDSTATENAME);
                    }
                    catch
                    {
                        if (objSubLedger.PARTYGSTIN != null && objSubLedger.PARTYGSTIN.Length == 15 && Validation.zToInt(objSubLedger.PARTYGSTIN.Substring(0, 2)) != null)
                            dr["Source Of Supply"] = ((ZALDENO.eGSTState)Validation.zToInt(objSubLedger.PARTYGSTIN.Substring(0, 2)).Value).ToString();
                    }
                    dr["Currency Code"] = "";
                    dr["Company Name"] = objSubLedger.NAME;

                    if (!Validation.zIsNullOrEmpty(objSubLedger.LEDGERCONTACT))
                    {
                        //Salutation
                        if (objSubLedger.LEDGERCONTACT.ToLower().StartsWith("mr."))
                            dr["Salutation"] = "Mr.";
                        else if (objSubLedger.LEDGERCONTACT.ToLower().StartsWith("mrs."))
                            dr["Salutation"] = "Mrs.";
                        else if (objSubLedger.LEDGERCONTACT.ToLower().StartsWith("ms."))
                            dr["Salutation"] = "Ms.";
                        else if (objSubLedger.LEDGERCONTACT.ToLower().StartsWith("miss."))
                            dr["Salutation"] = "Miss.";
                        else if (objSubLedger.LEDGERCONTACT.ToLower().StartsWith("dr."))
                            dr["Salutation"] = "Dr.";

                        //Name or Contact 
                        if (Validation.zIsNullOrEmpty(dr["Salutation"]))
                            dr["First Name"] = objSubLedger.LEDGERCONTACT;
                        else
                            dr["First Name"] = Regex.Replace(objSubLedger.LEDGERCONTACT, "^" + Regex.Escape(dr["Salutation"].ToString()), "", RegexOptions.IgnoreCase);
                    }

                    dr["Last Name"] = "";
                    dr["EmailID"] = objSubLedger.EMAIL;
                    // Any "+" is removed from mobile and phone numbers, while other characters are
                    // kept.
                    dr["Mobile"] = objSubLedger.LEDGERMOBILE != null ? objSubLedger.LEDGERMOBILE.Replace("+", "") : "";
                    dr["Phone"] = objSubLedger.LEDGERPHONE != null ? objSubLedger.LEDGERPHONE.Replace("+", "") : "";
                    dr["GST Treatment"] = TU.GetGSTTreatmentTallytoZB(objSubLedger.GSTREGISTRATIONTYPE, objSubLedger.PARTYGSTIN);
                    dr["GST Identification Number(GSTIN)"] = objSubLedger.PARTYGSTIN;
                    dr["PAN Number"] = objSubLedger.INCOMETAXNUMBER;
                    dr["Parent"] = objSubLedger.PARENT;
                    dr["Contact"] = GetContactType(objSubLedger);

                    // The address comes from the first of four sources present: the current
                    // address list, the old list, the first multi-address entry, then the first
                    // mailing-details entry. Every line is followed by a comma.
                    dr["Billing Address"] = "";
                    if (objSubLedger.ADDRESS_LIST != null)
                    {
                        foreach (var str in objSubLedger.ADDRESS_LIST.lstADDRESS)
                            dr["Billing Address"] += str + ",";
                    }
                    else if (objSubLedger.OLDADDRESS_LIST != null)
                    {
                        foreach (var str in objSubLedger.OLDADDRESS_LIST.lstADDRESS)
                            dr["Billing Address"] += str + ",";
                    }
                    else if (objSubLedger.LEDMULTIADDRESSLIST_LIST != null && objSubLedger.LEDMULTIADDRESSLIST_LIST.Count > 0 && !Validation.zIsNullOrEmpty(objSubLedger.LEDMULTIADDRESSLIST_LIST[0].ADDRESS_LIST) && !Validation.zIsNullOrEmpty(objSubLedger.LEDMULTIADDRESSLIST_LIST[0].ADDRESS_LIST.lstADDRESS))
                    {
                        foreach (var str in objSubLedger.LEDMULTIADDRESSLIST_LIST[0].ADDRESS_LIST.lstADDRESS)
                            dr["Billing Address"] += str + ",";
                    }
                    else if (objSubLedger.LEDMAILINGDETAILS_LIST != null && objSubLedger.LEDMAILINGDETAILS_LIST.Count > 0 && !Validation.zIsNullOrEmpty(objSubLedger.LEDMAILINGDETAILS_LIST[0].ADDRESS_LIST) && !Validation.zIsNullOrEmpty(objSubLedger.LEDMAILINGDETAILS_LIST[0].ADDRESS_LIST.lstADDRESS))
                    {
                        foreach (var str in objSubLedger.LEDMAILINGDETAILS_LIST[0].ADDRESS_LIST.lstADDRESS)
                            dr["Billing Address"] += str + ",";
                    }

                    // A single pass collapses ",," pairs, so lines "A", "", "B" give "A,,B," and
                    // then "A,B,". The trailing comma remains.
                    dr["Billing Address"] = dr["Billing Address"].ToString().Replace(",,", ",");
                    // State, country and PIN code each fall back to their OLD* fields when empty.
                    // The chosen value is also stored back onto the ledger.
                    dr["Billing State"] = objSubLedger.LEDSTATENAME = Validation.zIsNullOrEmpty(objSubLedger.LEDSTATENAME) ? objSubLedger.OLDLEDSTATENAME : objSubLedger.LEDSTATENAME;
                    dr["Billing Country"] = objSubLedger.COUNTRYNAME = Validation.zIsNullOrEmpty(objSubLedger.COUNTRYNAME) ? objSubLedger.OLDCOUNTRYNAME : objSubLedger.COUNTRYNAME;
                    dr["Billing Code"] = objSubLedger.PINCODE = Validation.zIsNullOrEmpty(objSubLedger.PINCODE) ? objSubLedger.OLDPINCODE : objSubLedger.PINCODE;

                    // Shipping address, state, country and code are copied from the billing
                    // values.
                    dr["Shipping Address"] = dr["Billing Address"];
                    dr["Shipping State"] = dr["Billing State"];
                    dr["Shipping Country"] = dr["Billing Country"];
                    dr["Shipping Code"] = dr["Billing Code"];

                    if (!Validation.zIsNullOrEmpty(objSubLedger.OPENINGBALANCE))
                    {
                        try
                        {
                            double u = 1;
                            string c = "";
                            // The unit and currency outputs from the overseas-format parse are not
                            // used; only the returned amount text is. A "Rs." prefix is then
                            // stripped.
                            string ob = TU.GetAmountFromOverseasFormat(objSubLedger.OPENINGBALANCE, ref u, ref c);
                            ob = ob.Replace("Rs.", "");
                            string openingbalance = "";
                            try
                            {
                                // A "-" anywhere in the text marks the balance as negative. If the
                                // remaining non-letter text does not parse as a number, the raw
                                // text is kept as the balance.
                                double ops = ob.Contains("-") ? Validation.zToDouble(Validation.zStringToNonLetter(ob)).Value * (-1) : Validation.zToDouble(Validation.zStringToNonLetter(ob)).Value;
                                openingbalance = ops.ToString();
                            }
                            catch
                            {
                                openingbalance = ob;
                            }
                            dr["Opening Balance"] = openingbalance;
                            // A "-" balance goes into Debit with every "-" removed; any other
                            // balance goes into Credit as is. If parsing throws, the balance
                            // columns stay empty but the row is still added below.
                            if (ob.Contains("-"))
                            {
                                dr["Debit"] = openingbalance.Replace("-", "");
                                dr["Debit or Credit"] = "Debit";
                            }
                            else
                            {
                                dr["Credit"] = openingbalance;
                                dr["Debit or Credit"] = "Credit";
                            }
                        }
                        catch
                        {
                            // ignored
                        }
                    }
                    dtContact.Rows.Add(dr);
                }
            }
        }

        /// <summary>
        /// Classifies a ledger by climbing its parent chain. A parent whose name contains "debtors"
        /// gives Customer and one containing "creditors" gives Vendor, both case-insensitive.
        /// Otherwise the message defining that parent is looked up and the search repeats on it.
        /// </summary>
        private string GetContactType(ZALDENO.Tally.LEDGER objLedger)
        {
            if (!Validation.zIsNullOrEmpty(objLedger.PARENT))
            {
                if (objLedger.PARENT.ToLower().Contains("debtors"))
                    return "Customer";
                else if (objLedger.PARENT.ToLower().Contains("creditors"))
                    return "Vendor";
                else
                {
                    // Example: "XYZ" has parent "North", which has no keyword, so the entry named
                    // "North" is found. Its parent "Sundry Debtors" then yields Customer. This
                    // search relies on lstTALLYMESSAGEAll having been set by GetContacts.
                    var lstTallyEnvelopeGroup = lstTALLYMESSAGEAll.Where(o => (o.lstGROUP != null && o.lstGROUP.Where(g => g.NAME == objLedger.PARENT).ToList().Count > 0) || (o.LEDGER != null && o.LEDGER.NAME == objLedger.PARENT)).ToList();
                    if (lstTallyEnvelopeGroup.Count > 0)
                    {
                        ZALDENO.Tally.LEDGER member = new ZALDENO.Tally.LEDGER();
                        // A matched group message is represented by its first group entry.
                        if (lstTallyEnvelopeGroup[0].LEDGER != null)
                            member = lstTallyEnvelopeGroup[0].LEDGER;
                        else
                            member = lstTallyEnvelopeGroup[0].lstGROUP[0];

                        return GetContactType(member);
                    }
                }
            }
            // An empty parent, or a parent found nowhere in the messages, yields an empty contact
            // type.
            return "";
        }

        /// <summary>
        /// Loads the same account masters as the contacts export, using the same source choice and
        /// error handling. The result is passed to GetAccounts instead, and the user again picks
        /// the save folder.
        /// </summary>
        private void btnChartofAccount_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            string errMsg = "";
            string lblfilename = "";

            ZALDENO.Tally.ENVELOPE objAllMaster =
                GetEnvelopeData(rbtnFromTally.Checked, "", AccountFolderName, "List of Accounts", null, null, ref lblfilename, ref errMsg);
            if (!Validation.zIsNullOrEmpty(errMsg))
            {
                MessageBox.Show(errMsg, lblfilename, MessageBoxButtons.OK);
                Cursor = Cursors.Default;
                return;
            }

            DataTable dtContacts = GetAccounts(objAllMaster);
            List<DataTable> lstdtDatatable = new List<DataTable>();
            lstdtDatatable.Add(dtContacts);

            ExportData(lstdtDatatable);
            Cursor = Cursors.Default;
        }
    }
}
