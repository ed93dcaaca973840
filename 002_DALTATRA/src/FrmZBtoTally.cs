/*
 * Loads vouchers for the selected organisation from the source API into a grid, then exports the
 * ticked rows one by one, either to Tally or into a single XML file. btnImportFromZB_Click builds
 * one DataTable from every ticked voucher type and binds it to dgvInvoice. The grid's Select,
 * TallyStatus and ActionInTally columns are then the shared state that CriteriaSelect,
 * RepaintGrid, SetTotalCount and the export workers all read and write. ExportToTallyOrXML starts
 * a background loop, ExportToTally, which starts up to MaxThread worker threads
 * (ExportToTallyThread). Each worker writes its result back through Invoke and advances the stored
 * last-sync date. The envelope fields cache Tally vouchers per type: FetchFromTally fills them,
 * and both the import and the export read them.
 */
using TU = DALTATRA.AppHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Utility;

namespace DALTATRA
{
    public partial class FrmZBtoTally : BasePage
    {
        #region Global Variable

        /// <summary>
        /// Highest voucher date or modification time among successful exports in the current run;
        /// reset to the From date at each start and saved through TU.SetLastSyncDate.
        /// </summary>
        DateTime LastModifiedTime;
        /// <summary>
        /// Keys of the organisation and branch currently chosen in cmbOrg and cmbBranch. An empty
        /// BranchId means no branch filter is sent to the API.
        /// </summary>
        string OrgId = "", BranchId = "";
        string ZohoAPITitle = TU.GetZohoAPITitle();
        /// <summary>
        /// Upper bound on concurrent ExportToTallyThread workers. frmInvoice_Load lowers it to 1
        /// for the books app, and it also scales the final wait in ExportToTally.
        /// </summary>
        int MaxThread = 5;

        /// <summary>
        /// Idle captions of the two export buttons. While a run is in progress the active button
        /// reads "Stop Exporting", and the button text is the flag that starts and stops a run.
        /// </summary>
        string ExportToTallybtnText = "Export To Tally";
        string ExportToXmlbtnText = "Export To XML";
        /// <summary>
        /// The XML export chooses the folder and file before the run, and ExportToTally writes the
        /// file after all workers finish.
        /// </summary>
        string ExportToXmlSaveFolderPath = "";
        string ExportToXmlSaveFilePath = "";
        /// <summary>
        /// Cached Tally vouchers, one envelope per voucher group, handed to TU.GetTallyGUID and
        /// TU.GetTallyVoucher. GetTallyTransENVELOPE and SetTallyTransENVELOPE map voucher types
        /// onto these fields.
        /// </summary>
        ZALDENO.Tally.ENVELOPE objENVELOPEPurchase = new ZALDENO.Tally.ENVELOPE();

        ZALDENO.Tally.ENVELOPE objENVELOPESales = new ZALDENO.Tally.ENVELOPE();

        ZALDENO.Tally.ENVELOPE objENVELOPECreditNote = new ZALDENO.Tally.ENVELOPE();

        ZALDENO.Tally.ENVELOPE objENVELOPEReceipt = new ZALDENO.Tally.ENVELOPE();

        ZALDENO.Tally.ENVELOPE objENVELOPEPayment = new ZALDENO.Tally.ENVELOPE();

        ZALDENO.Tally.ENVELOPE objENVELOPEVendorCredit = new ZALDENO.Tally.ENVELOPE();

        ZALDENO.Tally.ENVELOPE objENVELOPEJournal = new ZALDENO.Tally.ENVELOPE();

        /// <summary>
        /// Run counters. Selected is the number of ticked rows, Started counts workers launched and
        /// Imported counts workers finished. The waiting loop in ExportToTally uses Started against
        /// Imported, and the progress bar uses Imported against Selected.
        /// </summary>
        int Selected = 0, Started = 0, Imported = 0, SuccessCount = 0, FailCount = 0;
        /// <summary>
        /// Distinct LINEERROR texts seen in the current export run, seeded with All, Any and Blank,
        /// and later bound to cmbTallyStatus.
        /// </summary>
        List<string> lstTallyStatus = new List<string>();
        DateTime dtStart = DateTime.Now;
        /// <summary>
        /// Number of live ExportToTallyThread workers; ExportToTally polls it to stay within
        /// MaxThread.
        /// </summary>
        int RunningThread = 0;
        /// <summary>
        /// Time of the last full grid repaint, used to throttle RepaintGrid to at most one pass
        /// every two seconds.
        /// </summary>
        DateTime LastRepaint = DateTime.Now;
        #endregion

        #region frmInvoice_Load
        public FrmZBtoTally()
        {
            InitializeComponent();
        }

        private void frmInvoice_Load(object sender, EventArgs e)
        {
            // Captions are built from ZohoAPITitle, so the form reads correctly for whichever
            // source app TU reports.
            Text = ZohoAPITitle + " to Tally";
            btnImportFromZB.Text = "Import From " + ZohoAPITitle;
            // LoadOrg must run first: LoadBranches filters branches by the OrgId that LoadOrg
            // sets.
            LoadOrg();
            LoadBranches();
            // Each system setting is read in its own try block, so a missing or unparsable value
            // leaves TU's current setting in place and does not stop the others from loading.
            try
            {
                TU.IsMigrateContactOpening = Convert.ToBoolean(TU.GetSysValue(ZALDENO.CS.SysMigrateContactOpening));
            }
            catch { }

            try
            {
                TU.ZohoApp = (ZALDENO.eZohoApp)Convert.ToInt32(TU.GetSysValue(ZALDENO.CS.SysZohoApp));
            }
            catch { }
            try 
            {
                TU.eKeepSeparateInputOutputGST = (ZALDENO.eYesNo)Convert.ToInt32(TU.GetSysValue(ZALDENO.CS.KeepSeparateInputOutputGST));
            }
            catch { }

            // The books app gets a single export worker and every other app gets five, which also
            // fixes the final wait in ExportToTally at 8 or 40 seconds.
            MaxThread = TU.ZohoApp == ZALDENO.eZohoApp.books ? 1 : 5;
            // In development mode the date range is fixed and the journal, expense and
            // fund-transfer boxes are cleared. Otherwise the range runs from the last stored sync
            // date up to today.
            if (ZALDENO.BU.IsDevelopeMode.Value)
            {
                this.dtpFromDate.Value = new DateTime(2020, 04, 01);
                this.dtpToDate.Value = new DateTime(2020, 04, 05);
                chkJournals.Checked = chkExpenses.Checked = chkFundTrans.Checked = false;
            }
            else
            {
                this.dtpFromDate.Value = TU.GetLastSyncDate();
                this.dtpToDate.Value = DateTime.Today;

            }
            // Sets both combos to All, so every row passes the Tally status and action criteria
            // until the user narrows them.
            lblMessage.Text = "";
            cmbActionInTally.Text = "All";
            cmbTallyStatus.Text = "All";
            // Called by hand so the "Select To Migrate" boxes start out mirroring the "Select To
            // Fetch" boxes set above.
            chkFilter_CheckedChanged(null, null);
            tmrMaximizeForm.Start();
        }

        /// <summary>
        /// TU.SetOrgComboBox fills cmbOrg by reference, and the chosen organisation's value becomes
        /// OrgId.
        /// </summary>
        private void LoadOrg()
        {
            TU.SetOrgComboBox(ref cmbOrg);
            OrgId = cmbOrg.SelectedValue.ToString();

        }

        /// <summary>
        /// Branches come from TU.objOrgAuth.lstZohoBranches for the current OrgId. The combo is
        /// bound and enabled only when there are two or more. With zero or one branch, BranchId
        /// stays empty and imports are not narrowed by branch.
        /// </summary>
        private void LoadBranches()
        {
            List<ZALDENO.ZOHO.Branches> lstBranches = TU.objOrgAuth.lstZohoBranches.Where(o => o.OrganizationId == OrgId).ToList();
            cmbBranch.Enabled = lstBranches.Count > 1;
            BranchId = "";
            if (lstBranches.Count > 1)
            {
                cmbBranch.DataSource = lstBranches;
                cmbBranch.ValueMember = ZALDENO.CS.branch_id;
                cmbBranch.DisplayMember = ZALDENO.CS.branch_name;
                // A failed read of SelectedValue is ignored and leaves BranchId empty.
                try
                {
                    BranchId = cmbBranch.SelectedValue.ToString();
                }
                catch { }
            }
        }
        #endregion

        #region btnInvoices_Click
        /// <summary>
        /// Fetches every ticked voucher type for the date range or search text, merges them into
        /// one table sorted by date, adds the working columns, optionally marks each row Create or
        /// Alter against Tally, and binds the result to the grid.
        /// </summary>
        private void btnImportFromZB_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            lblMessage.Text = "Fetching Tally Data...";

            // When "Check Action in Tally" is ticked, a fresh Tally fetch runs first. If it fails
            // (for example the wrong company is open), the import stops before the grid is
            // touched.
            if (chkCheckActioninTally.Checked && !FetchFromTally(true))
            {
                this.Cursor = Cursors.Default;
                return;
            }

