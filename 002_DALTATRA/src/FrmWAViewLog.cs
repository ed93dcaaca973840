/*
 * Shows a filtered, paged message log in dgvLog and lets the user resend, skip or export entries.
 * Every filter and page handler calls FillLogGrid, which gets one page through the GET query
 * GetLogData builds, reshapes it into a DataTable, then rebuilds the page list via LoadPagescmb
 * and the counters via SetTotalCount. The IsSeach flag gates fetching: it is false through Load
 * and while cmbPageNo is rebound, and the startup timer's single tick sets it true. ChangeStatus
 * posts the selected ids and refetches on success; export runs the same query without paging and
 * writes an .xls file.
 */
using TU = DALTATRA.AppHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Windows.Forms;
using ZALDENO;
using Newtonsoft.Json;
using Utility;

namespace DALTATRA
{
    public partial class FrmWAViewLog : BasePage
    {
        /// <summary>
        /// Base address that every request URL here is built on; GetLogData appends the list query
        /// (CF=4) and ChangeStatus the status update (CF=5).
        /// </summary>
        string LocalUrl = BU.AddOnURL;
        /// <summary>
        /// Count of all records matching the filters, not just the shown page; FillLogGrid resets
        /// it to 0 and reads it back from the returned rows.
        /// </summary>
        int TotalRecord = 0;
        /// <summary>
        /// One-based page asked for; GetLogData takes it from cmbPageNo, and LoadPagescmb selects
        /// it again after rebuilding the list.
        /// </summary>
        int PageIndex = 1;
        /// <summary>
        /// Number of pages, at least 1, worked out in FillLogGrid from TotalRecord and
        /// ZU.WALogRecordPPage.
        /// </summary>
        int TotalPages = 1;
        /// <summary>
        /// Gate for FillLogGrid: while false, filter and page change events fetch nothing. It stays
        /// false from Load until the timer's first tick, and LoadPagescmb holds it false while it
        /// rebinds cmbPageNo.
        /// </summary>
        bool IsSeach = false;


        public FrmWAViewLog()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Fills the filter combos and sets defaults before any fetch. Binding each combo's
        /// DataSource raises SelectedIndexChanged, and those calls return at once because IsSeach
        /// is false here; the first fetch is left to tmrMaximizeForm_Tick.
        /// </summary>
        private void FrmWAViewLog_Load(object sender, EventArgs e)
        {
            IsSeach = false;
            // A missing or unparsable stored value leaves the box unchecked. Setting Checked
            // raises chkAutoStartupApp_CheckedChanged whenever the value changes, which passes it
            // on to TU.AutoStartupApp.
            try {chkAutoStartupApp.Checked = Convert.ToBoolean(TU.GetSysValue(CS.SysAutoStartUpApp));}catch { chkAutoStartupApp.Checked = false; } 
            //-Org
            TU.SetOrgComboBox(ref cmbOrg, true);
            //-Status
            cmbWAStatus.DataSource = BU.GetEnumDt<eWhatsAppStatus>(eUsePurpuse.Filter);
            cmbWAStatus.ValueMember = CS.Id;
            cmbWAStatus.DisplayMember = CS.Name;
            //-Module
            cmbModule.DataSource = BU.GetModuledtForWhatsApp(eUsePurpuse.Filter);
            cmbModule.ValueMember = CS.Id;
            cmbModule.DisplayMember = CS.Name;

            lblMsg.Text = "Filter Log Details";
            lblMsg.Visible = true;
            // The grid stays hidden and lblMsg prompts until a fetch succeeds.
            dgvLog.Visible = false;

            // Insert time starts as the only date filter, since GetLogData refuses to fetch unless
            // at least one of the three is checked.
            chkInsertTime.Checked = true;
            chkScheduleTime.Checked = chkSentTime.Checked = false;

            // All six pickers start on today, so the first fetch asks for the range from today to
            // today by insert time.
            dtpFromInsertTime.Value = dtpToInsertTime.Value = dtpFromScheduleTime.Value = dtpToScheduleTime.Value = dtpFromSentTime.Value = dtpToSentTime.Value = DateTime.Today;
            txtMobileNo.Text = string.Empty;
            //-Count
            SetTotalCount();

            //-Start Timer
                tmrMaximizeForm.Start();
        }

        /// <summary>
        /// Rebuilds cmbPageNo with one entry per page, labelled with the record range it covers.
        /// With, say, 50 records per page and TotalRecord 120, TotalPages is 3 and the labels are
        /// "1: 1-50", "2: 51-100" and "3: 101-120".
        /// </summary>
        private void LoadPagescmb()
        {
            // Held false so that the SelectedIndexChanged raised by the rebinding below does not
            // start another fetch; it is set true again at the end.
            IsSeach = false;
            DataTable dt = new DataTable();
            dt.Columns.Add(CS.Id, typeof(int));
            dt.Columns.Add(CS.Name, typeof(string));
            for (int i = 1; i <= TotalPages; i++)
            {
                int FromRec = ((i - 1) * ZU.WALogRecordPPage) + 1;
                // The last page ends at TotalRecord; every earlier page ends at a full page
                // boundary.
                int ToRec = i == TotalPages ? TotalRecord : i * ZU.WALogRecordPPage;
                // When nothing was found, TotalRecord is 0 and the only page would read "1: 1-0",
                // so the page size is shown as its end instead.
                dt.Rows.Add(i, $"{i}: {FromRec}-{(ToRec == 0 ? ZU.WALogRecordPPage : ToRec)}");
            }
            cmbPageNo.DataSource = dt;
            cmbPageNo.ValueMember = CS.Id;
            cmbPageNo.DisplayMember = CS.Name;
            //-Select Page
            try { cmbPageNo.SelectedValue = PageIndex; } catch { }
            if (cmbPageNo.SelectedValue == null) { try { cmbPageNo.SelectedIndex = 0; } catch { } }
            //-Change Seach flag
            IsSeach = true;
        }

