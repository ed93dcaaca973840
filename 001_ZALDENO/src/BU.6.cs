/*
 * Manages per-client report column settings, notifications, SMS balances and SMS client events.
 * Report settings flow from SetReportSettingStructure, which loads saved GridHelper rows or
 * defaults, into BindHelperGrid, which binds them to an editor grid. grdReport_OnRowDataBound
 * fills each row of that grid with checkboxes and dropdowns built from the lookup tables below,
 * and GetFilterDt later reads those controls back to save the rows or return them as a table.
 * Notifications are worded by SetNotificationText and inserted by CrateNotification, while
 * GetNotification keeps a per-client table in the shared dsNotification set that SetNotification
 * refreshes. The SMS helpers read the client's current subscription.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Utility;

namespace ZALDENO
{
    public partial class BU
    {
        #region "Report Setting"
        /// <summary>
        /// Reads the font setting through GetNameValue, keyed by the current client's id;
        /// GetReportFontSize below does the same for the size.
        /// </summary>
        public static string GetReportFont()
        {
            return GetNameValue(eNameValue.ReportFont, GetClientId());
        }
        public static string GetReportFontSize()
        {
            return GetNameValue(eNameValue.ReportFontSize, GetClientId());
        }

        /// <summary>
        /// Returns false for every report, whatever page is passed.
        /// </summary>
        public static Boolean IsBillTypeReport(ePage Report)
        {
            return false;
        }
        /// <summary>
        /// Returns the column settings for one report page and template: the client's saved
        /// GridHelper rows, or the default format when defaults are asked for or nothing has been
        /// saved yet.
        /// </summary>
        public static DataTable SetReportSettingStructure(bool IsLoadDefaultReport, ePage Report, int ReportTemplateId)
        {
            // Queried with GridHelperId 0 to get a table with the GridHelper columns, which the
            // default branch fills in place by ref; the other branch replaces it.
            DataTable dt = DX.Select(new GridHelper { GridHelperId = 0 });
            if (IsLoadDefaultReport)
            {
                SetDefaultReportFormat(ref dt, Report, IsLoadDefaultReport);
            }
            else
            {
                // Saved rows must match page, current client and template id together.
                dt = DX.Select(new GridHelper { ePage = (int)Report, ClientId = GetClientId(), ReportTemplateId = ReportTemplateId });
                if (dt.Rows.Count == 0)
                {
                    // No saved rows: calls itself with IsLoadDefaultReport true, which goes
                    // straight to the default branch, so the recursion is only one level deep.
                    return SetReportSettingStructure(true, Report, ReportTemplateId);
                }
            }
            return dt;
        }

        /// <summary>
        /// Fills the report-settings editor grid: loads the settings, lets
        /// CustomReport.AddNewColumn add entries for the columns of dtDetail, sorts the rows, then
        /// binds them.
        /// </summary>
        public static void BindHelperGrid(ref GridView grdReport, DataTable dtDetail, bool IsLoadDefaultReport, ePage Report, int ReportTemplateId)
        {
            DataTable dt = SetReportSettingStructure(IsLoadDefaultReport, Report, ReportTemplateId);
            CustomReport.AddNewColumn(dtDetail,ref dt);
            if (dt.Rows.Count > 0)
            {
                // CopyToDataTable throws on an empty row set, hence the count check. The sort is
                // ascending by eShowColumn, then by ColumnSrNo within each eShowColumn value.
                dt = dt.Select("", "eShowColumn, ColumnSrNo").CopyToDataTable();
            }
            // These eleven bound columns are shown only while DataBind runs: a GridView leaves the
            // cells of hidden bound fields empty, and a RowDataBound handler such as
            // grdReport_OnRowDataBound, raised during DataBind, reads its checkbox and dropdown
            // states from that cell text.
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.GridHelperId.ToString())].Visible = true;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eShowColumn.ToString())].Visible = true;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eGroup.ToString())].Visible = true;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eAlignment.ToString())].Visible = true;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eSummary.ToString())].Visible = true;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eNewPageAfter.ToString())].Visible = true;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eGroupSummary.ToString())].Visible = true;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eFontStyle.ToString())].Visible = true;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eSummaryTitle.ToString())].Visible = true;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eSortDirection.ToString())].Visible = true;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.IsPrintOnEachGroup.ToString())].Visible = true;
            grdReport.DataSource = dt;
            grdReport.DataBind();
            // Hidden again once the rows are bound; from here on the values live in each row's
            // checkboxes and dropdowns.
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.GridHelperId.ToString())].Visible = false;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eShowColumn.ToString())].Visible = false;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eGroup.ToString())].Visible = false;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eSummary.ToString())].Visible = false;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eAlignment.ToString())].Visible = false;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eNewPageAfter.ToString())].Visible = false;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eGroupSummary.ToString())].Visible = false;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eFontStyle.ToString())].Visible = false;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eSummaryTitle.ToString())].Visible = false;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.eSortDirection.ToString())].Visible = false;
            grdReport.Columns[GetColumnIndexByName(grdReport, enumRptFormat.IsPrintOnEachGroup.ToString())].Visible = false;
        }
        /// <summary>
        /// Per-row handler for the settings grid that copies the bound values into the row's
        /// template controls. grdFilter must be the grid being bound, since column positions are
        /// looked up on it by name.
        /// </summary>
        public static void grdReport_OnRowDataBound(ref GridView grdFilter, object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                System.Data.DataRowView data = (System.Data.DataRowView)e.Row.DataItem;
                Label lblColumnName = ((Label)e.Row.FindControl("lblColumnName"));
                TextBox txtFontColor = ((TextBox)e.Row.FindControl("txtFontColor"));
                TextBox txtBackColor = ((TextBox)e.Row.FindControl("txtBackColor"));
                TextBox txtFontSize = ((TextBox)e.Row.FindControl("txtFontSize"));
                decimal? FontSize = Utility.Validation.zToDecimal(data[CS.FontSize].ToString());
                // NullValue.decimalNull is the stored marker for no font size, so it and a failed
                // parse both show as an empty box rather than a number.
                txtFontSize.Text = (FontSize == NullValue.decimalNull) ? string.Empty : (FontSize != null) ? FontSize.ToString() : string.Empty;
                // The colour textboxes already hold their bound text at this point, so the column
                // name is tinted with the font colour and cell 1 gets the back colour.
                lblColumnName.Attributes.Add("style", "color:" + txtFontColor.Text);
                e.Row.Cells[1].Attributes.Add("style", "background-color:" + txtBackColor.Text);
                CheckBox chkIsPrintOnEachGroup = ((CheckBox)e.Row.FindControl("chkIsPrintOnEachGroup"));
                // Flag cells hold Yes or No as text; any other value, including an empty cell,
                // leaves the checkbox unchecked.
                int? dd = Utility.Validation.zToInt(e.Row.Cells[GetColumnIndexByName(grdFilter, enumRptFormat.IsPrintOnEachGroup.ToString())].Text);
                chkIsPrintOnEachGroup.Checked = (dd == Yes);
                CheckBox chkShowColunm = ((CheckBox)e.Row.FindControl("chkShowColunm"));
                dd = Utility.Validation.zToInt(e.Row.Cells[GetColumnIndexByName(grdFilter, enumRptFormat.eShowColumn.ToString())].Text);
                chkShowColunm.Checked = (dd == Yes);
                CheckBox chkIsGroup = ((CheckBox)e.Row.FindControl("chkIsGroup"));
                dd = Utility.Validation.zToInt(e.Row.Cells[GetColumnIndexByName(grdFilter, enumRptFormat.eGroup.ToString())].Text);
                chkIsGroup.Checked = (dd == Yes);
                DropDownList ddlSummary = ((DropDownList)e.Row.FindControl("ddlSummary"));
                // Each dropdown is rebound for every row, then its selection is taken from the
                // matching bound cell; a value that is not in the list makes the SelectedValue
                // setter throw.
                ddlSummary.DataSource = GetdtSummary();
                ddlSummary.DataValueField = enumRptFormat.eSummary.ToString();
                ddlSummary.DataTextField = "SummaryName";
                ddlSummary.DataBind();
                ddlSummary.SelectedValue = e.Row.Cells[GetColumnIndexByName(grdFilter, enumRptFormat.eSummary.ToString())].Text;
                DropDownList ddlAlignment = ((DropDownList)e.Row.FindControl("ddlAlignment"));
                ddlAlignment.DataSource = GetdtAlignment();
                ddlAlignment.DataValueField = "AlignmentId";
                ddlAlignment.DataTextField = "AlignmentName";
                ddlAlignment.DataBind();
                ddlAlignment.SelectedValue = e.Row.Cells[GetColumnIndexByName(grdFilter, enumRptFormat.eAlignment.ToString())].Text;
                DropDownList ddlSortDirection = ((DropDownList)e.Row.FindControl("ddlSortDirection"));
                ddlSortDirection.DataSource = GetSortDirectionDt();
                ddlSortDirection.DataValueField = "SortDirectionId";
                ddlSortDirection.DataTextField = "SortDirectionName";
                ddlSortDirection.DataBind();
                ddlSortDirection.SelectedValue = e.Row.Cells[GetColumnIndexByName(grdFilter, enumRptFormat.eSortDirection.ToString())].Text;
                CheckBox chkIsNewPage = ((CheckBox)e.Row.FindControl("chkIsNewPage"));
                dd = Utility.Validation.zToInt(e.Row.Cells[GetColumnIndexByName(grdFilter, enumRptFormat.eNewPageAfter.ToString())].Text);
                chkIsNewPage.Checked = (dd == Yes);
                CheckBox chkIsSummary = ((CheckBox)e.Row.FindControl("chkIsSummary"));
                dd = Utility.Validation.zToInt(e.Row.Cells[GetColumnIndexByName(grdFilter, enumRptFormat.eGroupSummary.ToString())].Text);
                chkIsSummary.Checked = (dd == Yes);
                CheckBox chkIsSummaryTitle = ((CheckBox)e.Row.FindControl("chkIsSummaryTitle"));
                dd = Utility.Validation.zToInt(e.Row.Cells[GetColumnIndexByName(grdFilter, enumRptFormat.eSummaryTitle.ToString())].Text);
                chkIsSummaryTitle.Checked = (dd == Yes);
                CheckBox chkIsBold = ((CheckBox)e.Row.FindControl("chkIsBold"));
                dd = Utility.Validation.zToInt(e.Row.Cells[GetColumnIndexByName(grdFilter, enumRptFormat.eFontStyle.ToString())].Text);
                // Font style is the one flag compared with eFontStyle.Bold instead of Yes; any
                // other stored style shows as not bold.
                chkIsBold.Checked = (dd == (int)eFontStyle.Bold);
            }
        }
        /// <summary>
        /// Rebuilds the grid's column set from columns and instantiates each TemplateField's
        /// templates again into the existing header, data and footer cells. An empty collection
        /// leaves the grid untouched.
        /// </summary>
        public static void RepairGridViewTemplateColumns(ref GridView grdReportData, DataControlFieldCollection columns)
        {
            if (columns.Count == 0)
                return;

            grdReportData.Columns.Clear();

            foreach (DataControlField field in columns)
            {
                grdReportData.Columns.Add(field);
                // Only fields whose exact type is TemplateField are re-instantiated; subclasses
                // and other field types are only added back.
                if (field.GetType() == typeof(TemplateField))
                {
                    TemplateField templateField = (TemplateField)field;
                    // The index is the field's position after being added back, which matches its
                    // position in columns because the grid was cleared first.
                    int index = grdReportData.Columns.IndexOf(templateField);

                    // HeaderRow and FooterRow are used whenever the matching template exists, so
                    // the grid must already have those rows built.
                    if (templateField.HeaderTemplate != null)
                        templateField.HeaderTemplate.InstantiateIn(grdReportData.HeaderRow.Cells[index]);

                    foreach (GridViewRow row in grdReportData.Rows)
                    {
                        // The row being edited gets EditItemTemplate when one is defined;
                        // otherwise every row, including the edited one, gets ItemTemplate.
                        if (grdReportData.EditIndex == row.RowIndex && templateField.EditItemTemplate != null)
                            templateField.EditItemTemplate.InstantiateIn(row.Cells[index]);
                        else if (templateField.ItemTemplate != null)
                            templateField.ItemTemplate.InstantiateIn(row.Cells[index]);
                    }

                    if (templateField.FooterTemplate != null)
                        templateField.FooterTemplate.InstantiateIn(grdReportData.FooterRow.Cells[index]);
                }
            }
        }
        /// <summary>
        /// Reads every row of the settings grid back into GridHelper objects. With IsSave each one
        /// is updated or inserted; with IsGetDt each one is also returned as a row of a table with
        /// the GridHelper columns. With neither flag the result is an empty table with no columns.
        /// </summary>
        public static DataTable GetFilterDt(ref GridView grdFilter, bool IsGetDt, bool IsSave, ePage Report, int ReportTemplateId)
        {
            DataTable dtSave = new DataTable();
            if (IsGetDt)
            {
                dtSave = DX.Select(new GridHelper { GridHelperId = 0 }).Clone();
                // GridHelper rows keep their Filter, so the table may have the column already (as
                // SetReport also checks).
                if (!dtSave.Columns.Contains(CS.Filter))
                    dtSave.Columns.Add(CS.Filter);
            }
            for (int i = 0; i < grdFilter.Rows.Count; i++)
            {
                // A GridView renders an empty bound cell as the text &nbsp;, which fails the
                // integer test below like any other non-number.
                string GridHelperId = grdFilter.Rows[i].Cells[GetColumnIndexByName(grdFilter, enumRptFormat.GridHelperId.ToString())].Text;
                Label lblColumnName = ((Label)grdFilter.Rows[i].FindControl("lblColumnName"));
                TextBox txtFontColor = ((TextBox)grdFilter.Rows[i].FindControl("txtFontColor"));
                TextBox txtBackColor = ((TextBox)grdFilter.Rows[i].FindControl("txtBackColor"));
                TextBox txtColumnTitle = ((TextBox)grdFilter.Rows[i].FindControl("txtColumnTitle"));
                TextBox txtFilter = ((TextBox)grdFilter.Rows[i].FindControl("txtFilter"));
                CheckBox chkShowColunm = ((CheckBox)grdFilter.Rows[i].FindControl("chkShowColunm"));
                TextBox txtColumnSrNo = ((TextBox)grdFilter.Rows[i].FindControl("txtColumnSrNo"));
                CheckBox chkIsGroup = ((CheckBox)grdFilter.Rows[i].FindControl("chkIsGroup"));
                TextBox txtGroupSrNo = ((TextBox)grdFilter.Rows[i].FindControl("txtGroupSrNo"));
                TextBox txtHeaderRow = ((TextBox)grdFilter.Rows[i].FindControl("txtHeaderRow"));
                DropDownList ddlSummary = ((DropDownList)grdFilter.Rows[i].FindControl("ddlSummary"));
                TextBox txtSortOrder = ((TextBox)grdFilter.Rows[i].FindControl("txtSortOrder"));
                DropDownList ddlSortDirection = ((DropDownList)grdFilter.Rows[i].FindControl("ddlSortDirection"));
                DropDownList ddlAlignment = ((DropDownList)grdFilter.Rows[i].FindControl("ddlAlignment"));
                TextBox txtWidth = ((TextBox)grdFilter.Rows[i].FindControl("txtWidth"));
                CheckBox chkIsNewPage = ((CheckBox)grdFilter.Rows[i].FindControl("chkIsNewPage"));
                CheckBox chkIsSummary = ((CheckBox)grdFilter.Rows[i].FindControl("chkIsSummary"));
                CheckBox chkIsSummaryTitle = ((CheckBox)grdFilter.Rows[i].FindControl("chkIsSummaryTitle"));
                CheckBox chkIsBold = ((CheckBox)grdFilter.Rows[i].FindControl("chkIsBold"));
                TextBox txtTitleWidth = ((TextBox)grdFilter.Rows[i].FindControl("txtTitleWidth"));
                TextBox txtFontSize = ((TextBox)grdFilter.Rows[i].FindControl("txtFontSize"));
                CheckBox chkIsPrintOnEachGroup = ((CheckBox)grdFilter.Rows[i].FindControl("chkIsPrintOnEachGroup"));
                // Spaces in the title become underscores, so "Net Amount" is stored as
                // "Net_Amount". Font size falls back to NullValue.decimalNull when the box holds
                // no decimal, the same marker the row-bound handler shows as an empty box.
                GridHelper gridHelper = new GridHelper
                {
                    ePage = (int)Report,
                    ReportTemplateId = ReportTemplateId,
                    ClientId = GetClientId(),
                    ColumnName = lblColumnName.Text,
                    ColumnSrNo = ValidationW.ValidationW.zToInt(txtColumnSrNo),
                    ColumnTitle = txtColumnTitle.Text.Replace(" ", "_"),
                    Filter = txtFilter.Text,
                    eAlignment = ValidationW.ValidationW.zToInt(ddlAlignment),
                    eGroup = (chkIsGroup.Checked == true) ? Yes : No,
                    eShowColumn = (chkShowColunm.Checked == true) ? Yes : No,
                    eSummary = ValidationW.ValidationW.zToInt(ddlSummary),
                    GroupSrNo = ValidationW.ValidationW.zToInt(txtGroupSrNo),
                    SortOrder = ValidationW.ValidationW.zToInt(txtSortOrder),
                    ColumnWidth = ValidationW.ValidationW.zToInt(txtWidth),
                    TitleWidth = ValidationW.ValidationW.zToDecimal(txtTitleWidth),
                    eNewPageAfter = (chkIsNewPage.Checked == true) ? Yes : No,
                    eGroupSummary = (chkIsSummary.Checked == true) ? Yes : No,
                    eSummaryTitle = (chkIsSummaryTitle.Checked == true) ? Yes : No,
                    eFontStyle = (chkIsBold.Checked == true) ? Convert.ToInt32(eFontStyle.Bold) : Convert.ToInt32(eFontStyle.Regular),
                    HeaderRow = ValidationW.ValidationW.zToInt(txtHeaderRow),
                    eSortDirection = ValidationW.ValidationW.zToInt(ddlSortDirection),
                    FontColor = txtFontColor.Text,
                    BackColor = txtBackColor.Text,
                    IsPrintOnEachGroup = (chkIsPrintOnEachGroup.Checked == true) ? Yes : No,
                    FontSize = (ValidationW.ValidationW.zIsDecimal(txtFontSize, false)) ? ValidationW.ValidationW.zToDecimal(txtFontSize) : NullValue.decimalNull
                };
                if (IsSave)
                {
                    // A row with no id yet, for example one added by AddNewColumn, is matched to
                    // any existing record with the same client, page and column name so that no
                    // duplicate is inserted. The match also checks ReportTemplateId.
                    if (Utility.Validation.zIsInteger(GridHelperId, false) == false || Utility.Validation.zToInt(GridHelperId) == 0)
                    {
                        var LstGridHelper = DX.SelectList<GridHelper>(new GridHelper { ClientId = gridHelper.ClientId, ePage = gridHelper.ePage, ReportTemplateId = gridHelper.ReportTemplateId, ColumnName = gridHelper.ColumnName });
                        if (LstGridHelper.Count > 0)
                        {
                            GridHelperId = LstGridHelper[0].GridHelperId.ToString();
                        }
                    }
                    // An id that is a nonzero integer, whether from the cell or from the lookup
                    // above, updates that record; otherwise a new record is inserted.
                    if (Utility.Validation.zIsInteger(GridHelperId, false) && Utility.Validation.zToInt(GridHelperId) != 0)
                    {
                        gridHelper.GridHelperId = Utility.Validation.zToInt(GridHelperId);
                        DX.UpdateAsync(gridHelper);
                    }
                    else
                    {
                        DX.InsertAsync(gridHelper);
                    }
                }
                if (IsGetDt)
                {
                    // The returned row copies the settings but not GridHelperId or
                    // ReportTemplateId.
                    DataRow dr = dtSave.NewRow();
                    dr[CS.ePage] = gridHelper.ePage;
                    dr[CS.ClientId] = gridHelper.ClientId;
                    dr[CS.ColumnName] = gridHelper.ColumnName;
                    dr[CS.Filter] = gridHelper.Filter;
                    dr[CS.ColumnSrNo] = gridHelper.ColumnSrNo;
                    dr[CS.ColumnTitle] = gridHelper.ColumnTitle;
                    dr[CS.eAlignment] = gridHelper.eAlignment;
                    dr[CS.eGroup] = gridHelper.eGroup;
                    dr[CS.eShowColumn] = gridHelper.eShowColumn;
                    dr[CS.eSummary] = gridHelper.eSummary;
                    dr[CS.GroupSrNo] = gridHelper.GroupSrNo;
                    dr[CS.SortOrder] = gridHelper.SortOrder;
                    dr[CS.ColumnWidth] = gridHelper.ColumnWidth;
                    dr[CS.TitleWidth] = gridHelper.TitleWidth;
                    dr[CS.eNewPageAfter] = gridHelper.eNewPageAfter;
                    dr[CS.eGroupSummary] = gridHelper.eGroupSummary;
                    dr[CS.eSummaryTitle] = gridHelper.eSummaryTitle;
                    dr[CS.eFontStyle] = gridHelper.eFontStyle;
                    dr[CS.HeaderRow] = gridHelper.HeaderRow;
                    dr[CS.eSortDirection] = gridHelper.eSortDirection;
                    dr[CS.FontColor] = gridHelper.FontColor;
                    dr[CS.BackColor] = gridHelper.BackColor;
                    dr[CS.IsPrintOnEachGroup] = gridHelper.IsPrintOnEachGroup;
                    dr[CS.FontSize] = gridHelper.FontSize;
                    dtSave.Rows.Add(dr);
                }
            }
            return dtSave;
        }
        #endregion

        #region "Save Report And Export"

        /// <summary>
        /// Returns the HTML report folder as a relative path, or mapped to a physical path on the
        /// server; the mapped form needs a current HttpContext.
        /// </summary>
        public static string GetSystemReportPath(bool IsFulllPath)
        {
            string path = "SystemReport/HTMLReport/";
            if (IsFulllPath)
                path = HttpContext.Current.Server.MapPath(path);
            return path;
        }
        #region Color Function
        /// <summary>
        /// Returns the rgb string of a color. Return Example : rgb(36,36,36)
        /// </summary>
        internal static string GetRGBFromColor(System.Drawing.Color color)
        {
            // Alpha is left out, so a semi-transparent colour comes back opaque after a round trip
            // through GetColorFromRGB.
            return "rgb(" + color.R + "," + color.G + "," + color.B + ")";
        }
        /// <summary>
        /// Recive Rgb(36,36,52) String. Return System Color From rgb String....
        /// </summary>
        internal static System.Drawing.Color GetColorFromRGB(string RGBColor)
        {
            // Splitting on these markers leaves only the numbers: "rgb(36,36,52)" gives "36",
            // "36", "52". Spaces inside are accepted because Convert.ToInt32 trims them, but an
            // upper-case "RGB" stays in the first part and fails. A null string throws here,
            // outside the try.
            string[] data = RGBColor.Split(new string[] { "rgb", "(", ")", "," }, StringSplitOptions.RemoveEmptyEntries);
            System.Drawing.Color color = System.Drawing.Color.Black;
            try
            {
                // Fewer than three parts, text that is not a number, or a component outside 0 to
                // 255 all throw and are swallowed, leaving Black.
                color = System.Drawing.Color.FromArgb(Convert.ToInt32(data[0]), Convert.ToInt32(data[1]), Convert.ToInt32(data[2]));
            }
            catch { }
            return color;
        }
        #endregion
        #region DropdownList---Summary,Alignment SortDirection

        /// <summary>
        /// Lookup table for the summary dropdown: an int value column named eSummary, matching the
        /// DataValueField set in grdReport_OnRowDataBound, and a text column holding each operation
        /// as text. Row order is the order shown in the list.
        /// </summary>
        public static DataTable GetdtSummary()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(enumRptFormat.eSummary.ToString(), typeof(int));
            dt.Columns.Add("SummaryName");
            dt.Rows.Add(new object[] { (int)SummaryOperation.None, SummaryOperation.None });
            dt.Rows.Add(new object[] { (int)SummaryOperation.Avg, SummaryOperation.Avg });
            dt.Rows.Add(new object[] { (int)SummaryOperation.Count, SummaryOperation.Count });
            dt.Rows.Add(new object[] { (int)SummaryOperation.Sum, SummaryOperation.Sum });
            return dt;
        }
        /// <summary>
        /// Same shape for alignment, with the AlignmentId and AlignmentName column names the
        /// row-bound handler binds to.
        /// </summary>
        public static DataTable GetdtAlignment()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("AlignmentId", typeof(int));
            dt.Columns.Add("AlignmentName");
            dt.Rows.Add(new object[] { (int)eAlignment.Left, eAlignment.Left });
            dt.Rows.Add(new object[] { (int)eAlignment.Right, eAlignment.Right });
            dt.Rows.Add(new object[] { (int)eAlignment.Center, eAlignment.Center });
            return dt;
        }
        /// <summary>
        /// Same shape for sort direction, ascending first.
        /// </summary>
        public static DataTable GetSortDirectionDt()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("SortDirectionId", typeof(int));
            dt.Columns.Add("SortDirectionName");
            dt.Rows.Add(new object[] { (int)eSortDirection.Asc, eSortDirection.Asc });
            dt.Rows.Add(new object[] { (int)eSortDirection.Desc, eSortDirection.Desc });
            return dt;
        }

        #endregion
        #endregion

        #region "Notification"
        /// <summary>
        /// Creates one unread notification per recipient. ClientId 0 sends it to every active admin
        /// client, and any other value sends it only to that client. The text is built once before
        /// the loop, so every recipient gets the same wording.
        /// </summary>
        public static void CrateNotification(int ClientId, int ComponantId, eComponantType ComponantType, eNotificationType NotificationType, string NotificationText)
        {
            NotificationText = SetNotificationText(ComponantId, ComponantType, NotificationType, NotificationText);
            List<int> lstClientId = new List<int>();
            if (ClientId == 0)
            {
                // Active clients with the Admin designation; only their ClientId values are read.
                // If none match, nothing is inserted.
                DataTable dt = DX.Select(new Client { eStatus = (int)eActive.Yes,DesignationId = (int)eUserRights.Admin}, new Client { ClientId = 0 });
                foreach (DataRow dr in dt.Rows)
                    lstClientId.Add(dr[CS.ClientId].zToInt().Value);
            }
            else
            {
                lstClientId.Add(ClientId);
            }
            foreach (var i in lstClientId)
            {
                // Each notification starts unread, with view status Close, stamped with
                // IndianDateTime.Now.
                DX.InsertAsync(new Notification
                {
                    ClientId = i,
                    ComponantId = ComponantId,
                    eComponantType = (int)ComponantType,
                    eNotificationType = (int)NotificationType,
                    InsertTime = IndianDateTime.Now,
                    eReadStatus = (int)eNotification.UnRead,
                    eViewStatus = (int)eNotification.Close,
                    NotificationText = NotificationText
                });
            }
        }

        /// <summary>
        /// Default templates for the types that have one; any other type gives an empty string,
        /// which SetNotificationText then leaves empty.
        /// </summary>
        public static string GetDefaultNotification(eNotificationType NotificationType)
        {
            switch (NotificationType)
            {
                case eNotificationType.ClientReminder:
                    return "#Client# (#RemindNote#) on #Time#";
                case eNotificationType.ClientContact:
                    return "Newsletter : #MobileNo# Need To Contact You.";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Fills #Client# and #RemindNote# from the client record when the component is a client;
        /// for other component types both are replaced with empty text. Other placeholders such as
        /// #Time# and #MobileNo# pass through unchanged.
        /// </summary>
        public static string SetNotificationText(int ComponantId, eComponantType ComponantType, eNotificationType NotificationType, string NotificationText)
        {
            if (Utility.Validation.zIsNullOrEmpty(NotificationText))
                NotificationText = GetDefaultNotification(NotificationType);
            string ClientName = string.Empty;
            string RemindNote = string.Empty;
            if (eComponantType.Client == ComponantType)
            {
                // Indexing [0] throws when no client has this id.
                Client c = DX.SelectList<Client>(new Client { ClientId = ComponantId })[0];
                ClientName = c.ClientName;
                RemindNote = c.RemindNote;
            }
            // With client name "North Store" and note "renewal", the default reminder "#Client#
            // (#RemindNote#) on #Time#" becomes "North Store (renewal) on #Time#".
            NotificationText = NotificationText.Replace("#Client#", ClientName);
            NotificationText = NotificationText.Replace("#RemindNote#", RemindNote);
            return NotificationText;
        }

        /// <summary>
        /// Returns the current client's notifications from the shared dsNotification cache, which
        /// holds one table per client named CS.ClientId plus the id and is refreshed from the
        /// database on every call.
        /// </summary>
        public static DataTable GetNotification()
        {
            int ClientId = GetClientId();
            if (!dsNotification.Tables.Contains(CS.ClientId + ClientId))
            {
                // An empty table is added first so the lookup at the end finds a table under this
                // name; any exception from the add is ignored.
                try
                {
                    dsNotification.Tables.Add(new DataTable(CS.ClientId + ClientId));
                }
                catch { }
            }
            SetNotification(ClientId);
            return dsNotification.Tables[CS.ClientId + ClientId];
        }
        public static void SetNotification(int ClientId)
        {
            try
            {
                // Only rows 0 to 5 of the compact notification query are fetched. The result is
                // renamed to the client's cache key and replaces any earlier table of that name;
                // if the query throws, the earlier table stays.
                DataTable dt = DX.Select(new Query { ClientId = ClientId, FromRow = 0, ToRow = 5 }, eSP.qry_NotificationCompact);
                dt.TableName = CS.ClientId + ClientId;
                if (dsNotification.Tables.Contains(CS.ClientId + ClientId))
                    dsNotification.Tables.Remove(CS.ClientId + ClientId);
                dsNotification.Tables.Add(dt);
            }
            catch { }
        }
        /// <summary>
        /// Icon mode returns a CSS icon class; image mode returns a file path under StaticFilePath.
        /// A type not listed gives an empty class, or StaticFilePath alone.
        /// </summary>
        public static string GetNotificationImage(eNotificationType NotificationType, bool IsGetIcon)
        {
            string ImagePath = "";
            switch (NotificationType)
            {
                case eNotificationType.ClientReminder:
                case eNotificationType.ClientContact:
                case eNotificationType.SMSSend:
                    if (IsGetIcon)
                        ImagePath = "fa fa-bell-o";
                    else
                        ImagePath = "SystemImages/NotificationIcon/Bell.png";
                    break;
                case eNotificationType.BirthDay:
                case eNotificationType.Anniversy:
                case eNotificationType.NewItem:
                    if (IsGetIcon)
                        ImagePath = "fa fa-tags";
                    else
                        ImagePath = "SystemImages/NotificationIcon/Tag.png";
                    break;
                default:
                    break;
            }
            if (IsGetIcon)
                return ImagePath;
            else
                return StaticFilePath + "" + ImagePath;
        }

        /// <summary>
        /// Returns the client's SMS provider id, or 0 when the client row is missing, the value is
        /// null or anything else throws.
        /// </summary>
        public static int GetClientProviderId(int ClientId)
        {
            try
            {
                int i = Validation.zToInt(DX.Select(new Client { ClientId = ClientId }, new Client { SMSProviderId = 0 }).Rows[0][CS.SMSProviderId]).Value;
                return i;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Finds the client's active subscription whose StartDate to EndDate range covers now and
        /// returns its remaining count, e.g. MaxSMS 500 and UsedSMS 120 give 380. The subscription
        /// id is passed back through the ref argument.
        /// </summary>
        public static int GetRemainingSMS(int ClientId, ref int? CurrentSMSSubscriptionId)
        {
            try
            {
                var dt = DX.Select(new SMSSubscription { ClientId = ClientId, eStatus = (int)eStatus.Active }, new SMSSubscription
                {
                    SMSSubscriptionId = 0,
                    MaxSMS = 0,
                    UsedSMS = 0,
                    StartDate = IndianDateTime.Now,
                    EndDate = IndianDateTime.Now
                });
                // The filter compares against IndianDateTime.Now written as text; if several
                // subscriptions overlap, only the first matching row is used.
                var RemSMS = dt.Select("StartDate <= '" + IndianDateTime.Now + "' AND EndDate >= '" + IndianDateTime.Now + "'");
                if (RemSMS.Length != 0)
                {
                    CurrentSMSSubscriptionId = Convert.ToInt32(RemSMS[0]["SMSSubscriptionId"]);
                    return Convert.ToInt32(RemSMS[0]["MaxSMS"]) - Convert.ToInt32(RemSMS[0]["UsedSMS"]);
                }
                else
                    return 0;
            }
            catch
            {
                // No current subscription or any failure returns 0 and leaves
                // CurrentSMSSubscriptionId as the caller passed it.
                return 0;
            }
        }
        /// <summary>
        /// Reads the client's DesignationId; with no matching row, Rows[0] throws, since there is
        /// no catch here.
        /// </summary>
        public static bool IsAdmin(int ClientId)
        {
            int? DesignationId = Validation.zToInt(DX.Select(new Client { ClientId = ClientId }, new Client()).Rows[0][CS.DesignationId]);
            return (DesignationId == (int)eUserRights.Admin);
        }
        /// <summary>
        /// Same subscription lookup as GetRemainingSMS, returning total, remaining, dates and id
        /// through ref arguments; TotalBal is MaxSMS and RemSMS is MaxSMS minus UsedSMS. With no
        /// current subscription, every ref argument keeps the caller's value.
        /// </summary>
        public static void GetRemainingAndBalSMS(int ClientId, ref int TotalBal, ref int RemSMS, ref DateTime StartDate, ref DateTime EndDate, ref int? CurrentSMSSubscriptionId)
        {
            try
            {
                var dt = DX.Select(new SMSSubscription { ClientId = ClientId, eStatus = (int)eStatus.Active }, new SMSSubscription
                {
                    StartDate = IndianDateTime.Now,
                    EndDate = IndianDateTime.Now,
                    UsedSMS = 0,
                    MaxSMS = 0,
                    SMSSubscriptionId = 0
                });
                var data = dt.Select("StartDate <= '" + IndianDateTime.Now + "' AND EndDate >= '" + IndianDateTime.Now + "'");
                if (data.Length != 0)
                {
                    int UsedSMS = Convert.ToInt32(data[0]["UsedSMS"]);
                    RemSMS = Convert.ToInt32(data[0]["MaxSMS"]) - UsedSMS;
                    TotalBal = Convert.ToInt32(data[0]["MaxSMS"]);
                    StartDate = Convert.ToDateTime(data[0]["StartDate"]);
                    EndDate = Convert.ToDateTime(data[0]["EndDate"]);
                    CurrentSMSSubscriptionId = Convert.ToInt32(data[0]["SMSSubscriptionId"]);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region "SMS Client Send"
        /// <summary>
        /// Applies SMS client events through SetClientEvent, once per event and client pair, with
        /// events in the outer loop. With clients but no events, the current client's active events
        /// from today are loaded first; with events but no clients, they go to every active SMS
        /// client; with both lists empty nothing happens.
        /// </summary>
        public static void ManageClientEvent(List<int> lstClientId, List<SMSClientEvent> lstSMSEvent)
        {
            if (lstClientId.Count > 0)
            {
                if (lstSMSEvent.Count == 0)
                {
                    DataTable dtSMSClientEvent = GetSMSClientEventDt(new Query { ClientId = GetClientId(), FromDate=IndianDateTime.Today, eStatus = (int)eStatus.Active });
                    // The reassignment is local; the caller's list is not changed.
                    lstSMSEvent = DX.SelectList<SMSClientEvent>(new SMSClientEvent { eStatus = (int)eStatus.Active }, dtSMSClientEvent.Select());
                }
                foreach (var Event in lstSMSEvent)
                {
                    foreach (var ClientId in lstClientId)
                    {
                        SetClientEvent(ClientId, Event);
                    }

                }
            }
            else
            {
                if (lstSMSEvent.Count > 0)
                {
                    // Only ClientId is read from each active client flagged as an SMS client.
                    DataTable dt = DX.Select(new Client { eStatus = (int)eStatus.Active, IsSMSClient = true }, new Client { ClientId = 0 });
                    foreach (var Event in lstSMSEvent)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            SetClientEvent(dr[CS.ClientId].zToInt().Value, Event);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