            pbImported.Style = ProgressBarStyle.Marquee;
            // The data source is dropped and every column removed, so no column order or
            // visibility from the previous import carries over.
            dgvInvoice.DataSource = null;
            while (dgvInvoice.Columns.Count > 0) dgvInvoice.Columns.RemoveAt(0);

            lblMessage.Text = "Fetching " + ZohoAPITitle + " Data...";
            // All list requests share this parameter object. The journal and fund-transfer
            // branches copy it before changing it, so their edits don't leak into the other
            // requests.
            ZALDENO.ZOHO.ZPara objZPara = new ZALDENO.ZOHO.ZPara()
            {
                sort_order = "D"
            };
            // Without search text the API is filtered by branch and by either modification time or
            // voucher date. With search text only the text and sort column are sent, and dates and
            // branch are applied locally further down.
            if (string.IsNullOrEmpty(txtSearch.Text))
            {
                if (!Validation.zIsNullOrEmpty(BranchId)) objZPara.branch_ids = BranchId;
                if (rbtnModificationDate.Checked)
                {
                    objZPara.LastModifiedTimeFrom = dtpFromDate.Value;
                    // One day is added so vouchers modified at any time on the To day fall inside
                    // the range.
                    objZPara.LastModifiedTimeTo = dtpToDate.Value.AddDays(1);
                }
                else
                {
                    objZPara.date_start = dtpFromDate.Value.ToString("yyyy-MM-dd");
                    objZPara.date_end = dtpToDate.Value.ToString("yyyy-MM-dd");
                    objZPara.sort_column = ZALDENO.CS.created_time;
                }
            }
            else
            {
                objZPara.search_text = txtSearch.Text;
                objZPara.sort_column = ZALDENO.CS.created_time;
            }