        /// <summary>
        /// Shows TotalRecord and counts the grid rows whose Select cell is true. Called after every
        /// fetch and every change to a Select cell, so lblSelected follows the checkboxes; with no
        /// rows bound the count is 0.
        /// </summary>
        private void SetTotalCount()
        {
            int SelectedCount = 0;
            foreach (DataGridViewRow dr in dgvLog.Rows)
            {
                this.Invoke(new Action(() =>
                {
                    if (Convert.ToBoolean(dr.Cells[CS.Select].Value)) { SelectedCount++; }
                }));
            }
            lblTotal.Text = TotalRecord.ToString();
            lblSelected.Text = SelectedCount.ToString();
        }


        /// <summary>
        /// A change of organisation refetches at the page still chosen in cmbPageNo; if that page
        /// no longer exists, GetLogData falls back to page 1.
        /// </summary>
        private void cmbOrg_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillLogGrid(); 
        }
        private void cmbWAStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillLogGrid();
        }
        private void cmbModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillLogGrid();
        }

        /// <summary>
        /// The mobile filter applies on leaving the box, not on each keystroke, so the validation
        /// in GetLogData sees the whole number.
        /// </summary>
        private void txtMobileNo_Leave(object sender, EventArgs e)
        {
            FillLogGrid();
        }

        /// <summary>
        /// Picking a page refetches with that page's index; FillLogGrid then rebuilds this same
        /// combo and reselects the page.
        /// </summary>
        private void cmbPageNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillLogGrid();
        }

        /// <summary>
        /// Shared by all three date checkboxes; unchecking the last one makes GetLogData fail with
        /// a prompt instead of fetching.
        /// </summary>
        private void chkTime_CheckedChanged(object sender, EventArgs e)
        {
            FillLogGrid();
        }
        /// <summary>
        /// Shared by the three From pickers, as the handler below is by the three To pickers, so
        /// any date change refetches whether or not its checkbox is ticked.
        /// </summary>
        private void dtpFromDate_ValueChanged(object sender, EventArgs e)
        {
            FillLogGrid();
        }

        private void dtpToDate_ValueChanged(object sender, EventArgs e)
        {
            FillLogGrid();
        }


        /// <summary>
        /// Validates the filters, builds the query URL, calls the service and returns the list
        /// through lstWAMsgLog. Returns false with the reason in lblMsg on a validation failure, a
        /// service error or an empty result, leaving lstWAMsgLog an empty list. With IsExport true
        /// the page index is left out and IsExport=True is sent instead.
        /// </summary>
        private bool GetLogData(bool IsExport,ref List<ZohoWhatsAppMsgLog> lstWAMsgLog)
        {
            lstWAMsgLog = new List<ZohoWhatsAppMsgLog>();
            //-Select Org.
            string cmbSelectedOrg = Convert.ToString(cmbOrg.SelectedValue);
            if (Validation.zIsNullOrEmpty(cmbSelectedOrg)) { lblMsg.Text = "Please Select Organization."; return false; }
            //z- Mobile validate
            if (!Validation.zIsNullOrEmpty(txtMobileNo.Text) && (!Validation.zIsNullNumber(txtMobileNo.Text) || txtMobileNo.Text.Length < 10)) { lblMsg.Text = "Please Enter Valid Mobile."; txtMobileNo.Focus(); return false; }
            //-Any One Time Required
            if (!chkInsertTime.Checked && !chkScheduleTime.Checked && !chkSentTime.Checked) { lblMsg.Text = "Please Checked atleast one of Insert Date, Schedule Date or Sent Date."; chkInsertTime.Focus(); return false; }
            //-Search Parameters
            int eWAStatus = 0, eModule = 0;
            // A missing or non-numeric selection leaves 0, which adds no status or module
            // parameter below.
            try { eWAStatus = Convert.ToInt32(cmbWAStatus.SelectedValue.ToString()); } catch { }
            try { eModule = Convert.ToInt32(cmbModule.SelectedValue.ToString()); } catch { }
            //-URL
            string URL = LocalUrl + "API/WhatsApp/WhatsApp.aspx?CF=4";
            // An empty org has already returned above, so only "0" reaches this branch; it filters
            // by TU.LoginClientId rather than by one organisation.
            if (Validation.zIsNullOrEmpty(cmbSelectedOrg) || cmbSelectedOrg == "0") URL += "&" + CS.ClientId + "=" + TU.LoginClientId;
            else URL += "&" + CS.OrgId + "=" + cmbSelectedOrg;
            //-Status
            if (eWAStatus != 0) URL += $"&{CS.WhatsAppStatus}={eWAStatus}";
            //-Module
            if (eModule != 0) URL += $"&{CS.Module}={eModule}";
            //-Mobile
            if (!Validation.zIsNullOrEmpty(txtMobileNo.Text)) URL += $"&{CS.MobileNo}={txtMobileNo.Text}";
            //-Date Search
            if (chkInsertTime.Checked)
            {
                // A reversed range is collapsed onto the From date, e.g. From the 10th and To the
                // 5th both become the 10th, so each range sent has From no later than To.
                if (dtpToInsertTime.Value < dtpFromInsertTime.Value) dtpToInsertTime.Value = dtpFromInsertTime.Value;
                if (dtpFromInsertTime.Value > dtpToInsertTime.Value) dtpFromInsertTime.Value = dtpToInsertTime.Value;
                URL += $"&{CS.FromDate}={dtpFromInsertTime.Value.ToString(CS.ddMMyyyy)}";
                URL += $"&{CS.ToDate}={dtpToInsertTime.Value.ToString(CS.ddMMyyyy)}";
            }
            // Each checked box adds its own pair of parameters, so checking several sends all
            // their ranges together.
            if (chkScheduleTime.Checked)
            {
                if (dtpToScheduleTime.Value < dtpFromScheduleTime.Value) dtpToScheduleTime.Value = dtpFromScheduleTime.Value;
                if (dtpFromScheduleTime.Value > dtpToScheduleTime.Value) dtpFromScheduleTime.Value = dtpToScheduleTime.Value;
                URL += $"&{CS.FromScheduleTime}={dtpFromScheduleTime.Value.ToString(CS.ddMMyyyy)}";
                URL += $"&{CS.ToScheduleTime}={dtpToScheduleTime.Value.ToString(CS.ddMMyyyy)}";
            }
            if (chkSentTime.Checked)
            {
                if (dtpToSentTime.Value < dtpFromSentTime.Value) dtpToSentTime.Value = dtpFromSentTime.Value;
                if (dtpFromSentTime.Value > dtpToSentTime.Value) dtpFromSentTime.Value = dtpToSentTime.Value;
                URL += $"&{CS.FromSentTime}={dtpFromSentTime.Value.ToString(CS.ddMMyyyy)}";
                URL += $"&{CS.ToSentTime}={dtpToSentTime.Value.ToString(CS.ddMMyyyy)}";
            }
            //-Page Index
            if (!IsExport)
            {
                // The page comes from the combo, not from the PageIndex field; a missing or
                // unparsable value keeps the field's current value, and 0 becomes page 1.
                try { PageIndex = Convert.ToInt32(cmbPageNo.SelectedValue.ToString()); } catch { }
                if (PageIndex == 0) PageIndex = 1;
                URL += $"&{CS.PageIndex}={PageIndex}";
            }
            // bool.ToString puts "True" or "False" in the query.
            URL += $"&{CS.IsExport}=" + IsExport.ToString();//-Call From Export
            var apiResponse = BU.APICall(URL, "GET");
            ZohoWhatsAppComm Response = apiResponse.zDeserializeJSON<ZohoWhatsAppComm>();
            // Any Success value other than CS.success is a failure; the service's message is
            // shown, or a generic one when it is empty.
            if (Response.Success != CS.success) { lblMsg.Text = Validation.zIsNullOrEmpty(Response.Message) ? "Something went wrong" : Response.Message; return false; }
            // A filter change can leave fewer pages than the one chosen, which then comes back empty:
            // the first page is asked for instead (IsSeach held false so the page change fetches nothing).
            if (Response.lstZBWhatsAppLog.Count == 0 && !IsExport && PageIndex > 1) { IsSeach = false; cmbPageNo.SelectedValue = 1; IsSeach = true; return GetLogData(IsExport, ref lstWAMsgLog); }
            // On page 1, or when exporting, an empty list is a failure and the service's message
            // goes to lblMsg.
            if (Response.lstZBWhatsAppLog.Count == 0) { lblMsg.Text = Response.Message; return false; }
            //-Bind the Data
            lstWAMsgLog = Response.lstZBWhatsAppLog;
            return true;
        }

        /// <summary>
        /// Clears the grid and counters, fetches the chosen page, reshapes it for display and
        /// rebuilds the page list and totals. On a failed fetch the grid stays hidden with lblMsg
        /// showing why, and the page list shrinks to one entry because TotalRecord is 0 and
        /// TotalPages is 1.
        /// </summary>
        private void FillLogGrid()
        {
            if (!IsSeach) return;
            this.Cursor = Cursors.WaitCursor;
            lblMsg.Text = "";
            try
            { 
                dgvLog.DataSource = null;
            }
            catch { }
            lblMsg.Visible = dgvLog.Visible = false;
            TotalRecord = 0;
            // These resets are what a failed fetch leaves behind; GetLogData reads PageIndex again
            // from cmbPageNo.
            PageIndex = TotalPages = 1;
            List<ZohoWhatsAppMsgLog> lstWAMsgLog = new List<ZohoWhatsAppMsgLog>();
            //-Get Log Data
            if (!GetLogData(false, ref lstWAMsgLog))
                { lblMsg.Visible = true; LoadPagescmb(); SetTotalCount(); this.Cursor = Cursors.Default; return; }

            //-Bind the Grid
            dgvLog.Visible = true;
            // A hidden grid is bound to the typed list only to get one column per property and the
            // cell values. These are copied into an untyped DataTable, so the time columns can be
            // swapped and the extra columns added below. The temporary grid is added to the form's
            // controls and is removed and disposed once its values are copied.
            DataGridView dgv = new DataGridView();
            this.Controls.Add(dgv);
            dgv.DataSource = lstWAMsgLog;
            dgv.Visible = false;

            //Create a dataTable to hold the data.
            DataTable dt = new DataTable();
            //Add Columns.
            foreach (DataGridViewColumn column in dgv.Columns)
            {
                dt.Columns.Add(column.Name);
            }
            //loop the each rows in gridview to hold the record into rows
            foreach (DataGridViewRow row in dgv.Rows)
            {
                DataRow dr = dt.NewRow();
                //hold the data into datarow and then finally add to the datatable
                foreach (DataGridViewCell cell in row.Cells)
                {
                    // Values are copied by column index, which lines up because dt's columns were
                    // added in the grid's column order.
                    dr[cell.ColumnIndex] = cell.Value;
                }
                dt.Rows.Add(dr);
            }
            this.Controls.Remove(dgv);
            dgv.Dispose();
            // Each try skips a column the type does not have. The raw time columns are dropped and
            // the Formatted columns take their names, so the code below refers to the formatted
            // text as CS.InsertTime, CS.SentTime and so on.
            try { dt.Columns.Remove(CS.InsertTime); } catch { }
            try { dt.Columns.Remove(CS.LastUpdateTime); } catch { }
            try { dt.Columns.Remove(CS.SentTime); } catch { }
            try { dt.Columns.Remove(CS.ScheduleTime); } catch { }
            try { dt.Columns[CS.InsertTimeFormatted].ColumnName = CS.InsertTime; } catch { }
            try { dt.Columns[CS.LastUpdateTimeFormatted].ColumnName = CS.LastUpdateTime; } catch { }
            try { dt.Columns[CS.SentTimeFormatted].ColumnName = CS.SentTime; } catch { }
            try { dt.Columns[CS.ScheduleTimeFormatted].ColumnName = CS.ScheduleTime; } catch { }
            // Columns added after the copy start as DBNull in every row and are filled in the loop
            // below.
            dt.Columns.Add(CS.Select, typeof(bool));
            dt.Columns.Add(CS.Module, typeof(string));
            dt.Columns.Add(CS.Status, typeof(string));
            //-Module
            bool Scheduled = false;
            foreach (DataRow dr in dt.Rows)
            {
                // Each row needs a numeric status here; it feeds both the preselection and the
                // Status text.
                int eWAStatus = Convert.ToInt32(dr[CS.eWhatsAppStatus]);
                // Rows in the SentFail status are pre-selected, so Resend acts on failed messages by
                // default.
                try { dr[CS.Select] = (eWAStatus == (int)eWhatsAppStatus.SentFail); } catch { }
                // An unknown code or missing value leaves the Module or Status cell empty.
                try { dr[CS.Module] = ((eModule)Convert.ToInt32(dr[CS.eModule])).GetDescription(); } catch { }
                try { dr[CS.Status] = ((eWhatsAppStatus)eWAStatus).GetDescription(); } catch { }
                // Only the first row with a readable total sets TotalRecord; it counts records
                // across all pages.
                if (TotalRecord == 0) { try { TotalRecord = Convert.ToInt32(dr[CS.TotalRecord]); } catch { } }
                // Checks the formatted schedule text, which now carries the ScheduleTime name; one
                // non-empty value anywhere on the page makes that column visible.
                if(!Validation.zIsNullOrEmpty(dr[CS.ScheduleTime])) Scheduled = true; 
            }
            dgvLog.DataSource = dt;

            int DisplayIndex = 0;
            // Fixed display order of the shown columns; each of these names must exist in dt, as
            // these lines run outside any try.
            dgvLog.Columns[CS.Select].DisplayIndex = DisplayIndex++;
            dgvLog.Columns[CS.Module].DisplayIndex = DisplayIndex++;
            dgvLog.Columns[CS.Status].DisplayIndex = DisplayIndex++;
            dgvLog.Columns[CS.SentTime].DisplayIndex = DisplayIndex++;
            dgvLog.Columns[CS.MobileNo].DisplayIndex = DisplayIndex++;
            dgvLog.Columns[CS.WAGroupIdOrName].DisplayIndex = DisplayIndex++;
            dgvLog.Columns[CS.ScheduleTime].DisplayIndex = DisplayIndex++;
            dgvLog.Columns[CS.NotificationText].DisplayIndex = DisplayIndex++;
            dgvLog.Columns[CS.InsertTime].DisplayIndex = DisplayIndex++;
            dgvLog.Columns[CS.LastUpdateTime].DisplayIndex = DisplayIndex++;
            // All other columns are hidden but kept: ChangeStatus reads eWhatsAppStatus and
            // ZohoWhatsAppMsgId from hidden cells, so they must stay in dt.
            foreach (DataGridViewColumn col in dgvLog.Columns)
            {
                string colName = col.Name;
                if (colName == CS.Select || colName == CS.MobileNo || colName == CS.WAGroupIdOrName || colName == CS.NotificationText || colName == CS.Module || colName == CS.Status || colName == CS.SentTime || colName == CS.InsertTime || colName == CS.LastUpdateTime) continue;
                if (colName == CS.ScheduleTime && Scheduled) continue;
                try { dgvLog.Columns[col.Name].Visible = false; } catch { }
            }
            //-Calculate Pages
            TotalPages = (int)Math.Ceiling((TotalRecord / (ZU.WALogRecordPPage * 1.0)));
            // No records gives 0 pages, raised to 1 so the page combo has an entry.
            if (TotalPages == 0) TotalPages = 1;

            LoadPagescmb();
            //-Count
            SetTotalCount();
            this.Cursor = Cursors.Default;
        }


        /// <summary>
        /// A click on any cell of a data row flips its Select value; RowIndex is -1 for the header,
        /// which is left to the handler below. The grid edits only from code, so these handlers are
        /// how a checkbox changes.
        /// </summary>
        private void dgvLog_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                int colindex = dgvLog.Columns["Select"].Index;
                // The cast expects a bool in the cell, which FillLogGrid sets for every row.
                dgvLog.Rows[e.RowIndex].Cells[colindex].Value = !(Boolean)dgvLog.Rows[e.RowIndex].Cells[colindex].Value;

                //-Count
                SetTotalCount();
            }
        }

        private void dgvLog_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicking the Select header toggles all rows: if any row is unchecked, every row is
            // checked; if all are checked, every row is cleared.
            if (e.ColumnIndex == dgvLog.Columns["Select"].Index)
            {
                int CheckedRows = 0;
                this.Cursor = Cursors.WaitCursor;

                for (int i = 0; dgvLog.Rows.Count > i; i++)
                {
                    if (dgvLog.Rows[i].Cells[e.ColumnIndex].Selected)
                        dgvLog.Rows[i].Cells[e.ColumnIndex].Selected = true;
                    // CheckedRows ends as the number of rows whose Select value is false.
                    if (!(Boolean)dgvLog.Rows[i].Cells[e.ColumnIndex].Value)
                        CheckedRows++;
                }

                if (CheckedRows != 0)
                {
                    for (int i = 0; dgvLog.Rows.Count > i; i++)
                        dgvLog.Rows[i].Cells[e.ColumnIndex].Value = true;
                }
                else
                {
                    for (int i = 0; dgvLog.Rows.Count > i; i++)
                        dgvLog.Rows[i].Cells[e.ColumnIndex].Value = false;
                }
                this.Cursor = Cursors.Default;
                //-Count
                SetTotalCount();
            }
        }

        private void chkAutoStartupApp_CheckedChanged(object sender, EventArgs e)
        {
            TU.AutoStartupApp(chkAutoStartupApp.Checked);
        }
        /// <summary>
        /// Only rows of the page shown can be resent or skipped, as the selection lives in dgvLog's
        /// Select cells.
        /// </summary>
        private void btnResend_Click(object sender, EventArgs e)
        {
            ChangeStatus(eWhatsAppStatus.Pending);
        }
      
        private void btnSkip_Click(object sender, EventArgs e)
        {
            ChangeStatus(eWhatsAppStatus.Skip);
        }

        /// <summary>
        /// Sends the ids of the selected rows that qualify to the status service (CF=5) as a JSON
        /// array. Resend takes any row not already Pending. Skip takes only rows that are
        /// Pending. The grid reloads only after the service reports success.
        /// </summary>
        private void ChangeStatus(eWhatsAppStatus NewStatus)
        {
            this.Cursor = Cursors.WaitCursor;
            List<int> lstWAIds = new List<int>();
            // Selected rows that do not qualify for NewStatus are left out without notice, so the
            // count in the prompt can be lower than lblSelected.
            foreach (DataGridViewRow dr in dgvLog.Rows)
            {
                if (Convert.ToBoolean(dr.Cells[CS.Select].Value)) {
                    int DrStatus = Convert.ToInt32(dr.Cells[CS.eWhatsAppStatus].Value);
                    if ((NewStatus == eWhatsAppStatus.Pending && DrStatus != (int)eWhatsAppStatus.Pending) || ((NewStatus == eWhatsAppStatus.Skip && DrStatus == (int)eWhatsAppStatus.Pending)))
                    {
                        lstWAIds.Add(Convert.ToInt32(dr.Cells[CS.ZohoWhatsAppMsgId].Value));
                    }
                }
            }
            if (lstWAIds.Count > 0)
            {
                if (MessageBox.Show($"Are you sure to {(NewStatus == eWhatsAppStatus.Pending ? "Resend" : "Skip")} {lstWAIds.Count} Message(s)?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    bool Success = false;
                    string resMsg = "";
                    string ResTitle = "";
                    try
                    {
                        var json = JsonConvert.SerializeObject(lstWAIds);
                        var client = new HttpClient();
                        // A timeout of -1 ms equals an infinite timeout, so the call waits as long
                        // as the server takes.
                        client.Timeout = new TimeSpan(0, 0, 0, 0, -1);
                        client.DefaultRequestHeaders.Add("Accept-Charset", "UTF-8");
                        client.DefaultRequestHeaders.Add("Accept", "application/json");
                        client.DefaultRequestHeaders.Add("cache-control", "no-cache");
                        client.DefaultRequestHeaders.Add("Connection", "keep-alive");
                        var url = LocalUrl + "API/WhatsApp/WhatsApp.aspx?CF=5&"+ CS.WhatsAppStatus + "=" + (int)NewStatus;
                        var method = new HttpMethod("POST");
                        var httpRequestMessage = new HttpRequestMessage(method, url) { Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json") };
                        httpRequestMessage.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                        // Reading Result blocks the UI thread until the response arrives; the wait
                        // cursor is the only feedback meanwhile.
                        var task = client.SendAsync(httpRequestMessage);
                        var response = task.Result;
                        // The body is parsed whatever the HTTP status; a transport failure or an
                        // unparsable body ends in the catch below with the title Exception.
                        ZohoWhatsAppComm Response = response.Content.ReadAsStringAsync().Result.zDeserializeJSON<ZohoWhatsAppComm>();
                        if (Response.Success == CS.success)
                        {
                            Success = true;
                            ResTitle = "Success";
                            resMsg = Validation.zIsNullOrEmpty(Response.Message) ? "Selected Message(s) will be " + (NewStatus == eWhatsAppStatus.Pending ? "Resent" : "Skipped") : Response.Message;

                        }
                        else { ResTitle = "Fail"; resMsg = Validation.zIsNullOrEmpty(Response.Message) ? "Something went wrong" : Response.Message; }
                    }
                    catch (Exception ex) { ResTitle = "Exception"; resMsg = ex.Message; }
                    MessageBox.Show(resMsg, ResTitle, MessageBoxButtons.OK);
                    // The page is refetched only on success, so the grid shows the new statuses
                    // and a fresh preselection.
                    if (Success) FillLogGrid();
                }
            }
            else
            {
                // Reached when no selected row qualifies, including when none is selected.
                MessageBox.Show("There is No Message to " + (NewStatus == eWhatsAppStatus.Pending ? "Resend" : "Skip"), "Oops...", MessageBoxButtons.OK);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Export ignores the page combo: GetLogData is called with IsExport true, and any failure
        /// text it put in lblMsg is shown in a message box instead.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;          
            List<ZohoWhatsAppMsgLog> lstWAMsgLog = new List<ZohoWhatsAppMsgLog>();
            //-Get Log Data
            if (!GetLogData(true, ref lstWAMsgLog))
            {
                MessageBox.Show(lblMsg.Text, "Error", MessageBoxButtons.OK);
            }
            else
            {
                //-Export Logs
                ExportLog(lstWAMsgLog);
            }
            this.Cursor = Cursors.Default;
        }


        /// <summary>
        /// Writes the list to WhatsApp_Log.xls in a folder the user picks, then offers to open that
        /// folder. SaveFolder is empty on the first call, which fails Directory.Exists and opens
        /// the folder dialog; cancelling it ends the export.
        /// </summary>
        private void ExportLog(List<ZohoWhatsAppMsgLog> lstWAMsgLog,string SaveFolder = "")
        {
            if (!System.IO.Directory.Exists(SaveFolder))
            {
                var fbd = new FolderBrowserDialog();
                fbd.ShowNewFolderButton = true;
                fbd.Description = "Select Path to Export Data...";
                if (fbd.ShowDialog() == DialogResult.OK) SaveFolder = fbd.SelectedPath;
                else return;
            }
            string   ReportName = "WhatsApp_Log"; 
            string destPath = SaveFolder + "\\" + ReportName + ".xls";
            // Answering Yes deletes the old file first; answering No keeps it, and the export
            // below still goes to the same path.
            if (System.IO.File.Exists(destPath))
            {
                if (MessageBox.Show($"File Named \"{destPath}\" already Exist. \nDo you want to Overwrite?", "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    try
                    {
                        System.IO.File.Delete(destPath);
                    }
                    catch (Exception ex)
                    {
                        // Retry calls ExportLog again with the chosen folder, so the dialog is
                        // skipped and the overwrite check runs again; each retry nests one more
                        // call.
                        if (MessageBox.Show(ex.Message + "\n Please close the file and try again.", "Confirm Retry", MessageBoxButtons.RetryCancel, MessageBoxIcon.Question) == DialogResult.Retry)
                        { ExportLog(lstWAMsgLog, SaveFolder); return; }
                        else{MessageBox.Show(ex.Message); return;}
                    }
                }
            }    
            string fields = ""; DataTable dt = ZU.ListToDatatable<ZohoWhatsAppMsgLog>(lstWAMsgLog, "", ref fields);
            //-EXport To Excel
            string Msg = "";
            // A false result from BU.ExportWALog shows the text it put in Msg; otherwise the user
            // is offered the folder.
            if (!BU.ExportWALog(dt, destPath, ref Msg)) {
                MessageBox.Show(Msg, "Append to Excel", MessageBoxButtons.OK);
            }
            else if (MessageBox.Show("File saved to : " + destPath + " \nDo you want to open folder location?", "Export Successfully", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
            {
                // Explorer is started from the WINDIR folder with the save folder as its argument,
                // which opens that folder.
                string WinDir = Environment.GetEnvironmentVariable("WINDIR");
                System.Diagnostics.Process prc = new System.Diagnostics.Process();
                prc.StartInfo.FileName = WinDir + @"\explorer.exe";
                prc.StartInfo.Arguments = SaveFolder;
                prc.Start();
            }
        }


        /// <summary>
        /// Runs once, 10 ms after start by the designer's interval: it maximises the form, stops
        /// itself, and only then opens the IsSeach gate and runs the first fetch, after Load's
        /// bindings are done.
        /// </summary>
        private void tmrMaximizeForm_Tick(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Maximized;
            tmrMaximizeForm.Stop();
            IsSeach = true;
            FillLogGrid();
        }


    }

    public partial class FrmWAViewLog
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which holds tmrMaximizeForm and toolTip1, before
            // the base class's own disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Set in the designer to edit only from code, with full-row selection; its CellClick and
        /// ColumnHeaderMouseClick handlers are the only ways the Select column changes.
        /// </summary>
        private System.Windows.Forms.DataGridView dgvLog;
        private System.Windows.Forms.DateTimePicker dtpToInsertTime;
        private System.Windows.Forms.DateTimePicker dtpFromInsertTime;
        private System.Windows.Forms.ComboBox cmbOrg;
        /// <summary>
        /// Enabled in the designer with a 10 ms interval and started again in Load; its first tick
        /// triggers the first fetch.
        /// </summary>
        private System.Windows.Forms.Timer tmrMaximizeForm;
        private System.Windows.Forms.ComboBox cmbWAStatus;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtMobileNo;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cmbModule;
        private System.Windows.Forms.Label lblSelected;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblTotal;
        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.Button btnResend;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Its entries are built by LoadPagescmb with page numbers as values; the DropDownList
        /// style keeps the user to those entries.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbPageNo;
        private System.Windows.Forms.CheckBox chkAutoStartupApp;
        private System.Windows.Forms.Button btnSkip;
        private System.Windows.Forms.Button btnExport;
        /// <summary>
        /// Wired to chkTime_CheckedChanged through CheckedChanged, while chkScheduleTime and
        /// chkSentTime reach the same handler through CheckStateChanged; for two-state boxes both
        /// events fire on each toggle.
        /// </summary>
        private System.Windows.Forms.CheckBox chkInsertTime;
        private System.Windows.Forms.CheckBox chkScheduleTime;
        private System.Windows.Forms.DateTimePicker dtpToSentTime;
        private System.Windows.Forms.DateTimePicker dtpFromSentTime;
        private System.Windows.Forms.CheckBox chkSentTime;
        private System.Windows.Forms.DateTimePicker dtpToScheduleTime;
        private System.Windows.Forms.DateTimePicker dtpFromScheduleTime;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWAViewLog));
            this.dgvLog = new System.Windows.Forms.DataGridView();
            this.dtpToInsertTime = new System.Windows.Forms.DateTimePicker();
            this.dtpFromInsertTime = new System.Windows.Forms.DateTimePicker();
            this.cmbWAStatus = new System.Windows.Forms.ComboBox();
            this.cmbOrg = new System.Windows.Forms.ComboBox();
            this.tmrMaximizeForm = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkAutoStartupApp = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.dtpToSentTime = new System.Windows.Forms.DateTimePicker();
            this.dtpFromSentTime = new System.Windows.Forms.DateTimePicker();
            this.chkSentTime = new System.Windows.Forms.CheckBox();
            this.dtpToScheduleTime = new System.Windows.Forms.DateTimePicker();
            this.dtpFromScheduleTime = new System.Windows.Forms.DateTimePicker();
            this.chkScheduleTime = new System.Windows.Forms.CheckBox();
            this.chkInsertTime = new System.Windows.Forms.CheckBox();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnSkip = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbPageNo = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbModule = new System.Windows.Forms.ComboBox();
            this.btnResend = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.lblSelected = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblTotal = new System.Windows.Forms.Label();
            this.txtMobileNo = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblMsg = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLog)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvLog
            // 
            this.dgvLog.AllowUserToAddRows = false;
            this.dgvLog.AllowUserToDeleteRows = false;
            this.dgvLog.AllowUserToOrderColumns = true;
            this.dgvLog.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.AliceBlue;
            this.dgvLog.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvLog.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dgvLog.BackgroundColor = System.Drawing.SystemColors.ActiveCaption;
            this.dgvLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvLog.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvLog.Location = new System.Drawing.Point(9, 112);
            this.dgvLog.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dgvLog.Name = "dgvLog";
            this.dgvLog.RowHeadersVisible = false;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgvLog.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvLog.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvLog.Size = new System.Drawing.Size(831, 563);
            this.dgvLog.TabIndex = 12;
            this.dgvLog.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvLog_CellClick);
            this.dgvLog.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvLog_ColumnHeaderMouseClick);
            // 
            // dtpToInsertTime
            // 
            this.dtpToInsertTime.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpToInsertTime.Location = new System.Drawing.Point(464, 13);
            this.dtpToInsertTime.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dtpToInsertTime.Name = "dtpToInsertTime";
            this.dtpToInsertTime.Size = new System.Drawing.Size(87, 20);
            this.dtpToInsertTime.TabIndex = 1;
            this.dtpToInsertTime.ValueChanged += new System.EventHandler(this.dtpToDate_ValueChanged);
            // 
            // dtpFromInsertTime
            // 
            this.dtpFromInsertTime.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpFromInsertTime.Location = new System.Drawing.Point(371, 13);
            this.dtpFromInsertTime.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dtpFromInsertTime.Name = "dtpFromInsertTime";
            this.dtpFromInsertTime.Size = new System.Drawing.Size(87, 20);
            this.dtpFromInsertTime.TabIndex = 0;
            this.dtpFromInsertTime.ValueChanged += new System.EventHandler(this.dtpFromDate_ValueChanged);
            // 
            // cmbWAStatus
            // 
            this.cmbWAStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWAStatus.FormattingEnabled = true;
            this.cmbWAStatus.Location = new System.Drawing.Point(48, 41);
            this.cmbWAStatus.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbWAStatus.Name = "cmbWAStatus";
            this.cmbWAStatus.Size = new System.Drawing.Size(93, 24);
            this.cmbWAStatus.TabIndex = 29;
            this.cmbWAStatus.SelectedIndexChanged += new System.EventHandler(this.cmbWAStatus_SelectedIndexChanged);
            // 
            // cmbOrg
            // 
            this.cmbOrg.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbOrg.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbOrg.FormattingEnabled = true;
            this.cmbOrg.Location = new System.Drawing.Point(48, 14);
            this.cmbOrg.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbOrg.Name = "cmbOrg";
            this.cmbOrg.Size = new System.Drawing.Size(238, 24);
            this.cmbOrg.TabIndex = 11;
            this.cmbOrg.SelectedIndexChanged += new System.EventHandler(this.cmbOrg_SelectedIndexChanged);
            // 
            // tmrMaximizeForm
            // 
            this.tmrMaximizeForm.Enabled = true;
            this.tmrMaximizeForm.Interval = 10;
            this.tmrMaximizeForm.Tick += new System.EventHandler(this.tmrMaximizeForm_Tick);
            // 
            // chkAutoStartupApp
            // 
            this.chkAutoStartupApp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkAutoStartupApp.AutoSize = true;
            this.chkAutoStartupApp.Location = new System.Drawing.Point(615, 71);
            this.chkAutoStartupApp.Name = "chkAutoStartupApp";
            this.chkAutoStartupApp.Size = new System.Drawing.Size(101, 20);
            this.chkAutoStartupApp.TabIndex = 1093;
            this.chkAutoStartupApp.Text = "Run on Startup";
            this.chkAutoStartupApp.UseVisualStyleBackColor = true;
            this.chkAutoStartupApp.CheckedChanged += new System.EventHandler(this.chkAutoStartupApp_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.groupBox2.Controls.Add(this.dtpToSentTime);
            this.groupBox2.Controls.Add(this.dtpFromSentTime);
            this.groupBox2.Controls.Add(this.chkSentTime);
            this.groupBox2.Controls.Add(this.dtpToScheduleTime);
            this.groupBox2.Controls.Add(this.dtpFromScheduleTime);
            this.groupBox2.Controls.Add(this.chkScheduleTime);
            this.groupBox2.Controls.Add(this.chkInsertTime);
            this.groupBox2.Controls.Add(this.btnExport);
            this.groupBox2.Controls.Add(this.btnSkip);
            this.groupBox2.Controls.Add(this.chkAutoStartupApp);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.cmbPageNo);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.cmbModule);
            this.groupBox2.Controls.Add(this.btnResend);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.lblSelected);
            this.groupBox2.Controls.Add(this.cmbWAStatus);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.lblTotal);
            this.groupBox2.Controls.Add(this.txtMobileNo);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.cmbOrg);
            this.groupBox2.Controls.Add(this.dtpToInsertTime);
            this.groupBox2.Controls.Add(this.dtpFromInsertTime);
            this.groupBox2.Location = new System.Drawing.Point(9, 8);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Size = new System.Drawing.Size(831, 96);
            this.groupBox2.TabIndex = 32;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Filter";
            // 
            // dtpToSentTime
            // 
            this.dtpToSentTime.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpToSentTime.Location = new System.Drawing.Point(464, 68);
            this.dtpToSentTime.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dtpToSentTime.Name = "dtpToSentTime";
            this.dtpToSentTime.Size = new System.Drawing.Size(87, 20);
            this.dtpToSentTime.TabIndex = 1102;
            this.dtpToSentTime.ValueChanged += new System.EventHandler(this.dtpToDate_ValueChanged);
            // 
            // dtpFromSentTime
            // 
            this.dtpFromSentTime.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpFromSentTime.Location = new System.Drawing.Point(371, 68);
            this.dtpFromSentTime.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dtpFromSentTime.Name = "dtpFromSentTime";
            this.dtpFromSentTime.Size = new System.Drawing.Size(87, 20);
            this.dtpFromSentTime.TabIndex = 1101;
            this.dtpFromSentTime.ValueChanged += new System.EventHandler(this.dtpFromDate_ValueChanged);
            // 
            // chkSentTime
            // 
            this.chkSentTime.AutoSize = true;
            this.chkSentTime.Location = new System.Drawing.Point(313, 68);
            this.chkSentTime.Name = "chkSentTime";
            this.chkSentTime.Size = new System.Drawing.Size(53, 20);
            this.chkSentTime.TabIndex = 1100;
            this.chkSentTime.Text = "Sent:";
            this.chkSentTime.UseVisualStyleBackColor = true;
            this.chkSentTime.CheckStateChanged += new System.EventHandler(this.chkTime_CheckedChanged);
            // 
            // dtpToScheduleTime
            // 
            this.dtpToScheduleTime.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpToScheduleTime.Location = new System.Drawing.Point(464, 41);
            this.dtpToScheduleTime.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dtpToScheduleTime.Name = "dtpToScheduleTime";
            this.dtpToScheduleTime.Size = new System.Drawing.Size(87, 20);
            this.dtpToScheduleTime.TabIndex = 1099;
            this.dtpToScheduleTime.ValueChanged += new System.EventHandler(this.dtpToDate_ValueChanged);
            // 
            // dtpFromScheduleTime
            // 
            this.dtpFromScheduleTime.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpFromScheduleTime.Location = new System.Drawing.Point(371, 41);
            this.dtpFromScheduleTime.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dtpFromScheduleTime.Name = "dtpFromScheduleTime";
            this.dtpFromScheduleTime.Size = new System.Drawing.Size(87, 20);
            this.dtpFromScheduleTime.TabIndex = 1098;
            this.dtpFromScheduleTime.ValueChanged += new System.EventHandler(this.dtpFromDate_ValueChanged);
            // 
            // chkScheduleTime
            // 
            this.chkScheduleTime.AutoSize = true;
            this.chkScheduleTime.Location = new System.Drawing.Point(292, 44);
            this.chkScheduleTime.Name = "chkScheduleTime";
            this.chkScheduleTime.Size = new System.Drawing.Size(74, 20);
            this.chkScheduleTime.TabIndex = 1097;
            this.chkScheduleTime.Text = "Schedule:";
            this.chkScheduleTime.UseVisualStyleBackColor = true;
            this.chkScheduleTime.CheckStateChanged += new System.EventHandler(this.chkTime_CheckedChanged);
            // 
            // chkInsertTime
            // 
            this.chkInsertTime.AutoSize = true;
            this.chkInsertTime.Checked = true;
            this.chkInsertTime.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkInsertTime.Location = new System.Drawing.Point(304, 16);
            this.chkInsertTime.Name = "chkInsertTime";
            this.chkInsertTime.Size = new System.Drawing.Size(62, 20);
            this.chkInsertTime.TabIndex = 1096;
            this.chkInsertTime.Text = "Insert:";
            this.chkInsertTime.UseVisualStyleBackColor = true;
            this.chkInsertTime.CheckedChanged += new System.EventHandler(this.chkTime_CheckedChanged);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExport.Location = new System.Drawing.Point(727, 68);
            this.btnExport.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(98, 24);
            this.btnExport.TabIndex = 1095;
            this.btnExport.Text = "Export";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnSkip
            // 
            this.btnSkip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSkip.Location = new System.Drawing.Point(727, 38);
            this.btnSkip.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(98, 27);
            this.btnSkip.TabIndex = 1094;
            this.btnSkip.Text = "Skip";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(154, 69);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 16);
            this.label2.TabIndex = 41;
            this.label2.Text = "Page:";
            // 
            // cmbPageNo
            // 
            this.cmbPageNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPageNo.FormattingEnabled = true;
            this.cmbPageNo.Location = new System.Drawing.Point(192, 66);
            this.cmbPageNo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbPageNo.Name = "cmbPageNo";
            this.cmbPageNo.Size = new System.Drawing.Size(93, 24);
            this.cmbPageNo.TabIndex = 40;
            this.cmbPageNo.SelectedIndexChanged += new System.EventHandler(this.cmbPageNo_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(145, 45);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(46, 16);
            this.label6.TabIndex = 34;
            this.label6.Text = "Module:";
            // 
            // cmbModule
            // 
            this.cmbModule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModule.FormattingEnabled = true;
            this.cmbModule.Location = new System.Drawing.Point(192, 40);
            this.cmbModule.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbModule.Name = "cmbModule";
            this.cmbModule.Size = new System.Drawing.Size(93, 24);
            this.cmbModule.TabIndex = 33;
            this.cmbModule.SelectedIndexChanged += new System.EventHandler(this.cmbModule_SelectedIndexChanged);
            // 
            // btnResend
            // 
            this.btnResend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnResend.Location = new System.Drawing.Point(727, 10);
            this.btnResend.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnResend.Name = "btnResend";
            this.btnResend.Size = new System.Drawing.Size(98, 27);
            this.btnResend.TabIndex = 39;
            this.btnResend.Text = "Resend";
            this.btnResend.UseVisualStyleBackColor = true;
            this.btnResend.Click += new System.EventHandler(this.btnResend_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 45);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(44, 16);
            this.label4.TabIndex = 31;
            this.label4.Text = "Status:";
            // 
            // lblSelected
            // 
            this.lblSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSelected.AutoSize = true;
            this.lblSelected.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelected.Location = new System.Drawing.Point(688, 43);
            this.lblSelected.Name = "lblSelected";
            this.lblSelected.Size = new System.Drawing.Size(28, 13);
            this.lblSelected.TabIndex = 38;
            this.lblSelected.Text = "000";
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(634, 42);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(54, 16);
            this.label8.TabIndex = 37;
            this.label8.Text = "Selected:";
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(652, 15);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(36, 16);
            this.label7.TabIndex = 35;
            this.label7.Text = "Total:";
            // 
            // lblTotal
            // 
            this.lblTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTotal.AutoSize = true;
            this.lblTotal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotal.Location = new System.Drawing.Point(688, 17);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new System.Drawing.Size(28, 13);
            this.lblTotal.TabIndex = 36;
            this.lblTotal.Text = "000";
            // 
            // txtMobileNo
            // 
            this.txtMobileNo.Location = new System.Drawing.Point(48, 69);
            this.txtMobileNo.Name = "txtMobileNo";
            this.txtMobileNo.Size = new System.Drawing.Size(93, 20);
            this.txtMobileNo.TabIndex = 32;
            this.txtMobileNo.Leave += new System.EventHandler(this.txtMobileNo_Leave);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(4, 69);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(43, 16);
            this.label5.TabIndex = 32;
            this.label5.Text = "Mobile:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(31, 16);
            this.label3.TabIndex = 30;
            this.label3.Text = "Org:";
            // 
            // lblMsg
            // 
            this.lblMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMsg.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMsg.Location = new System.Drawing.Point(16, 120);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(818, 38);
            this.lblMsg.TabIndex = 33;
            this.lblMsg.Text = "Filter Log";
            this.lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FrmWAViewLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(846, 682);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.dgvLog);
            this.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 650);
            this.Name = "FrmWAViewLog";
            this.Text = "WhatsApp Log";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmWAViewLog_Load);
            this.Controls.SetChildIndex(this.dgvLog, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.Controls.SetChildIndex(this.lblMsg, 0);
            this.Controls.SetChildIndex(this.lblSuccessMsg, 0);
            this.Controls.SetChildIndex(this.lblFailureMsg, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dgvLog)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