            DataTable dtZBData = new DataTable();
            if (chkBill.Checked)
            {
                // Bills whose status is void are dropped before the list is turned into rows of
                // type Purchase.
                ZALDENO.ZOHO.BillList objBillList = ZALDENO.ZU.GetList<ZALDENO.ZOHO.BillList>(objZPara, OrgId, false, "", TU.ZAuthToken, 0, 5000, TU.ZohoApp, true, TU.LoginClientId);
                if (Validation.zIsNullOrEmpty(objBillList.ErrorMessage))
                {
                    List<ZALDENO.ZOHO.Bill> lstBills = objBillList.bills.Where(o => o.status != "void").ToList();
                    dtZBData.Merge(TU.lsttoVoucherDt(lstBills, ZALDENO.eVoucherType.Purchase));
                }
                else MessageBox.Show(objBillList.ErrorMessage, "Get Bill Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (chkInvoice.Checked || chkDebitNote.Checked)
            {
                // A single invoice request serves both boxes and is split by type. Invoices and
                // bills of supply go under Sales, and debit notes are also converted with the
                // Sales voucher type. Void entries are excluded in both cases.
                ZALDENO.ZOHO.InvoicesList objInvoicesList = ZALDENO.ZU.GetList<ZALDENO.ZOHO.InvoicesList>(objZPara, OrgId, false, "", TU.ZAuthToken, 0, 5000, TU.ZohoApp, true, TU.LoginClientId);
                if (Validation.zIsNullOrEmpty(objInvoicesList.ErrorMessage))
                {
                    List<ZALDENO.ZOHO.Invoice> lstInvoice = objInvoicesList.invoices;
                    if (chkInvoice.Checked) dtZBData.Merge(TU.lsttoVoucherDt(lstInvoice.Where(o => (o.type == "invoice" || o.type == "bill_of_supply") && o.status != "void").ToList(), ZALDENO.eVoucherType.Sales));
                    if (chkDebitNote.Checked) dtZBData.Merge(TU.lsttoVoucherDt(lstInvoice.Where(o => o.type == "debit_note" && o.status != "void").ToList(), ZALDENO.eVoucherType.Sales));
                }
                else
                {
                    MessageBox.Show(objInvoicesList.ErrorMessage, "Get Invoice Data (" + TU.ZohoApp + "|" + TU.LoginClientId + "|" + TU.ZAuthToken + ")", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            if (chkReceipt.Checked)
            {
                ZALDENO.ZOHO.CustomerPaymentList objCustomerPaymentList = ZALDENO.ZU.GetList<ZALDENO.ZOHO.CustomerPaymentList>(objZPara, OrgId, false, "", TU.ZAuthToken, 0, 5000, TU.ZohoApp, true, TU.LoginClientId);
                if (Validation.zIsNullOrEmpty(objCustomerPaymentList.ErrorMessage)) dtZBData.Merge(TU.lsttoVoucherDt(objCustomerPaymentList.customerpayments, ZALDENO.eVoucherType.Receipt));
                else MessageBox.Show(objCustomerPaymentList.ErrorMessage, "Get Receipt Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (chkCreditNote.Checked)
            {
                ZALDENO.ZOHO.CreditNoteList objCreditNoteList = ZALDENO.ZU.GetList<ZALDENO.ZOHO.CreditNoteList>(objZPara, OrgId, false, "", TU.ZAuthToken, 0, 5000, TU.ZohoApp, true, TU.LoginClientId);
                if (Validation.zIsNullOrEmpty(objCreditNoteList.ErrorMessage)) dtZBData.Merge(TU.lsttoVoucherDt(objCreditNoteList.creditnotes, ZALDENO.eVoucherType.CreditNote));
                else MessageBox.Show(objCreditNoteList.ErrorMessage, "Get Credit Note Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (chkPayment.Checked)
            {
                ZALDENO.ZOHO.VendorPaymentList objVendorPayment = ZALDENO.ZU.GetList<ZALDENO.ZOHO.VendorPaymentList>(objZPara, OrgId, false, "", TU.ZAuthToken, 0, 5000, TU.ZohoApp, true, TU.LoginClientId);
                if (Validation.zIsNullOrEmpty(objVendorPayment.ErrorMessage)) dtZBData.Merge(TU.lsttoVoucherDt(objVendorPayment.vendorpayments, ZALDENO.eVoucherType.Payment));
                else MessageBox.Show(objVendorPayment.ErrorMessage, "Get Payment Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (chkVendorCredit.Checked)
            {
                ZALDENO.ZOHO.VendorCreditList objVendorCreditList = ZALDENO.ZU.GetList<ZALDENO.ZOHO.VendorCreditList>(objZPara, OrgId, false, "", TU.ZAuthToken, 0, 5000, TU.ZohoApp, true, TU.LoginClientId);
                if (Validation.zIsNullOrEmpty(objVendorCreditList.ErrorMessage)) dtZBData.Merge(TU.lsttoVoucherDt(objVendorCreditList.vendor_credits, ZALDENO.eVoucherType.VendorCredit));
                else MessageBox.Show(objVendorCreditList.ErrorMessage, "Get Vendor Credit Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (chkExpenses.Checked)
            {
                ZALDENO.ZOHO.ExpenseList objexpenses = ZALDENO.ZU.GetList<ZALDENO.ZOHO.ExpenseList>(objZPara, OrgId, false, "", TU.GetOrgAuthToken( ZALDENO.eZohoApp.invoices), 0, 5000, ZALDENO.eZohoApp.invoices, true, TU.LoginClientId); // at present expenses are working in invoice not in book 
                if (Validation.zIsNullOrEmpty(objexpenses.ErrorMessage))
                {
                    // Expense rows that come back without a voucher number column get one filled
                    // from ZID, so the shared VoucherNumber column used for Tally lookups and the
                    // fund-transfer select is never missing.
                    DataTable tempdt = TU.lsttoVoucherDt(objexpenses.expenses, ZALDENO.eVoucherType.Expense);
                    if (tempdt.Columns.Contains(ZALDENO.CS.ZID) && !tempdt.Columns.Contains(ZALDENO.CS.VoucherNumber))
                    {
                        tempdt.Columns.Add(ZALDENO.CS.VoucherNumber, typeof(string));
                        foreach (DataRow dr in tempdt.Rows)
                        {
                            dr[ZALDENO.CS.VoucherNumber] = dr[ZALDENO.CS.ZID];
                        }
                    }
                    dtZBData.Merge(tempdt);
                }
                else MessageBox.Show(objexpenses.ErrorMessage, "Get Expenses Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (chkJournals.Checked)
            {
                // The list calls for journals and bank transactions are given a voucher-date
                // range. When the user chose modification date, that range is moved into
                // date_start and date_end, so the From and To days are used as voucher dates
                // instead.
                ZALDENO.ZOHO.ZPara tempPara = ZALDENO.BU.CopyListOrObjectSerializable(objZPara);
                if (tempPara.LastModifiedTimeFrom.HasValue)
                {
                    tempPara.date_start = tempPara.LastModifiedTimeFrom.Value.ToString("yyyy-MM-dd");
                    tempPara.date_end = tempPara.LastModifiedTimeTo.Value.ToString("yyyy-MM-dd");
                    tempPara.LastModifiedTimeFrom = null;
                    tempPara.LastModifiedTimeTo = null;
                }
                tempPara.sort_column = ZALDENO.CS.journal_date;
                ZALDENO.ZOHO.JournalList objJournalList = ZALDENO.ZU.GetList<ZALDENO.ZOHO.JournalList>(tempPara, OrgId, false, "", TU.GetOrgAuthToken( ZALDENO.eZohoApp.invoices), 0, 5000, ZALDENO.eZohoApp.invoices, true, TU.LoginClientId); // at present journals are working in invoice not in book 
                if (Validation.zIsNullOrEmpty(objJournalList.ErrorMessage)) dtZBData.Merge(TU.lsttoVoucherDt(objJournalList.journals, ZALDENO.eVoucherType.Journal));
                else MessageBox.Show(objJournalList.ErrorMessage, "Get Journals Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (chkFundTrans.Checked)
            {
                ZALDENO.ZOHO.ZPara tempPara = ZALDENO.BU.CopyListOrObjectSerializable(objZPara);
                if (tempPara.LastModifiedTimeFrom.HasValue)
                {
                    tempPara.date_start = tempPara.LastModifiedTimeFrom.Value.ToString("yyyy-MM-dd");
                    tempPara.date_end = tempPara.LastModifiedTimeTo.Value.ToString("yyyy-MM-dd");
                    tempPara.LastModifiedTimeFrom = null;
                    tempPara.LastModifiedTimeTo = null;
                }
                tempPara.sort_column = ZALDENO.CS.date;

                // Bank transactions are fetched once per transaction type in this list, and all
                // results are merged into dtTrans. An error on one type is reported and the
                // remaining types are still fetched.
                List<string> lstTrans = new List<string>();
                lstTrans.Add("base_currency_adjustment");
                lstTrans.Add("card_payment");
                lstTrans.Add("deposit");
                lstTrans.Add("interest_income");
                lstTrans.Add("owner_contribution");
                lstTrans.Add("other_income");
                lstTrans.Add("owner_drawings");
                lstTrans.Add("transfer_fund");
                DataTable dtTrans = new DataTable();
                foreach (string transType in lstTrans)
                {
                    tempPara.transaction_type = transType;
                    ZALDENO.ZOHO.BankTransactionList objBankTransactionList = ZALDENO.ZU.GetList<ZALDENO.ZOHO.BankTransactionList>(tempPara, OrgId, false, "", TU.GetOrgAuthToken( ZALDENO.eZohoApp.invoices), 0, 5000, ZALDENO.eZohoApp.invoices, true, TU.LoginClientId); // at present bank transaction are retrieve from invoice app 
                    if (Validation.zIsNullOrEmpty(objBankTransactionList.ErrorMessage))
                    {
                        List<ZALDENO.ZOHO.BankTransaction> lstTransactionVoucher = objBankTransactionList.banktransactions;                        

                        DataTable tempdt = TU.lsttoVoucherDt(lstTransactionVoucher, ZALDENO.eVoucherType.FundTransfer);
                        if (tempdt.Columns.Contains(ZALDENO.CS.ZID) && !tempdt.Columns.Contains(ZALDENO.CS.VoucherNumber))
                        {
                            tempdt.Columns.Add(ZALDENO.CS.VoucherNumber, typeof(string));
                            foreach (DataRow dr in tempdt.Rows)
                            {
                                dr[ZALDENO.CS.VoucherNumber] = dr[ZALDENO.CS.ZID];
                            }
                        }
                        dtTrans.Merge(tempdt);
                    }
                    else MessageBox.Show(objBankTransactionList.ErrorMessage, "Error while feting " + transType, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if (dtTrans.Rows.Count > 0)
                {
                    // ToTable with distinct set to true keeps one row for each unique combination
                    // of these columns, so rows that differ only in other columns collapse into a
                    // single voucher row. Contact columns are re-added empty.
                    DataTable dtTransaction = dtTrans.DefaultView.ToTable(true, ZALDENO.CS.Reference,  ZALDENO.CS.Date, ZALDENO.CS.Status, ZALDENO.CS.ZID, ZALDENO.CS.VoucherType, ZALDENO.CS.VoucherNumber, ZALDENO.CS.Total);
                    dtTransaction.Columns.Add(ZALDENO.CS.ContactName);
                    dtTransaction.Columns.Add(ZALDENO.CS.ContactId);
                    foreach (DataRow dr in dtTransaction.Rows)
                    {
                        // Contact id and name are copied from the first source row with the same
                        // voucher number and ZID. Quotes are doubled so values containing an
                        // apostrophe don't break the filter expression.
                        DataRow[] result = dtTrans.Select(ZALDENO.CS.VoucherNumber + "='" + dr[ZALDENO.CS.VoucherNumber].ToString().Replace("'", "''") + "' AND " + ZALDENO.CS.ZID + "='" + dr[ZALDENO.CS.ZID].ToString().Replace("'", "''") + "'");
                        dr[ZALDENO.CS.ContactId] = result[0][ZALDENO.CS.ContactId];
                        dr[ZALDENO.CS.ContactName] = result[0][ZALDENO.CS.ContactName];
                    }
                    dtZBData.Merge(dtTransaction);
                }
            }

            // With search text the API ignored the date range and branch, so they are applied here
            // on the merged rows. When nothing matches, Clone keeps the columns with zero rows,
            // because CopyToDataTable throws on an empty array.
            if (!string.IsNullOrEmpty(txtSearch.Text) && dtZBData.Rows.Count > 0)
            {
                // Filtering by LastModified is used only when neither journals nor fund transfers
                // were fetched, since those lists were requested by voucher date.
                if (rbtnModificationDate.Checked && !chkJournals.Checked && !chkFundTrans.Checked)
                {
                    DataRow[] rows = dtZBData.Select(ZALDENO.CS.LastModified + " >= '" + dtpFromDate.Value + "' AND " + ZALDENO.CS.LastModified + " <= '" + dtpToDate.Value.AddDays(1) + "'");
                    dtZBData = rows.Length > 0 ? rows.CopyToDataTable() : dtZBData.Clone();
                }
                else
                {
                    DataRow[] rows = dtZBData.Select(ZALDENO.CS.Date + " >= '" + dtpFromDate.Value + "' AND " + ZALDENO.CS.Date + " <= '" + dtpToDate.Value + "'");
                    dtZBData = rows.Length > 0 ? rows.CopyToDataTable() : dtZBData.Clone();
                }

                // The branch filter compares the branch name text and is applied only when a
                // branch is chosen and the merged table has a branch name column.
                if (Validation.zIsSelect( cmbBranch) && !Validation.zIsNullOrEmpty(cmbBranch.Text) && dtZBData.Columns.Contains(ZALDENO.CS.BranchName))
                {
                    DataRow[] rows = dtZBData.Select(ZALDENO.CS.BranchName + " = '" + cmbBranch.Text.Replace("'", "''") + "'");
                    dtZBData = rows.Length > 0 ? rows.CopyToDataTable() : dtZBData.Clone();
                }
            }

            // When nothing is found, the message is cleared, the cursor and progress bar are
            // restored, and the grid is left empty.
            if (dtZBData.Rows.Count == 0)
            {
                MessageBox.Show("No Data Found For Selected Voucher Type And Date Range.", "Change Criteria", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetControlPropertyThreadSafe(lblMessage, "Text", "");
                this.Cursor = Cursors.Default;
                pbImported.Style = ProgressBarStyle.Continuous;
                return;
            }

            // Rows are sorted ascending by modification time or voucher date. If the LastModified
            // column is absent the select throws, and the fallback sorts by Date instead.
            try
            {
                dtZBData = dtZBData.Select("", rbtnModificationDate.Checked ? ZALDENO.CS.LastModified : ZALDENO.CS.Date).CopyToDataTable();
            }
            catch
            {
                dtZBData = dtZBData.Select("", ZALDENO.CS.Date).CopyToDataTable();
            }

            #region Add Columns

            // The working columns start as empty strings, so CriteriaSelect's Blank options match
            // rows that have not been checked or exported yet.
            DataColumn dc = new DataColumn(ZALDENO.CS.ActionInTally);
            dc.DefaultValue = ""; dtZBData.Columns.Add(dc);

            dtZBData.Columns.Add(ZALDENO.CS.Select, typeof(bool));

            DataColumn dc1 = new DataColumn(ZALDENO.CS.TallyStatus);
            dc1.DefaultValue = ""; dtZBData.Columns.Add(dc1);
            #endregion

            if (!dtZBData.Columns.Contains(ZALDENO.CS.Status)) dtZBData.Columns.Add(ZALDENO.CS.status); // ZALDENO.ZU.GetList not passing status in DT
            List<string> lstStatus = new List<string>(); // for status criteria combobox
            // en-US title casing turns a status such as "overdue" into "Overdue", so the grid and
            // the status list show the same spelling.
            System.Globalization.TextInfo textInfo = new System.Globalization.CultureInfo("en-US", false).TextInfo;
            cblZohoStatus.Items.Clear();
            // Run counters are reset because the grid rows they referred to have just been
            // replaced.
            Started = 0; Imported = 0;
            foreach (DataRow dr in dtZBData.Rows)
            {
                ZALDENO.eVoucherType VoucherType = ZALDENO.BUS.ToEnum<ZALDENO.eVoucherType>(dr[ZALDENO.CS.VoucherType].ToString());
                string VoucherNumber = dr[ZALDENO.CS.VoucherNumber].ToString();
                string VoucherContact = "";
                // Some voucher types have no contact column; for those the contact stays empty for
                // the Tally lookup.
                try { VoucherContact = dr[ZALDENO.CS.ContactName].ToString(); } catch { }
                // Every row starts ticked. Only the action check below can untick a row.
                dr[ZALDENO.CS.Select] = true;
                if (chkCheckActioninTally.Checked)
                {
                    ZALDENO.eVoucherType eVoucherTypeinTally = VoucherType;
                    // Expenses and fund transfers are looked up in Tally as Journal vouchers,
                    // which matches the journal envelope that GetTallyTransENVELOPE returns for
                    // them.
                    if (VoucherType == ZALDENO.eVoucherType.Expense || VoucherType == ZALDENO.eVoucherType.FundTransfer) eVoucherTypeinTally = ZALDENO.eVoucherType.Journal;
                    string GUIDinTally = TU.GetTallyGUID(GetTallyTransENVELOPE(VoucherType), VoucherContact, VoucherNumber, eVoucherTypeinTally, false, rbtnModificationDate.Checked);
                    // A GUID found in Tally means the voucher already exists there, so the row is
                    // unticked and marked Alter. Otherwise it is marked Create and stays ticked,
                    // which leaves only new vouchers selected by default.
                    if (GUIDinTally != string.Empty)
                    {
                        dr[ZALDENO.CS.Select] = false;
                        dr[ZALDENO.CS.ActionInTally] = ZALDENO.CS.Alter;
                    }
                    else
                    {
                        dr[ZALDENO.CS.ActionInTally] = ZALDENO.CS.Create;
                    }
                }

                // Status Value
                string sts = ZALDENO.CS.Blank;
                // An empty status leaves the cell as it is but lists CS.Blank in the status list,
                // and CriteriaSelect matches empty cells against that entry.
                if (!Validation.zIsNullOrEmpty(dr[ZALDENO.CS.Status].ToString()))
                {
                    sts = textInfo.ToTitleCase(dr[ZALDENO.CS.Status].ToString());
                    dr[ZALDENO.CS.Status] = sts;
                }

                // Load List status with Voucher
                if (!lstStatus.Contains(sts)) lstStatus.Add(sts);
            }

            try
            {
                dgvInvoice.DataSource = dtZBData;
            }
            catch { }

            try
            {
                // Not every voucher type supplies LastModified, so formatting that column may
                // fail; the failure is ignored.
                dgvInvoice.Columns[ZALDENO.CS.LastModified].DefaultCellStyle.Format = ZALDENO.CS.ddMMyyyyHHmmss;
            }
            catch { }

            dgvInvoice.Columns[ZALDENO.CS.ZID].Visible = false;
            try
            {
                dgvInvoice.Columns[ZALDENO.CS.ContactId].Visible = false;
            }
            catch { }

            // The Select tick box is moved to the front and TallyStatus next to it, so both stay
            // visible whatever order the merged columns arrived in.
            dgvInvoice.Columns[ZALDENO.CS.Select].DisplayIndex = 0;
            dgvInvoice.Columns[ZALDENO.CS.TallyStatus].DisplayIndex = 1;
            dgvInvoice.Columns[ZALDENO.CS.Status].DisplayIndex = 5;

            cblZohoStatus.Items.AddRange(lstStatus.ToArray());

            // When this changes the box, chkZBStatus_CheckedChanged ticks every status in the
            // freshly loaded list and reapplies the criteria.
            chkZBStatus.Checked = true;
            SetControlPropertyThreadSafe(lblMessage, "Text", "");
            // RepaintGrid returns early if it ran within the last two seconds.
            RepaintGrid();

            SetTotalCount();

            pbImported.Style = ProgressBarStyle.Continuous;
            this.Cursor = Cursors.Default;
        }
        #endregion

        #region Tally Env
        /// <summary>
        /// Maps a voucher type to its cached envelope. Debit notes share the vendor-credit
        /// envelope, and expenses and fund transfers share the journal envelope. Any other type
        /// gets a new empty envelope that is not kept.
        /// </summary>
        private ZALDENO.Tally.ENVELOPE GetTallyTransENVELOPE(ZALDENO.eVoucherType VoucherType)
        {
            if (VoucherType == ZALDENO.eVoucherType.Sales) return objENVELOPESales;
            if (VoucherType == ZALDENO.eVoucherType.Purchase) return objENVELOPEPurchase;
            if (VoucherType == ZALDENO.eVoucherType.CreditNote) return objENVELOPECreditNote;            
            if (VoucherType == ZALDENO.eVoucherType.Receipt) return objENVELOPEReceipt;
            if (VoucherType == ZALDENO.eVoucherType.Payment) return objENVELOPEPayment;
            if (VoucherType == ZALDENO.eVoucherType.VendorCredit || VoucherType == ZALDENO.eVoucherType.DebitNote) return objENVELOPEVendorCredit;
            if (VoucherType == ZALDENO.eVoucherType.Expense || VoucherType == ZALDENO.eVoucherType.Journal || VoucherType == ZALDENO.eVoucherType.FundTransfer) return objENVELOPEJournal;
            return new ZALDENO.Tally.ENVELOPE();
        }
        /// <summary>
        /// Stores a fetched envelope under the same grouping GetTallyTransENVELOPE reads from. A
        /// type outside these groups is silently not stored.
        /// </summary>
        private void SetTallyTransENVELOPE(ZALDENO.eVoucherType VoucherType, ZALDENO.Tally.ENVELOPE objENVELOPE)
        {
            if (VoucherType == ZALDENO.eVoucherType.Sales) objENVELOPESales = objENVELOPE;
            if (VoucherType == ZALDENO.eVoucherType.Purchase) objENVELOPEPurchase = objENVELOPE;
            if (VoucherType == ZALDENO.eVoucherType.CreditNote) objENVELOPECreditNote = objENVELOPE;            
            if (VoucherType == ZALDENO.eVoucherType.Receipt) objENVELOPEReceipt = objENVELOPE;
            if (VoucherType == ZALDENO.eVoucherType.Payment) objENVELOPEPayment = objENVELOPE;
            if (VoucherType == ZALDENO.eVoucherType.VendorCredit || VoucherType == ZALDENO.eVoucherType.DebitNote) objENVELOPEVendorCredit = objENVELOPE;
            if (VoucherType == ZALDENO.eVoucherType.Expense || VoucherType == ZALDENO.eVoucherType.Journal || VoucherType == ZALDENO.eVoucherType.FundTransfer) objENVELOPEJournal = objENVELOPE;
        }
        #endregion

        #region FetchFromTally
        /// <summary>
        /// Loads Tally vouchers of one type, one day at a time, and caches them for later GUID
        /// lookups and exports. It returns false only when Tally answers with an error response.
        /// With IsFetch false, an already filled cache is reused without a new request.
        /// </summary>
        private bool FetchFromTally(bool IsFetch)
        {
            // Development mode skips Tally and reports success, so imports and exports proceed
            // with whatever the envelopes hold.
            if (TU.IsDevelopeMode.Value) return true;
            DateTime dateFrom = dtpFromDate.Value, dateTo = dtpToDate.Value;
            if (rbtnModificationDate.Checked)  // as fetching from tally it's by the voucher date only not by the modified date.
                dateFrom = dateFrom.AddDays(-7);// hence add daays to fetch the vouchers of recently modified
            // One voucher type is fetched per call, namely the first ticked box in this order. For
            // example, with Sales Invoice and Purchase Bill both ticked, only the Sales envelope
            // is filled.
            ZALDENO.eVoucherType VoucherType = ZALDENO.eVoucherType.Sales;
            if (chkInvoice.Checked) VoucherType = ZALDENO.eVoucherType.Sales;
            else if (chkReceipt.Checked) VoucherType = ZALDENO.eVoucherType.Receipt;
            else if (chkCreditNote.Checked) VoucherType = ZALDENO.eVoucherType.CreditNote;
            else if (chkBill.Checked) VoucherType = ZALDENO.eVoucherType.Purchase;
            else if (chkPayment.Checked) VoucherType = ZALDENO.eVoucherType.Payment;
            else if (chkVendorCredit.Checked || chkDebitNote.Checked) VoucherType = ZALDENO.eVoucherType.VendorCredit;
            else if (chkJournals.Checked || chkExpenses.Checked || chkFundTrans.Checked) VoucherType = ZALDENO.eVoucherType.Journal;


            if (!IsFetch)
            {
                ZALDENO.Tally.ENVELOPE objENVELOPETemp = GetTallyTransENVELOPE(VoucherType);
                // A cache that already holds at least one message is kept as it is for an export,
                // so running workers keep using the same envelope.
                if (objENVELOPETemp.BODY != null && objENVELOPETemp.BODY.IMPORTDATA != null && objENVELOPETemp.BODY.IMPORTDATA.REQUESTDATA != null && objENVELOPETemp.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE != null && objENVELOPETemp.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE.Count > 0)
                {
                    // some thread is running and data is loaded but not set in grid cell so ideal process to fetch again from tally in backgournd 
                    return true;
                }
            }

            ZALDENO.Tally.ENVELOPE objENVELOPE = new ZALDENO.Tally.ENVELOPE();
            // One request is made per day, inclusive of both ends. For example, From the 10th to
            // the 12th by modification date starts seven days earlier, on the 3rd, which means ten
            // requests.
            for (DateTime dt = dateFrom; dt <= dateTo; dt = dt.AddDays(1))
            {
                ZALDENO.Tally.ENVELOPE objENVELOPETemp = TU.GetTallyVoucher(ZALDENO.BU.GetDescription(VoucherType), dt, dt);// convert date to Tally Date as fetching from tally it's by the voucher date only
                // A RESPONSE in the reply is treated as an error from Tally. The user is shown
                // LINEERROR, and the whole fetch is abandoned without updating the cache.
                if (objENVELOPETemp.RESPONSE != null) // select proper company
                {
                    MessageBox.Show("Please Select Proper Company In Your Tally Software.\nTally Error: " + objENVELOPETemp.RESPONSE.LINEERROR, "Select Company", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Cursor = Cursors.Default; return false;
                }

                // The first envelope that carries a BODY is adopted whole, and each later day's
                // messages are appended to its list. Until a BODY arrives, each new day's envelope
                // replaces the previous one.
                if (objENVELOPE.BODY == null) objENVELOPE = objENVELOPETemp;
                else objENVELOPE.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE.AddRange(objENVELOPETemp.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE);

            }
            SetTallyTransENVELOPE(VoucherType, objENVELOPE);
            return true;
        }
        #endregion
        #region Set Total and selected counting
        /// <summary>
        /// Counts rows whose Select cell is true, including rows hidden by CriteriaSelect, and
        /// writes that count and the total row count to the labels. Each cell is read through
        /// Invoke, so the method can be called from the export worker threads as well.
        /// </summary>
        private void SetTotalCount()
        {
            int SelectedCount = 0;
            foreach (DataGridViewRow dr in dgvInvoice.Rows)
            {
                this.Invoke(new Action(() =>
                {
                    if (Convert.ToBoolean(dr.Cells[ZALDENO.CS.Select].Value))
                    {
                        SelectedCount++;
                    }
                }));
            }
            SetControlPropertyThreadSafe(lblTotal, "Text", dgvInvoice.Rows.Count.ToString());
            SetControlPropertyThreadSafe(lblSelected, "Text", SelectedCount.ToString());
        }
        #endregion

        #region btnExportToTally_Click
        private void btnExportToTally_Click(object sender, EventArgs e)
        {
            // TU.IsExportToTally tells ExportToTallyOrXML, ExportToTally and ExportToTallyThread
            // which button and which result handling apply to this run.
            TU.IsExportToTally = true;
            ExportToTallyOrXML();
        }
        #endregion

        #region btnExportToXml_Click
        private void btnExportToXml_Click(object sender, EventArgs e)
        {
            TU.IsExportToTally = false; 
            // A new, empty XML export envelope is created for each run before the destination
            // folder is chosen.
            TU.EnvExportToXml = new ZALDENO.Tally.ENVELOPE();
            this.Cursor = Cursors.WaitCursor;
            string fileName = "ZBtoTally_Voucher.xml";
            FolderBrowserDialog SaveExlDlg = new FolderBrowserDialog();
            SaveExlDlg.ShowNewFolderButton = true;
            SaveExlDlg.Description = "Select Path to Export Data...";
            if (SaveExlDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                ExportToXmlSaveFolderPath = SaveExlDlg.SelectedPath;
            else
            { this.Cursor = Cursors.Default; return; }

            string check_file_exists = "";
            // An existing file of the fixed name is removed after the user confirms. If the delete
            // fails, for example because the file is open, the export is abandoned.
            if (System.IO.File.Exists(ExportToXmlSaveFolderPath + @"/" + fileName))
            {
                check_file_exists = "File Named \"" + ExportToXmlSaveFolderPath + @"\" + fileName + "\" already Exist. \nDo you want to Overwrite?";
                if (MessageBox.Show(check_file_exists, "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    this.Cursor = Cursors.Default;
                    return;
                }
                else
                {
                    try
                    {
                        System.IO.File.Delete(ExportToXmlSaveFolderPath + @"/" + fileName);
                    }
                    catch
                    {
                        MessageBox.Show("File is currently in use. Please close the file and / or the respective program.");
                        this.Cursor = Cursors.Default;
                        return;
                    }
                }
            }
            // The full path is kept in a field because ExportToTally saves the file on its
            // background thread after all rows finish.
            ExportToXmlSaveFilePath = ExportToXmlSaveFolderPath + @"/" + fileName;

            this.Cursor = Cursors.Default;
            ExportToTallyOrXML();
        }
        #endregion

        #region btnExportToExcel_Click
        /// <summary>
        /// Copies every grid row, hidden rows included, into a new table without the Select column,
        /// then hands it to ZALDENO.BU.ExportToExcel as a fixed-name .xls file in a folder the user
        /// chooses.
        /// </summary>
        private void btnExportToExcel_Click(object sender, EventArgs e)
        {
            if (dgvInvoice.RowCount == 0)
            {
                MessageBox.Show("No Data to Export.", "No Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {

                this.Cursor = Cursors.WaitCursor;
                string fileName = "", SaveExlFile, file = "Zoho_Voucher";
                FolderBrowserDialog SaveExlDlg = new FolderBrowserDialog();
                SaveExlDlg.ShowNewFolderButton = true;
                SaveExlDlg.Description = "Select Path to Export Data...";
                if (SaveExlDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    SaveExlFile = SaveExlDlg.SelectedPath;
                else
                { this.Cursor = Cursors.Default; return; }

                string check_file_exists = "";
                // An existing file of the same name is overwritten only after confirmation and a
                // successful delete; otherwise the export stops.
                if (System.IO.File.Exists(SaveExlFile + @"/" + file + ".xls"))
                {
                    check_file_exists = "File Named \"" + SaveExlFile + @"\" + file + ".xls" + "\" already Exist. \nDo you want to Overwrite?";
                    if (MessageBox.Show(check_file_exists, "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        this.Cursor = Cursors.Default;
                        return;
                    }
                    else
                    {
                        try
                        {
                            System.IO.File.Delete(SaveExlFile + @"/" + file + ".xls");
                        }
                        catch
                        {
                            this.Cursor = Cursors.Default;
                            MessageBox.Show("File is currently in use. Please close the file and / or the respective program.");
                            return;
                        }
                    }
                }
                fileName = file;

                DataTable dtOtherReport = new DataTable();
                for (int j = 0; dgvInvoice.Columns.Count > j; j++)
                {
                    string ColHeading = dgvInvoice.Columns[j].Name;
                    if (ColHeading != ZALDENO.CS.Select) dtOtherReport.Columns.Add(ColHeading);
                }

                for (int rowcount = 0; dgvInvoice.Rows.Count > rowcount; rowcount++)
                {
                    DataRow dr = dtOtherReport.NewRow();
                    for (int colcount = 0; dgvInvoice.Columns.Count > colcount; colcount++)
                    {
                        string ColHeading = dgvInvoice.Columns[colcount].Name;
                        if (ColHeading != ZALDENO.CS.Select)
                        {
                            try
                            {
                                // ZID and ContactId values get a leading apostrophe, which
                                // spreadsheet programs read as "store as text", so long numeric
                                // ids are kept exactly. Columns that fail to copy are skipped for
                                // that row.
                                dr[ColHeading] = (ColHeading == ZALDENO.CS.ZID || ColHeading == ZALDENO.CS.ContactId ? "'" : "") + dgvInvoice.Rows[rowcount].Cells[ColHeading].Value;
                            }
                            catch { }
                        }
                    }
                    dtOtherReport.Rows.Add(dr);
                }

                string appendMessage = "";
                // ExportToExcel returns false with its error message on failure; on success the
                // saved-file prompt is shown.
                if (!ZALDENO.BU.ExportToExcel(fileName, SaveExlFile, dtOtherReport, ref appendMessage))
                {
                    MessageBox.Show(appendMessage, "Append to Excel", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Cursor = Cursors.Default;
                }
                else
                {
                    check_file_exists = "File saved to : " + SaveExlFile + "\\" + fileName + ".xls \nDo you want to open folder location?";
                    if (MessageBox.Show(check_file_exists, "Export Successfully", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                    {
                        string windir = Environment.GetEnvironmentVariable("WINDIR");
                        Process prc = new Process();
                        // Explorer is started on the chosen folder so the user can find the file.
                        prc.StartInfo.FileName = windir + @"\explorer.exe";
                        prc.StartInfo.Arguments = SaveExlFile;
                        prc.Start();
                    }
                    this.Cursor = Cursors.Default;
                }
            }
        }
        #endregion

        #region ExportToTallyOrXML
        /// <summary>
        /// Acts as a start and stop toggle. While the active button shows its idle caption, it
        /// checks that rows are ticked, refreshes the Tally cache and starts ExportToTally on a new
        /// thread. While it shows "Stop Exporting", it only restores the caption, and that change
        /// ends the worker loop at its next row.
        /// </summary>
        private void ExportToTallyOrXML()
        {
            this.Cursor = Cursors.WaitCursor;
            bool isStartExport = false;
            if (TU.IsExportToTally) isStartExport = btnExportToTally.Text.ToLower().Contains("tally"); else isStartExport = btnExportToXml.Text.ToLower().Contains("xml");
            if (isStartExport)
            {
                // The count is refreshed and read back from the label, so Selected matches the
                // ticks the user sees and is never zero during a run. ExportToTallyThread divides
                // by it for the progress bar.
                SetTotalCount();
                Selected = Convert.ToInt32(lblSelected.Text);
                if (Selected == 0)
                {
                    MessageBox.Show("Please Select Data to Import in " + (TU.IsExportToTally ? "Tally" : "XML"), "Select Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Cursor = Cursors.Default; return;
                }

                lblMessage.Text = "Fetching Tally Data...";
                // Reuses the cached envelope when it already holds vouchers; otherwise it fetches
                // again. It stops here if Tally reports an error.
                if (!FetchFromTally(false)) return; // load tallyvoucher if not found from tally
                // LastModifiedTime starts at the From date and only moves forward, so the stored
                // sync date never ends up earlier than the start of the exported range.
                LastModifiedTime = dtpFromDate.Value;
                Started = 0; Imported = 0;
                lblMessage.Text = "Fetching " + ZohoAPITitle + " Data...";
                // The list is seeded with the three fixed filter options that CriteriaSelect
                // understands, ahead of the LINEERROR texts the workers add.
                lstTallyStatus = new List<string>();
                lstTallyStatus.Add(ZALDENO.CS.All);
                lstTallyStatus.Add(ZALDENO.CS.Any);
                lstTallyStatus.Add(ZALDENO.CS.Blank);
                dtStart = DateTime.Now;
                // Setting LastRepaint to the start of today makes the next RepaintGrid call pass
                // the two-second throttle at once.
                LastRepaint = DateTime.Today;
                if (TU.IsExportToTally) btnExportToTally.Text = "Stop Exporting"; else btnExportToXml.Text = "Stop Exporting";
                new Thread(() => this.ExportToTally()).Start();
            }
            else
            {
                if (TU.IsExportToTally) btnExportToTally.Text = ExportToTallybtnText; else btnExportToXml.Text = ExportToXmlbtnText;
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Runs on a background thread. It walks the grid rows in order and starts one
        /// ExportToTallyThread per ticked row, keeping at most MaxThread running. It then waits for
        /// stragglers, resets the button caption and, for XML, writes the collected envelope to the
        /// file chosen earlier.
        /// </summary>
        public void ExportToTally()
        {
            foreach (DataGridViewRow dr in dgvInvoice.Rows)
            {
                string btnText = TU.IsExportToTally ? btnExportToTally.Text : btnExportToXml.Text;
                // The button caption is checked before each row. Once a click has restored the
                // idle caption, no further workers start, while already started workers still
                // finish.
                if (!btnText.Contains("Stop"))
                {
                    break;
                }
                if (Convert.ToBoolean(dr.Cells[ZALDENO.CS.Select].Value)) // only selected rows
                {
                    // Row bookkeeping runs on the UI thread: the old status is cleared, the row is
                    // counted as started and shaded yellow while it is in progress.
                    this.Invoke(new Action(() =>
                    {
                        dr.Cells[ZALDENO.CS.TallyStatus].Value = "";
                        Started++;
                        dr.DefaultCellStyle.BackColor = Color.LightYellow;
                    }));
                    while (!(RunningThread < MaxThread)) Thread.Sleep(500);
                    new Thread(() => ExportToTallyThread(dr)).Start();
                    // The short pause between starts lets the new worker raise RunningThread
                    // before the next capacity check.
                    Thread.Sleep(200);
                    try
                    {
                        // Scrolls so the active row sits about 22 rows down. For early rows the
                        // index is negative, for example row 10 gives −12, and the exception from
                        // the grid is ignored.
                        dgvInvoice.FirstDisplayedScrollingRowIndex = dgvInvoice.Rows.IndexOf(dr) - 22;
                    }
                    catch { }

                }
            }
            try
            {
                dgvInvoice.FirstDisplayedScrollingRowIndex = dgvInvoice.Rows.Count;
            }
            catch { }

            int t = 0;
            // Waits one second at a time while some workers are unfinished, for at most MaxThread
            // × 8 seconds: 8 polls with one worker and 40 with five. The status line shows
            // selected, started, imported, running, elapsed time and the poll count.
            while (Started > Imported && t < MaxThread * 8)
            {
                SetControlPropertyThreadSafe(lblMessage, "Text", Selected + " | " + Started + " | " + Imported + " | " + RunningThread + " | " + (DateTime.Now - dtStart).ToString(@"hh\:mm\:ss") + " | " + t);
                RepaintGrid();
                t++;
                Thread.Sleep(1000);
            }

            try
            {
                dgvInvoice.FirstDisplayedScrollingRowIndex = 0;
            }
            catch { }

            DateTime dt2 = DateTime.Now;
            double d = (dt2 - dtStart).TotalSeconds;
            SetControlPropertyThreadSafe(pbImported, "Value", 0);
            SetControlPropertyThreadSafe(lblMessage, "Text", Selected + " | " + Started + " | " + Imported + " | " + RunningThread + " | " + (DateTime.Now - dtStart).ToString(@"hh\:mm\:ss") + " | " + t);
            if (TU.IsExportToTally)
            {
                SetControlPropertyThreadSafe(btnExportToTally, "Text", ExportToTallybtnText);
                // After a Tally export the status filter offers the fixed options plus every
                // distinct LINEERROR seen in this run.
                cmbTallyStatus.DataSource = lstTallyStatus;
            }
            else
            {
                SetControlPropertyThreadSafe(btnExportToXml, "Text", ExportToXmlbtnText);
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // TU.RequestTally turns TU.EnvExportToXml into XML text. It is parsed and
                    // saved to the path chosen before the run, and any failure while building or
                    // saving is shown in a message box.
                    string xml = TU.RequestTally(TU.EnvExportToXml, false, true);
                    doc.LoadXml(xml);
                    doc.Save(ExportToXmlSaveFilePath);
                    string check_file_exists = "File saved to : " + ExportToXmlSaveFilePath + " \nDo you want to open folder location?";
                    if (MessageBox.Show(check_file_exists, "Export Successfully", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                    {
                        string windir = Environment.GetEnvironmentVariable("WINDIR");
                        Process prc = new Process();
                        prc.StartInfo.FileName = windir + @"\explorer.exe";
                        prc.StartInfo.Arguments = ExportToXmlSaveFolderPath;
                        prc.Start();
                    }
                }
                catch (Exception exp)
                {
                    MessageBox.Show(exp.Message, "Exception at Save File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // Started is reset so a later wait loop does not count rows from this run.
            Started = 0;
            RepaintGrid();
            SetTotalCount();
        }

        /// <summary>
        /// Exports one grid row. TU.GetTallyVoucher is called with the row's ZID, its voucher type
        /// and the cached envelope for that type. On the UI thread the outcome is then recorded:
        /// status text, success and failure counts, and, for Tally exports, the advancing last-sync
        /// date.
        /// </summary>
        private void ExportToTallyThread(DataGridViewRow dr)
        {
            RunningThread++;
            ZALDENO.eVoucherType VoucherType = ZALDENO.BUS.ToEnum<ZALDENO.eVoucherType>(dr.Cells[ZALDENO.CS.VoucherType].Value.ToString());
            ZALDENO.Tally.RESPONSE objResponse = TU.GetTallyVoucher(OrgId, TU.ZAuthToken, dr.Cells[ZALDENO.CS.ZID].Value.ToString(), GetTallyTransENVELOPE(VoucherType), VoucherType);
            this.Invoke(new Action(() =>
            {
                RunningThread--;
                if (TU.IsExportToTally)
                {
                    // LINEERROR is stored as the row's Tally status whatever the outcome, and
                    // RepaintGrid colours the row from it.
                    dr.Cells[ZALDENO.CS.TallyStatus].Value = objResponse.LINEERROR;
                    if (!lstTallyStatus.Contains(objResponse.LINEERROR)) lstTallyStatus.Add(objResponse.LINEERROR);
                    if (objResponse.IsSuccess)
                    {
                        SuccessCount++;
                        try
                        {
                            // With modification-date selection, journals and fund transfers do not
                            // move the sync date. Every other successful row moves it to its
                            // LastModified value if that is later. With voucher-date selection,
                            // the row's Date is used instead.
                            if (rbtnModificationDate.Checked)
                            {
                                if (VoucherType != ZALDENO.eVoucherType.Journal && VoucherType != ZALDENO.eVoucherType.FundTransfer) // for journal migration create a block fo creating separate journals instead of combined jorunal it create many journals
                                {
                                    if (LastModifiedTime < Convert.ToDateTime(dr.Cells[ZALDENO.CS.LastModified].Value))
                                        LastModifiedTime = Convert.ToDateTime(dr.Cells[ZALDENO.CS.LastModified].Value);
                                }
                            }
                            else
                            {
                                if (LastModifiedTime < Convert.ToDateTime(dr.Cells[ZALDENO.CS.Date].Value))
                                    LastModifiedTime = Convert.ToDateTime(dr.Cells[ZALDENO.CS.Date].Value);
                            }
                            // The sync date is saved after every success, so an interrupted run
                            // still records how far it got. A row whose date can't be converted is
                            // skipped silently.
                            TU.SetLastSyncDate(LastModifiedTime);
                        }
                        catch
                        { }
                    }
                    else FailCount++;
                }
                else
                {
                    if (objResponse.IsSuccess) SuccessCount++;
                    else FailCount++;
                }
                Imported++;
            }));
            // Integer percentage of finished rows. For example, 3 of 8 selected gives 300 / 8 =
            // 37.
            SetControlPropertyThreadSafe(pbImported, "Value", 100 * Imported / Selected);
            SetControlPropertyThreadSafe(lblMessage, "Text", Selected + " | " + Started + " | " + Imported + " | " + RunningThread + " | " + (DateTime.Now - dtStart).ToString(@"hh\:mm\:ss"));
            RepaintGrid();

        }
        #endregion

        #region SetControlPropertyThreadSafe
        /// <summary>
        /// Delegate with the same signature as both helpers, so each can re-invoke itself on the
        /// control's UI thread.
        /// </summary>
        delegate void SetControlPropertyThreadSafeDelegate(Control control, string propertyName, object propertyValue);
        /// <summary>
        /// Sets a property by name through reflection. When called off the UI thread it re-enters
        /// itself through control.Invoke. Any failure, such as a misspelled property name, is
        /// ignored.
        /// </summary>
        public static void SetControlPropertyThreadSafe(Control control, string propertyName, object propertyValue)
        {
            try
            {
                if (control.InvokeRequired)
                    control.Invoke(new SetControlPropertyThreadSafeDelegate(SetControlPropertyThreadSafe), new object[] { control, propertyName, propertyValue });
                else
                    control.GetType().InvokeMember(propertyName, System.Reflection.BindingFlags.SetProperty, null, control, new object[] { propertyValue });
            }
            catch
            { }
        }

        /// <summary>
        /// Like SetControlPropertyThreadSafe, but sets the property to the control's current Text
        /// followed by the value, and lets exceptions propagate.
        /// </summary>
        public static void AppendControlPropertyThreadSafe(Control control, string propertyName, object propertyValue)
        {
            if (control.InvokeRequired)
                control.Invoke(new SetControlPropertyThreadSafeDelegate(AppendControlPropertyThreadSafe), new object[] { control, propertyName, propertyValue });
            else
                control.GetType().InvokeMember(propertyName, System.Reflection.BindingFlags.SetProperty, null, control, new object[] { control.Text + propertyValue });
        }
        #endregion
        #region dgvInvoice_ColumnHeaderMouseClick
        /// <summary>
        /// A click on the Select header ticks every row if at least one is unticked, and unticks
        /// every row only when all are already ticked. Hidden rows are included. For example, 9
        /// ticked and 1 unticked gives 10 ticked.
        /// </summary>
        private void dgvInvoice_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == dgvInvoice.Columns["Select"].Index)
            {
                int unChecked = 0;
                this.Cursor = Cursors.WaitCursor;
                for (int i = 0; dgvInvoice.Rows.Count > i; i++)
                {
                    if (dgvInvoice.Rows[i].Cells[e.ColumnIndex].Selected) dgvInvoice.Rows[i].Cells[e.ColumnIndex].Selected = true;
                    if (!(bool)dgvInvoice.Rows[i].Cells[e.ColumnIndex].Value) unChecked++;
                }
                if (unChecked != 0)
                {
                    for (int i = 0; dgvInvoice.Rows.Count > i; i++) dgvInvoice.Rows[i].Cells[e.ColumnIndex].Value = true;
                }
                else
                {
                    for (int i = 0; dgvInvoice.Rows.Count > i; i++) dgvInvoice.Rows[i].Cells[e.ColumnIndex].Value = false;
                }
                this.Cursor = Cursors.Default;
                SetTotalCount();
            }
        }
        #endregion

        #region dgvInvoice_CellClick
        /// <summary>
        /// The grid is edit-programmatically, so a click anywhere on a data row flips that row's
        /// Select value here. Header clicks (row −1) are left to the header handler.
        /// </summary>
        private void dgvInvoice_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                int columnIndex = dgvInvoice.Columns["Select"].Index;
                dgvInvoice.Rows[e.RowIndex].Cells[columnIndex].Value = !(bool)dgvInvoice.Rows[e.RowIndex].Cells[columnIndex].Value;
                SetTotalCount();
            }
        }
        #endregion

        /// <summary>
        /// Group boxes set all their member boxes. Each member change then runs
        /// chkFilter_CheckedChanged, which updates the matching selection boxes and through them
        /// CriteriaSelect.
        /// </summary>
        private void chkSales_CheckedChanged(object sender, EventArgs e)
        {
            chkReceipt.Checked = chkInvoice.Checked = chkCreditNote.Checked = chkDebitNote.Checked = chkSales.Checked;
        }

        private void chkPurchase_CheckedChanged(object sender, EventArgs e)
        {
            chkPayment.Checked = chkBill.Checked = chkVendorCredit.Checked = chkExpenses.Checked = chkPurchase.Checked;
        }
        private void chkOther_CheckedChanged(object sender, EventArgs e)
        {
            chkFundTrans.Checked = chkJournals.Checked = chkOther.Checked;
        }

        /// <summary>
        /// Each "Select To Migrate" box copies the ticked state of its "Select To Fetch"
        /// counterpart and is enabled only when that type is being fetched.
        /// </summary>
        private void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            chkInvoiceSelection.Enabled = chkInvoiceSelection.Checked = chkInvoice.Checked;
            chkReceiptSelection.Enabled = chkReceiptSelection.Checked = chkReceipt.Checked;
            chkCreditNoteSelection.Enabled = chkCreditNoteSelection.Checked = chkCreditNote.Checked;
            chkDebitNoteSelection.Enabled = chkDebitNoteSelection.Checked = chkDebitNote.Checked;
            chkBillSelection.Enabled = chkBillSelection.Checked = chkBill.Checked;
            chkPaymentSelection.Enabled = chkPaymentSelection.Checked = chkPayment.Checked;
            chkVendorCreditSelection.Enabled = chkVendorCreditSelection.Checked = chkVendorCredit.Checked;
            chkExpensesSelection.Enabled = chkExpensesSelection.Checked = chkExpenses.Checked;
            
            chkJournalsSelection.Enabled = chkJournalsSelection.Checked = chkJournals.Checked;
            chkFundTransSelection.Enabled = chkFundTransSelection.Checked = chkFundTrans.Checked;
        }

        #region Criteria Select

        /// <summary>
        /// Every criteria control funnels into CriteriaSelect, which recomputes Select and
        /// visibility for every row.
        /// </summary>
        private void chkSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            CriteriaSelect();
        }

        private void chkZohoStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            int countChecked = 0;
            for (int i = 0; i < cblZohoStatus.Items.Count; i++)
            {
                if (cblZohoStatus.GetItemChecked(i)) countChecked++;
            }
            CriteriaSelect();
        }

        /// <summary>
        /// The Status box acts as select-all for the status list: every item gets its ticked state
        /// before the criteria are reapplied.
        /// </summary>
        private void chkZBStatus_CheckedChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < cblZohoStatus.Items.Count; i++)
            {
                cblZohoStatus.SetItemChecked(i, chkZBStatus.Checked);
            }
            CriteriaSelect();
        }
        private void cmbTallyStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            CriteriaSelect();
        }

        private void cmbActionInTally_SelectedIndexChanged(object sender, EventArgs e)
        {
            CriteriaSelect();
        }

        /// <summary>
        /// A row stays ticked and visible only if it meets four tests. Its voucher type's selection
        /// box must be ticked, its Tally status must match cmbTallyStatus, its action must match
        /// cmbActionInTally, and its status must be in the ticked status list. Rows failing any
        /// test are unticked and hidden.
        /// </summary>
        private void CriteriaSelect()
        {
            List<string> lstSelectedStatus = new List<string>();
            for (int i = 0; i < cblZohoStatus.Items.Count; i++)
            {
                if (cblZohoStatus.GetItemChecked(i))
                {
                    lstSelectedStatus.Add(cblZohoStatus.GetItemText(cblZohoStatus.Items[i]));
                }
            }

            for (int i = 0; dgvInvoice.Rows.Count > i; i++)
            {
                ZALDENO.eVoucherType VoucherType = ZALDENO.BUS.ToEnum<ZALDENO.eVoucherType>(dgvInvoice.Rows[i].Cells[ZALDENO.CS.VoucherType].Value.ToString());
                // Rows are matched by the VoucherType stored in the row. Debit notes fetched from
                // the invoice list were stored as Sales, so chkInvoiceSelection decides for them.
                bool VoucherCriteria = (VoucherType == ZALDENO.eVoucherType.Sales && chkInvoiceSelection.Checked) ||
                                      (VoucherType == ZALDENO.eVoucherType.Receipt && chkReceiptSelection.Checked) ||
                                      (VoucherType == ZALDENO.eVoucherType.CreditNote && chkCreditNoteSelection.Checked) ||
                                      (VoucherType == ZALDENO.eVoucherType.DebitNote && chkDebitNoteSelection.Checked) ||

                                      (VoucherType == ZALDENO.eVoucherType.Purchase && chkBillSelection.Checked) ||
                                      (VoucherType == ZALDENO.eVoucherType.Payment && chkPaymentSelection.Checked) ||
                                      (VoucherType == ZALDENO.eVoucherType.VendorCredit && chkVendorCreditSelection.Checked) ||
                                      (VoucherType == ZALDENO.eVoucherType.Expense && chkExpensesSelection.Checked) ||

                                      (VoucherType == ZALDENO.eVoucherType.Journal && chkJournalsSelection.Checked) ||
                                      (VoucherType == ZALDENO.eVoucherType.FundTransfer && chkFundTransSelection.Checked);

                string TallyStatus = dgvInvoice.Rows[i].Cells[ZALDENO.CS.TallyStatus].Value != null ? dgvInvoice.Rows[i].Cells[ZALDENO.CS.TallyStatus].Value.ToString() : "";

                // All matches every row. Any matches rows with some status text, Blank matches
                // rows without one, and any other entry must equal the row's status exactly.
                bool TallyStatusCriteria = (cmbTallyStatus.Text == ZALDENO.CS.All || (cmbTallyStatus.Text == ZALDENO.CS.Any && !string.IsNullOrEmpty(TallyStatus)) || (cmbTallyStatus.Text == ZALDENO.CS.Blank && string.IsNullOrEmpty(TallyStatus)) || TallyStatus == cmbTallyStatus.Text);

                string ActionInTally = dgvInvoice.Rows[i].Cells[ZALDENO.CS.ActionInTally].Value != null ? dgvInvoice.Rows[i].Cells[ZALDENO.CS.ActionInTally].Value.ToString() : "";

                // All matches every row, Blank matches rows never checked against Tally, and
                // Create or Alter must equal the row's action.
                bool ActionInTallyCriteria = (cmbActionInTally.Text == ZALDENO.CS.All || (cmbActionInTally.Text == ZALDENO.CS.Blank && string.IsNullOrEmpty(ActionInTally)) || (cmbActionInTally.Text != ZALDENO.CS.All && cmbActionInTally.Text != ZALDENO.CS.Blank && ActionInTally == cmbActionInTally.Text));

                string ZohoStatus = dgvInvoice.Rows[i].Cells[ZALDENO.CS.Status].Value != null ? dgvInvoice.Rows[i].Cells[ZALDENO.CS.Status].Value.ToString() : "";
                bool ZohoStatusCriteria = (Validation.zIsNullOrEmpty(ZohoStatus) && lstSelectedStatus.Contains(ZALDENO.CS.Blank)) || (!Validation.zIsNullOrEmpty(ZohoStatus) && lstSelectedStatus.Contains(ZohoStatus));

                bool doChcek = VoucherCriteria && TallyStatusCriteria && ActionInTallyCriteria && ZohoStatusCriteria;
                dgvInvoice.Rows[i].Cells[ZALDENO.CS.Select].Value = doChcek;

                // The grid cannot hide the row that is current in its binding, so binding is
                // suspended and the current cell cleared before changing visibility.
                CurrencyManager currencyManager1 = (CurrencyManager)BindingContext[dgvInvoice.DataSource];
                currencyManager1.SuspendBinding();
                dgvInvoice.CurrentCell = null;
                dgvInvoice.Rows[i].Visible = doChcek;
                currencyManager1.ResumeBinding();
            }
            SetTotalCount();
        }
        #endregion

        #region Repaint Grid
        private void dgvInvoice_Sorted(object sender, EventArgs e)
        {
            RepaintGrid();
        }
        /// <summary>
        /// Colours every row from its Tally status: green for created, blue for altered, pink for
        /// any other non-empty text. It also flips a created row's action to Alter, since the
        /// voucher now exists. Calls less than two seconds after the previous repaint return at
        /// once.
        /// </summary>
        private void RepaintGrid()
        {
            if (LastRepaint.AddSeconds(2) > DateTime.Now) return;
            foreach (DataGridViewRow drInvoice in dgvInvoice.Rows)
            {
                this.Invoke(new Action(() =>
                {
                    if (drInvoice.Cells[ZALDENO.CS.TallyStatus].Value.ToString() == ZALDENO.CS.CREATED)
                    {
                        drInvoice.DefaultCellStyle.BackColor = Color.LightGreen;
                        drInvoice.Cells[ZALDENO.CS.ActionInTally].Value = ZALDENO.CS.Alter;
                    }
                    else if (drInvoice.Cells[ZALDENO.CS.TallyStatus].Value.ToString() == ZALDENO.CS.ALTERED)
                        drInvoice.DefaultCellStyle.BackColor = Color.LightBlue;
                    else if (!string.IsNullOrEmpty(drInvoice.Cells[ZALDENO.CS.TallyStatus].Value.ToString()))
                        drInvoice.DefaultCellStyle.BackColor = Color.LightPink;

                    // The action cell gets its own colour: blue for Alter and green for anything
                    // else.
                    if (drInvoice.Cells[ZALDENO.CS.ActionInTally].Value.ToString() == ZALDENO.CS.Alter) // yes this is Alter that is reflecting in Tally
                        drInvoice.Cells[ZALDENO.CS.ActionInTally].Style.BackColor = Color.LightBlue;
                    else
                        drInvoice.Cells[ZALDENO.CS.ActionInTally].Style.BackColor = Color.LightGreen;
                }));
            }
            SetTotalCount();
            LastRepaint = DateTime.Now;
        }
        #endregion

        #region cmbOrg_SelectedIndexChanged
        private void cmbOrg_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the organisation reloads its branches and clears the grid, so rows fetched
            // for another organisation cannot be exported under the new one.
            OrgId = cmbOrg.SelectedValue.ToString();
            LoadBranches();
            dgvInvoice.DataSource = null;
        }
        #endregion

        #region cmbBranch_SelectedIndexChanged
        private void cmbBranch_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The grid is cleared because its rows were fetched for the previous branch.
            BranchId = cmbBranch.SelectedValue.ToString();
            dgvInvoice.DataSource = null;
        }
        #endregion

        #region tmrMaximizeForm_Tick
        private void tmrMaximizeForm_Tick(object sender, EventArgs e)
        {
            // The designer starts this timer enabled with a 10 ms interval, so the form is
            // maximised once right after it appears and the timer then stops.
            WindowState = FormWindowState.Maximized;
            tmrMaximizeForm.Stop();
        }
        #endregion

        #region Date Selection Control
        private void dtpFromDate_ValueChanged(object sender, EventArgs e)
        {
            // Keeps From no later than To: picking a From after the current To moves To forward to
            // the same day.
            if (dtpToDate.Value < dtpFromDate.Value) dtpToDate.Value = dtpFromDate.Value;
        }

        private void btnTest_Click(object sender, EventArgs e)
        {

        }

        private void dtpToDate_ValueChanged(object sender, EventArgs e)
        {
            // Keeps To no earlier than From: picking a To before the current From moves From back
            // to the same day.
            if (dtpFromDate.Value > dtpToDate.Value) dtpFromDate.Value = dtpToDate.Value;
        }
        #endregion

        private void dgvInvoice_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Cancelling the event suppresses the grid's default error dialog for cell values it
            // cannot display or parse.
            e.Cancel = true;
        }
    }
}
