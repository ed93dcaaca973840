/*
 * Builds an HTML report from a source DataTable using a formatting table, the grid helper, which
 * holds one row per column and sets its order, title, visibility, alignment, colors, sorting,
 * filtering, grouping, page breaks and summaries. SetReport loads or receives that table, adds
 * rows for unconfigured columns and accumulator columns, then filters and sorts the data through
 * ApplySort. It then reorders, drops and renames the data columns to their titles. AppendReport
 * recurses over the grouped columns, SetTableBody writes each leaf group's header, rows and
 * per-group summary while filling accumulators, and AddSummaryRow prints group and grand totals
 * from those accumulators. The thread-static fields carry state from SetReport into the rendering
 * helpers, so ApplySort, AppendReport, SetTableHeader, GetPageHeaderHTML, SetTableBody and
 * AddSummaryRow rely on SetReport having run on the same thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Drawing.Printing;
using System.Data.SqlClient;
using System.Web.Script.Serialization;
using System.Linq;
using System.Drawing;
using Utility;


namespace ZALDENO
{
    public static class CustomReport
    {
        /// <summary>
        /// Formatting rows for the report being built, read and written by every rendering helper.
        /// SetReport assigns it, adds the ReportSummary, per-group summary, PreviousGroupValue and
        /// Filter columns, and later replaces it with a copy sorted by ColumnSrNo. Because it is
        /// thread-static, each thread sees its own table, so the helpers must run on the thread
        /// that called SetReport.
        /// </summary>
        [ThreadStatic]
        static System.Data.DataTable dtGridHelper;

        /// <summary>
        /// Titles of the grouped columns in GroupSrNo order; SetTableBody only checks whether the
        /// list is non-empty. A ThreadStatic initializer runs only on the thread that initializes
        /// the class, so SetReport creates a fresh list at the start of each run.
        /// </summary>
        [ThreadStatic]
        static List<string> lstGroupColumn = new List<string>();
        /// <summary>
        /// Opening table tag carrying the report font style, set by SetReport and reused by
        /// AppendReport when it starts a new table after a page break.
        /// </summary>
        [ThreadStatic]
        static string StartTableTag = CS.table;
        /// <summary>
        /// Header HTML from BU.GetReportHeader, written into the template and repeated by
        /// AppendReport after each page break.
        /// </summary>
        [ThreadStatic]
        static string ReportHeader = "";
        /// <summary>
        /// Column titles ending in this suffix, checked case-insensitively, lose it from the column
        /// caption, get no title cell in the group header, and get a wider value cell; e.g.
        /// 'Net__Amount_hide' is captioned 'Net&lt;br/&gt;Amount '.
        /// </summary>
        static string HideHeaderCaption = "hide";
        /// <summary>
        /// Evaluated once when the type is initialized and not thread-static, so every thread
        /// shares this value.
        /// </summary>
        static int? ReportFontSize = Validation.zToInt(BU.GetNameValue(eNameValue.ReportFontSize, BU.GetClientId(), ""));



        /// <summary>
        /// For Detail Report Format
        /// 1)Index row is added to grid which is passed as a parameter if Index Column is checked in Format Report
        /// 2) Datatable is attached to add new columns with custom settings
        /// 3) Grandtotal column is added at the end of Table Helper
        /// 4) Summary column is added at the end of Table Helper
        /// 5) Group column data is created
        /// 6) Sorting is applied for main detail and Filtering is applied
        /// 7) New column order is attached to grid
        /// <param name="dtGridHelperIn">formatting details</param>
        /// <param name="dtSource">source data</param>
        /// <param name="Report">which page report</param>
        /// <param name="ReportTemplateId">1 = Default 0 =System Admin - ClientId 1</param>
        /// <param name="PageHeader">can be null</param>
        /// <param name="IsLoadDefaultReport">used to load report 1st time</param>
        /// <returns></returns>
        public static string SetReport(DataTable dtGridHelperIn, DataTable dtSource, ePage Report, int ReportTemplateId, string PageHeader, bool IsLoadDefaultReport, string OrgId)
        {
            // Reset on each run so group titles from an earlier report on this thread do not carry
            // over; SetTableBody treats a non-empty list as meaning the report is grouped.
            lstGroupColumn = new List<string>();
            string SystemReportPath = BU.GetSystemReportPath(false); // For Image Reports
            string SystemReportServerPath = BU.GetSystemReportPath(true); // For Image Save

            // The template must contain the ##...## placeholders replaced below; File.ReadAllText
            // throws if Report.html is absent from the server report path.
            string DynamicLabel = File.ReadAllText(SystemReportServerPath + "Report.html");

            DynamicLabel = DynamicLabel.Replace("##" + CS.FontFamily + "##", BU.GetNameValue(eNameValue.ReportFont, BU.GetClientId(), ""));

            // With no formatting passed in, rows are loaded for this client, page and template,
            // and BU.SetDefaultReportFormat completes that table by ref before it is used.
            if (dtGridHelperIn == null)
            {
                dtGridHelper = DX.Select(new ZALDENO.GridHelper { ClientId = BU.GetClientId(), ePage = (int)Report, ReportTemplateId = ReportTemplateId });
                BU.SetDefaultReportFormat(ref dtGridHelper, Report, IsLoadDefaultReport);
            }
            else
                dtGridHelper = dtGridHelperIn;

            // The Index data column is added only when the grid helper has an Index row;
            // AppendReport fills its values per leaf group.
            if (!dtSource.Columns.Contains(CS.Index) && dtGridHelper.Select(CS.ColumnName + "='" + CS.Index + "'").Length > 0)
                dtSource.Columns.Add(CS.Index);

            // Each source column without a helper row gets a default one. The rendering helpers
            // look up helper rows by title and read element [0], so a data column with no helper
            // row would make them throw.
            AddNewColumn(dtSource, ref dtGridHelper);

            // Grand-total accumulator for each column. SetTableBody adds every leaf group's
            // summary into it, and the final AddSummaryRow call prints it. The default of 0 makes
            // existing rows start from zero.
            DataColumn dcGrandTotal = new DataColumn(CS.ReportSummary, typeof(decimal));
            dcGrandTotal.DefaultValue = 0;
            dtGridHelper.Columns.Add(dcGrandTotal);
            // Each column flagged for group summaries gets its own accumulator, named after its
            // title plus a Summary suffix. SetTableBody adds every leaf summary into all of these,
            // and AddSummaryRow prints and zeroes one when its group ends. E.g. grouping Region
            // then City with Amount summed: cities A (10) and B (5) in region R print City totals
            // 10 and 5, because City is zeroed after each print, while Region keeps adding up to
            // 15.
            foreach (DataRow drRow in dtGridHelper.Rows)
            {
                if (Convert.ToInt32(drRow[CS.eGroupSummary]) == 1)
                {
                    dcGrandTotal = new DataColumn(drRow[CS.ColumnTitle] + "Summary", typeof(decimal));
                    dcGrandTotal.DefaultValue = 0;
                    if (!dtGridHelper.Columns.Contains(dcGrandTotal.ColumnName))
                        dtGridHelper.Columns.Add(dcGrandTotal);
                }
            }

            // PreviousGroupValue remembers the last printed value of group columns set to print
            // only on change (IsPrintOnEachGroup = 2); Filter holds the contains-filter text that
            // ApplySort reads.
            dtGridHelper.Columns.Add(CS.PreviousGroupValue);
            if (!dtGridHelper.Columns.Contains(CS.Filter))
                dtGridHelper.Columns.Add(CS.Filter);
            // Starts as an empty table with the helper schema, so for an ungrouped report
            // AppendReport goes straight to its leaf branch.
            DataTable dtGroupDetail = dtGridHelper.Clone();
            // Grouped columns (eGroup = 1) ordered by GroupSrNo set the nesting: the first row is
            // the outermost group.
            DataRow[] drGrouped = dtGridHelper.Select(CS.eGroup + " = " + 1, CS.GroupSrNo);
            if (drGrouped.Length > 0)
                dtGroupDetail = drGrouped.CopyToDataTable();

            // GroupSrNo is renumbered 0..n-1 only in this copy; the helper rows keep their stored
            // numbers.
            for (int i = 0; i < dtGroupDetail.Rows.Count; i++)
            {
                lstGroupColumn.Add(dtGroupDetail.Rows[i][CS.ColumnTitle].ToString());
                dtGroupDetail.Rows[i][CS.GroupSrNo] = i;
            }

            // Orders the helper by ColumnSrNo, with eShowColumn breaking ties, and renumbers it
            // 1..n below, so the ordinals in the next loop follow display order even when stored
            // numbers have gaps or repeats. CopyToDataTable throws on an empty selection, hence
            // the row-count check.
            if (dtGridHelper.Rows.Count > 0)
                dtGridHelper = dtGridHelper.Select("", "ColumnSrNo, eShowColumn").CopyToDataTable();

            // call in order
            for (int i = 1; i <= dtGridHelper.Rows.Count; i++)
            {
                dtGridHelper.Rows[i - 1][CS.ColumnSrNo] = i;
            }

            // Used to change the order of column looping
            // All hidden column's will lead to increasing in the column loop
            int HiddenCount = 0;
            // Filtering and sorting run before columns are renamed, because ApplySort matches
            // helper ColumnName values against the original data column names. ApplySort may
            // replace dtSource with a new table or clear it in place.
            ApplySort(ref dtSource);
            // Working copy whose columns are removed, reordered and renamed; dtSource keeps its
            // original column names.
            DataTable dtFiltered = dtSource.Copy();
            // Loop added for applying New Columnsand Column width 
            foreach (DataRow drRow in dtGridHelper.Rows)
            {
                // The target ordinal is ColumnSrNo - HiddenCount - 1; e.g. with one column dropped
                // earlier, the row at ColumnSrNo 4 moves to ordinal 2. Columns with eShowColumn =
                // 2 and eGroup = 2 are dropped and raise HiddenCount. A helper row with no
                // matching data column lowers HiddenCount by one, which raises the ordinal of each
                // later column by one. Each kept column is renamed to its ColumnTitle, the key all
                // later helper lookups use.
                if (dtFiltered.Columns.Contains(drRow[CS.ColumnName].ToString()))
                {
                    object ColumnName = drRow["ColumnName"];
                    // Errors from SetOrdinal or from the rename, such as a title that duplicates
                    // an existing column name, are caught, and the remaining steps for that column
                    // are skipped.
                    try
                    {
                        if (2 == Convert.ToInt32(drRow[CS.eShowColumn]) && 2 == Convert.ToInt32(drRow[CS.eGroup]))
                        {
                            dtFiltered.Columns.Remove(drRow[CS.ColumnName].ToString());
                            HiddenCount++;
                        }
                        else
                        {
                            int ColIndex = Convert.ToInt32(drRow[CS.ColumnSrNo]) - HiddenCount - 1;
                            // Ordinals at or beyond the current column count are not applied, so
                            // that column stays where it is.
                            if (dtFiltered.Columns.Count > ColIndex)
                                dtFiltered.Columns[drRow[CS.ColumnName].ToString()].SetOrdinal(ColIndex);
                            dtFiltered.Columns[drRow[CS.ColumnName].ToString()].ColumnName = drRow[CS.ColumnTitle].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        string Message = ex.Message;
                    }

                }
                else HiddenCount--;
            }



            // Kept in the thread-static field so that AppendReport can repeat the header after
            // page breaks.
            ReportHeader = BU.GetReportHeader(string.Empty, Report, ReportTemplateId, OrgId);
            StartTableTag = SetTagFont("Table");
            string ReportTable = StartTableTag;



            // Bill-type reports wrap the rows in a borderless table, place it inside PageHeader at
            // ##ReportItem##, and pass the result through BU.GetReportHeader. PageHeader must not
            // be null on this path because Replace is called on it. The template's header
            // placeholder is emptied here, so the later replacement finds nothing to fill.
            if (BU.IsBillTypeReport(Report))
            {
                DynamicLabel = DynamicLabel.Replace("##ReportHeader##", "");

                // GetPageHeaderHTML closes the thead opened here.
                string BifurcatedTable = "<table class='no-border'>" + CS.thead;
                BifurcatedTable += GetPageHeaderHTML(dtFiltered);
                BifurcatedTable += CS.tbody;

                AppendReport(dtGroupDetail, dtFiltered, PageHeader, ref BifurcatedTable);
                // The built body may already end with a closing tbody; another is appended only
                // when it does not.
                if (!BifurcatedTable.EndsWith(CS.tbody_))
                    BifurcatedTable += CS.tbody_;
                BifurcatedTable += CS.table_;

                ReportTable = PageHeader.Replace("##ReportItem##", BifurcatedTable);
                ReportTable = BU.GetReportHeader(ReportTable, Report, ReportTemplateId, OrgId);

            }
            else
            {
                // Writes the optional PageHeader row and the column captions, then the body. The
                // grand-total row added below gets its own tbody from AddSummaryRow.
                SetTableHeader(dtFiltered, PageHeader, ref ReportTable);
                ReportTable += CS.tbody;

                AppendReport(dtGroupDetail, dtFiltered, PageHeader, ref ReportTable);
                if (!ReportTable.EndsWith(CS.tbody_))
                    ReportTable += CS.tbody_;
            }

            // Prints the grand totals that SetTableBody accumulated; this adds nothing when no
            // column has a summary.
            ReportTable += AddSummaryRow(dtFiltered, CS.ReportSummary);

            ReportTable += CS.table_;
            // Removes every occurrence of this exact tag sequence from the assembled table markup.
            ReportTable = ReportTable.Replace("</tfoot></tbody><tfoot>", "");




            // The template placeholders are filled last. On the bill-type path ##ReportHeader##
            // was already emptied, so only the non-bill path receives the header here.
            DynamicLabel = DynamicLabel.Replace("##FullPath##", SystemReportPath);

            DynamicLabel = DynamicLabel.Replace("##ReportHeader##", (CS.nbsp + ReportHeader));
            DynamicLabel = DynamicLabel.Replace("##ReportTable##", ReportTable);


            return DynamicLabel;
        }

        /// <summary>
        /// Builds an opening tag with an inline font style from BU.GetReportFont and
        /// BU.GetReportFontSize, leaving out each one that is empty. E.g. font serif and size 12
        /// give "&lt;Table style='font-family: serif;font-size: 12px;'&gt;"; with neither set it
        /// returns "&lt;Table&gt;".
        /// </summary>
        public static string SetTagFont(string StartTag)
        {
            string TagStyle = "";

            string ReportFont = BU.GetReportFont();
            if (!string.IsNullOrEmpty(ReportFont))
                TagStyle += "font-family: " + ReportFont + ";";

            string ReportFontSize = BU.GetReportFontSize();
            if (!string.IsNullOrEmpty(ReportFontSize))
                TagStyle += "font-size: " + ReportFontSize + "px;";

            if (string.IsNullOrEmpty(TagStyle))
                return "<" + StartTag + ">";
            return "<" + StartTag + " style='" + TagStyle + "'>";
        }

        /// <summary>
        /// Source datatable is sorted in Sort order and in selected sorting way 
        /// </summary>
        /// <param name="dtDetail"></param>
        public static void ApplySort(ref DataTable dtDetail)
        {
            // Builds one sort expression from the helper rows ordered by SortOrder. Each row with
            // SortOrder > 0 whose ColumnName exists in the data adds 'ColumnName <direction>,',
            // where the direction is the name of its eSortDirection value, so those enum names
            // must be sort keywords that DataTable.Select accepts. E.g. SortOrder 1 on Date and 2
            // on Amount give 'Date <dir>,Amount <dir>', with the trailing comma removed before
            // use.
            string SortCommand = "";

            // CopyToDataTable throws on an empty selection, so this needs at least one helper row.
            DataTable dtNewGridHelper = dtGridHelper.Select("", CS.SortOrder).CopyToDataTable();

            for (int i = 0; i < dtNewGridHelper.Rows.Count; i++)
            {
                if (Convert.ToInt32(dtNewGridHelper.Rows[i][CS.SortOrder].ToString()) > 0 && dtDetail.Columns.Contains(dtNewGridHelper.Rows[i][CS.ColumnName].ToString()))
                    SortCommand += dtNewGridHelper.Rows[i][CS.ColumnName].ToString() + " " + ((eSortDirection)Convert.ToInt32(dtNewGridHelper.Rows[i][CS.eSortDirection])).ToString() + ",";

                // Each non-empty Filter keeps only rows containing its text (LIKE '%text%').
                // Filters on several columns combine as AND because each one runs on the previous
                // result. When nothing matches, the current table is cleared in place and the
                // method returns without sorting; if no earlier filter replaced it, that is the
                // caller's own table. Select errors, e.g. LIKE on a non-string column, are ignored
                // and leave the rows unchanged.
                if (!Validation.zIsNullOrEmpty(dtNewGridHelper.Rows[i][CS.Filter]))
                {
                    try
                    {
                        DataRow[] dr = dtDetail.Select(dtNewGridHelper.Rows[i][CS.ColumnName] + " Like '%" + dtNewGridHelper.Rows[i][CS.Filter] + "%'");
                        if (dr.Length > 0)
                            dtDetail = dr.CopyToDataTable();
                        else
                        {
                            dtDetail.Clear();
                            return;
                        }
                    }
                    catch
                    {

                    }
                }
            }

            // Sorting needs rows and a non-empty expression; Select returns a new table, which is
            // assigned back through ref.
            if (dtDetail.Rows.Count > 0)
            {
                if (SortCommand.EndsWith(","))
                    SortCommand = SortCommand.Substring(0, SortCommand.Length - 1);

                if (dtDetail.Rows.Count > 0 && !string.IsNullOrEmpty(SortCommand))
                    dtDetail = dtDetail.Select("", SortCommand).CopyToDataTable();
            }

        }

        /// <summary>
        /// Summary Row is added based upon its eSummary checked, it Depends based on grouping too
        /// No tbody added in grouped data
        /// </summary>
        /// <param name="dtDetail"></param>
        /// <param name="SummaryColumn"></param>
        /// <returns>returns Summary Row Column</returns>
        public static string AddSummaryRow(DataTable dtDetail, string SummaryColumn)
        {
            // Prints one footer row from the accumulator named by SummaryColumn: ReportSummary for
            // grand totals, wrapped in its own tbody, or a group title plus CS.Summary for a
            // group. Each data column must have a helper row with the same title, since element
            // [0] is read. Columns hidden by IsShowGroupColumn get no cell. The row is discarded
            // when no column has eSummary set.
            string TableSummary = "";
            bool HasValue = false;

            if (SummaryColumn == CS.ReportSummary) TableSummary += CS.tbody;
            TableSummary += "<tr class='" + CS.GroupFooter + "'>";
            foreach (DataColumn drColumns in dtDetail.Columns)
            {
                DataRow[] drGridHepler = dtGridHelper.Select(CS.ColumnTitle + "= '" + drColumns.ColumnName + "'");
                if (IsShowGroupColumn(drGridHepler))
                {
                    string AlignmentCell = "";
                    if (drGridHepler.Length > 0)
                        AlignmentCell = "class='text" + ((eAlignment)drGridHepler[0][CS.eAlignment]).ToString().ToLower() + "'";

                    TableSummary += "<td " + AlignmentCell + ">";
                    // For a group row with eSummaryTitle = 1, the cell first shows ' : <group
                    // title> : ', where the title is SummaryColumn with the CS.Summary text
                    // removed.
                    if (SummaryColumn != CS.ReportSummary && 1 == Convert.ToInt32(drGridHepler[0][CS.eSummaryTitle]))
                    {
                        string SummaryGroup = SummaryColumn.Replace(CS.Summary, "");
                        TableSummary += " : " + SummaryGroup + " : "; // Only for Summary Group
                    }

                    // Shows the accumulated value, with two decimals when its text contains a
                    // point (12.5 gives 12.50, 15 stays 15). The accumulator is then zeroed, so
                    // the next group of this level starts from nothing.
                    if (Convert.ToInt32(drGridHepler[0][CS.eSummary]) != 0)
                    {
                        if (drGridHepler[0][SummaryColumn].ToString().Contains("."))
                            TableSummary += Convert.ToDecimal(drGridHepler[0][SummaryColumn]).ToString("0.00");
                        else
                            TableSummary += drGridHepler[0][SummaryColumn];
                        drGridHepler[0][SummaryColumn] = 0;
                        HasValue = true;
                    }
                    TableSummary += CS.td_;
                }
            }
            TableSummary += CS.tr_;
            if (SummaryColumn == CS.ReportSummary) TableSummary += CS.tbody_;

            return HasValue ? TableSummary : "";
        }

       





        /// <summary>
        /// This action is performed recursively in case everyTime group changes. All template formats are applied at upon looping.
        /// Grouped Datatable is created based upon its eGroup = 1 in GridHepler
        /// Last Group by Summary will also be performed at particular Filtered Datatable after bifurcated with group by
        /// </summary>
        /// <param name="dtGroupColumn"></param>
        /// <param name="dtFiltered"></param>
        /// <param name="PageHeader"></param>
        /// <param name="ReportTable"></param>
        public static void AppendReport(DataTable dtGroupColumn, DataTable dtFiltered, string PageHeader, ref string ReportTable)
        {
            // Recurses over the grouped columns. The first row of dtGroupColumn is the current
            // level and the remaining rows go to the next call; an empty table selects the leaf
            // branch, which writes the data rows. For each distinct value of the current column,
            // the matching rows are selected and the child levels are written first, then this
            // level's summary and optional page break, so summaries follow their group's rows.
            if (dtGroupColumn.Rows.Count > 0)
            {

                // Distinct values of the current group column. If this fails, e.g. because the
                // column is not in the data, the data rows themselves are iterated and filtered on
                // their first column.
                DataTable dtGroupedData = dtFiltered; try { dtGroupedData = new DataView(dtFiltered).ToTable(true, dtGroupColumn.Rows[0][CS.ColumnTitle].ToString()); } catch { }
                foreach (DataRow row in dtGroupedData.Rows)
                {
                    string Filter = "";
                    // Integer columns are filtered unquoted ('Col=5', or 'Col IS NULL' when
                    // blank). Other types are quoted with single quotes doubled, so it's becomes
                    // Col='it''s'. Blank non-integer values also match nulls, so empty strings and
                    // DBNull fall into one group.
                    if (dtGroupedData.Columns[0].DataType == typeof(int))
                    {
                        if (string.IsNullOrEmpty(row[0].ToString()))
                            Filter = dtGroupedData.Columns[0].ColumnName + " IS NULL";
                        else
                            Filter = dtGroupedData.Columns[0].ColumnName + "=" + row[0];
                    }
                    else
                    {
                        if (Validation.zIsNullOrEmpty(row[0]))
                            Filter = dtGroupedData.Columns[0].ColumnName + "='" + row[0].ToString().Replace("'", "''") + "' OR " + dtGroupedData.Columns[0].ColumnName + " Is Null";
                        else
                            Filter = dtGroupedData.Columns[0].ColumnName + "='" + row[0].ToString().Replace("'", "''") + "'";
                    }


                    DataRow[] drFiltered = dtFiltered.Select(Filter);
                    if (drFiltered.Length > 0)
                    {
                        DataTable dtUpdated = drFiltered.CopyToDataTable();

                        // The remaining levels are the group rows whose title differs from the
                        // current one, in GroupSrNo order; when none are left, an empty clone
                        // makes the next call render the rows.
                        DataRow[] drChildGrouping = dtGroupColumn.Select(CS.ColumnTitle + " <> '" + dtGroupColumn.Rows[0][CS.ColumnTitle] + "'", CS.GroupSrNo);
                        if (drChildGrouping.Length == 0)
                            AppendReport(dtGroupColumn.Clone(), dtUpdated, PageHeader, ref ReportTable);  // Recursive Function called
                        else
                            AppendReport(drChildGrouping.CopyToDataTable(), dtUpdated, PageHeader, ref ReportTable);

                        bool EndTableBySummary = false;

                        // The body is closed before this level's summary row, and AddSummaryRow
                        // zeroes this level's accumulator after printing it.
                        if (1 == Convert.ToInt32(dtGroupColumn.Rows[0][CS.eGroupSummary]))
                        {
                            ReportTable += CS.tbody_;
                            EndTableBySummary = true;
                            ReportTable += AddSummaryRow(dtFiltered, dtGroupColumn.Rows[0][CS.ColumnTitle].ToString() + CS.Summary);
                        }


                        // A page break follows every value of this level except the last: the
                        // table is closed, a page-break div is added, and the header, a fresh
                        // table tag, the column captions and a tbody reopen the report.
                        // EndTableBySummary prevents a second closing tbody when the summary
                        // already wrote one.
                        if (1 == Convert.ToInt32(dtGroupColumn.Rows[0][CS.eNewPageAfter]) && dtGroupedData.Rows.IndexOf(row) < dtGroupedData.Rows.Count - 1)
                        {
                            if (!EndTableBySummary) ReportTable += CS.tbody_;
                            ReportTable += CS.table_;
                            EndTableBySummary = true;
                            ReportTable += "<div class='page-break-after'>";
                            ReportTable += CS.div_;
                            ReportTable += CS.nbsp;
                            ReportTable += ReportHeader;
                            ReportTable += StartTableTag;
                            SetTableHeader(dtFiltered, PageHeader, ref ReportTable);
                            ReportTable += CS.tbody;
                        }
                    }
                }
            }
            else
            {
                // Leaf level: when the Index column is shown, it is numbered 1..n within this
                // group only, so numbering restarts in each leaf group. The column was renamed to
                // its title, which is why the value is written under ColumnTitle.
                DataRow[] drGridHepler = dtGridHelper.Select(CS.ColumnName + "='" + CS.Index + "'");

                if (drGridHepler.Length > 0 && 1 == Convert.ToInt32(drGridHepler[0][CS.eShowColumn]))
                {
                    // Apply Filtered Index Column
                    for (int i = 0; i < dtFiltered.Rows.Count; i++)
                        dtFiltered.Rows[i][drGridHepler[0][CS.ColumnTitle].ToString()] = i + 1;
                }

                SetTableBody(dtFiltered, ref ReportTable);
            }
        }



        /// <summary>
        /// 1)thead
        /// 2)tr
        /// 3)PageHeader
        /// 4)thead
        /// </summary>
        /// <param name="dtGroupDetail"></param>
        /// <param name="PageHeader"></param>
        /// <param name="ReportTable"></param>
        public static void SetTableHeader(DataTable dtGroupDetail, string PageHeader, ref string ReportTable)
        {
            // Opens thead, adds PageHeader as a row spanning all data columns (hidden ones
            // included) when it is given, and leaves the captions and closing tags to
            // GetPageHeaderHTML.
            ReportTable += CS.thead;

            if (!Validation.zIsNullOrEmpty(PageHeader))
            {
                ReportTable += CS.tr;
                ReportTable += "<td style='border-top:1px solid #000' colspan='" + dtGroupDetail.Columns.Count + "'>";
                ReportTable += PageHeader;
                ReportTable += CS.td_;
                ReportTable += CS.tr_;
            }

            ReportTable += GetPageHeaderHTML(dtGroupDetail);

        }

        public static string GetPageHeaderHTML(DataTable dtGroupDetail)
        {
            // Writes one th per data column in ordinal order. Columns that IsShowGroupColumn hides
            // still get a th, with the hide class, so the header cell count matches the body rows.
            // The class is 'text' plus the lowercased eAlignment name. Captions lose a trailing
            // hide suffix, '__' becomes a line break and '_' becomes a space. Also closes the
            // thead.
            string HtmlPageTable = CS.tr;

            // Added the Required Column
            foreach (DataColumn dc in dtGroupDetail.Columns)
            {
                DataRow[] drGridHepler = dtGridHelper.Select(CS.ColumnTitle + " = '" + dc.ColumnName + "'");
                string CustomColumnStyle = "";
                if (drGridHepler.Length > 0 && Convert.ToInt32(drGridHepler[0][CS.ColumnWidth]) > 0)
                    CustomColumnStyle = "style=' width:" + drGridHepler[0][CS.ColumnWidth] + "px !important; max-width:" + drGridHepler[0][CS.ColumnWidth] + "px !important;'";

                if (drGridHepler.Length > 0)
                {
                    CustomColumnStyle = " Class='text" + ((eAlignment)Convert.ToInt32(drGridHepler[0][CS.eAlignment])).ToString().ToLower();
                    if (!IsShowGroupColumn(drGridHepler))
                        CustomColumnStyle += " " + CS.hide;
                }
                CustomColumnStyle += "'";
                HtmlPageTable += "<th " + CustomColumnStyle + ">";
                if (dc.ColumnName.ToLower().EndsWith(HideHeaderCaption))
                    HtmlPageTable += dc.ColumnName.Substring(0, dc.ColumnName.Length - HideHeaderCaption.Length).Replace("__", "<br/>").Replace("_", " ");
                else
                    HtmlPageTable += dc.ColumnName.Replace("__", "<br/>").Replace("_", " ");
                HtmlPageTable += CS.th_;
            }

            HtmlPageTable += CS.tr_;
            HtmlPageTable += CS.thead_;
            return HtmlPageTable;
        }

        /// <summary>
        /// 1)Group By is added
        /// 2)New Grouping by is added 
        /// 3) Summary
        /// </summary>
        /// <param name="dtGroupDetail"></param>
        /// <param name="ReportTable"></param>
        public static void SetTableBody(DataTable dtGroupDetail, ref string ReportTable)
        {
            // Add the GroupBy in THEAD
            if (lstGroupColumn.Count > 0)
            {
                // In grouped reports, each leaf group starts with one row spanning all columns. It
                // holds a borderless table for each distinct HeaderRow value, and each grouped
                // column in that HeaderRow gets a title cell and a value cell taken from the
                // group's first data row.
                string GroupByHeader = "";

                // Grouping By to be displayed Multiple row for multiple groupby together

                GroupByHeader += "<tr class='" + CS.GroupHeader + "'>";
                GroupByHeader += "<td colspan='" + dtGroupDetail.Columns.Count + "'>";

                DataTable dtGroupDetail_ = dtGridHelper.Select(CS.eGroup + "=" + 1, CS.ColumnSrNo).CopyToDataTable();
                DataTable dtHeaderCols = new DataView(dtGroupDetail_).ToTable(true, CS.HeaderRow).Select("", CS.HeaderRow).CopyToDataTable();
                // MaxCols is the largest number of grouped columns sharing one HeaderRow; it fixes
                // the width grid so cells line up across header rows.
                int MaxCols = 0;
                foreach (DataRow drowCol in dtHeaderCols.Rows)
                {
                    int HeaderCount = dtGroupDetail_.Select(CS.HeaderRow + "='" + drowCol[CS.HeaderRow] + "'").Length;
                    if (MaxCols < HeaderCount)
                        MaxCols = HeaderCount;
                }

                foreach (DataRow drowCol in dtHeaderCols.Rows)
                {

                    GroupByHeader += "<table class='no-border' style='width:100%;'>";
                    GroupByHeader += CS.tr;

                    DataTable dtHeaderRow = dtGroupDetail_.Select(CS.HeaderRow + "='" + drowCol[CS.HeaderRow] + "'").CopyToDataTable();

                    // Each title or value cell gets 100 / (2 × MaxCols) percent, and the last
                    // value cell of a shorter row takes up the unused slots. E.g. MaxCols 3 gives
                    // about 16.67%; in a row with two columns the last value cell gets 16.67 + (3
                    // − 2) × 16.67 × 2 = 50%, so the row totals 100%.
                    double CommonWidth = 100d / (MaxCols * 2);// Used for uniformality Each will have equal width space for title and content


                    int RowCount = 0;
                    // Column will be multiplied Twice For Title and value

                    foreach (DataRow dr in dtHeaderRow.Rows)
                    {
                        RowCount++;

                        double dWidth = CommonWidth;
                        if (dtHeaderRow.Rows.Count == RowCount)
                            dWidth = dWidth + (MaxCols - RowCount) * (CommonWidth) * 2;// Last td will be maximum width with the Rest calculation

                        string ColumnTitle = dr[CS.ColumnTitle].ToString();
                        DataRow[] drGridHepler = dtGridHelper.Select(CS.ColumnTitle + " = '" + ColumnTitle + "'");

                        // With IsPrintOnEachGroup = 2, the title and value print only when the
                        // value differs from the one kept in the helper's PreviousGroupValue,
                        // which persists across leaf groups for the whole run. E.g. region R
                        // containing cities A and B shows R above A and blank cells above B. A
                        // lookup error counts as unchanged.
                        bool IsValueChanged = true; // Print Always in First Row of Particular Group

                        // Print on Same Group: stops repeating the same grouped header

                        if (Convert.ToInt32(drGridHepler[0][CS.IsPrintOnEachGroup]) == 2)
                        {
                            try
                            {
                                IsValueChanged = (drGridHepler[0][CS.PreviousGroupValue].ToString() != dtGroupDetail.Rows[0][ColumnTitle].ToString());
                                drGridHepler[0][CS.PreviousGroupValue] = dtGroupDetail.Rows[0][ColumnTitle].ToString();
                            }
                            catch { IsValueChanged = false; }

                        }

                        string AlignmentCell = ((eAlignment)drGridHepler[0][CS.eAlignment]).ToString().ToLower();
                        bool IsHideColumn = ColumnTitle.ToLower().EndsWith(HideHeaderCaption);

                        string StyleCSS = "style= 'color:" + drGridHepler[0][CS.FontColor] + "; ";
                        StyleCSS += " background-color : " + drGridHepler[0][CS.BackColor] + "; ";
                        if (drGridHepler[0][CS.FontSize] != null) StyleCSS += " font-size:" + drGridHepler[0][CS.FontSize] + "px !important;";
                        // Percentage widths are set only when no TitleWidth or ColumnWidth is
                        // configured and there is more than one header row or at most two columns
                        // in this row; configured widths are applied as fixed pixels instead.
                        // Columns with a hidden caption get no title cell, and their value cell
                        // takes the extra CommonWidth.
                        string StyleTitle = StyleCSS; //1 col for Title
                        if (Validation.zToDecimal(drGridHepler[0][CS.TitleWidth].ToString()) == 0)
                        { if (dtHeaderCols.Rows.Count > 1 || dtHeaderRow.Rows.Count <= 2) StyleTitle += " width : " + (IsHideColumn ? (2 * CommonWidth) : (CommonWidth)) + "%; "; }
                        else
                        {
                            StyleTitle += " width : " + drGridHepler[0][CS.TitleWidth] + "px; ";
                            StyleTitle += " max-width : " + drGridHepler[0][CS.TitleWidth] + "px; ";
                        }
                        StyleTitle += "'";


                        if (!IsHideColumn)
                        {
                            GroupByHeader += "<td class='no-border textright " + CS.FontBold + "' " + StyleTitle + ">";
                            GroupByHeader += (IsValueChanged ? ColumnTitle.Replace("__", " ").Replace("_", " ") + " : " : "") + "</td>";
                        }


                        string StyleValue = StyleCSS; // for Column
                        if (Validation.zToInt(drGridHepler[0][CS.ColumnWidth].ToString()) == 0)
                        { if (dtHeaderCols.Rows.Count > 1 || dtHeaderRow.Rows.Count <= 2) StyleValue += " width : " + (IsHideColumn ? (dWidth + CommonWidth) : (dWidth)) + "%"; }
                        else
                        {
                            StyleValue += " width : " + drGridHepler[0][CS.ColumnWidth] + "px; ";
                            StyleValue += " max-width : " + drGridHepler[0][CS.ColumnWidth] + "px; ";
                        }
                        StyleValue += "'";


                        string ClassValue = "";
                        if (Convert.ToInt32(drGridHepler[0][CS.eFontStyle]) == 2)
                            ClassValue += " " + CS.FontBold;

                        // Value cells are left-aligned unless the caption is hidden, in which case
                        // they use the column's configured alignment; eFontStyle 2 adds bold.
                        ClassValue += !IsHideColumn ? " textleft " : (" text" + (((eAlignment)drGridHepler[0][CS.eAlignment]))
                            .ToString().ToLower() + " ");

                        GroupByHeader += "<td class='no-border " + ClassValue + "' " + StyleValue + ">";
                        // Prints the value when it is present and changed, '-' for a blank changed
                        // value under a visible caption, and nothing otherwise. An error, such as
                        // the title not being a column of this group's data, leaves the cell
                        // empty.
                        try { GroupByHeader += (!string.IsNullOrEmpty(dtGroupDetail.Rows[0][ColumnTitle].ToString()) && IsValueChanged != false) ? dtGroupDetail.Rows[0][ColumnTitle] : (!IsHideColumn && IsValueChanged != false ? "-" : ""); GroupByHeader += "</td>"; } catch { GroupByHeader += "</td>"; }


                    }

                    GroupByHeader += CS.tr_;
                    GroupByHeader += CS.table_;

                }

                GroupByHeader += CS.td_;
                GroupByHeader += CS.tr_;

                ReportTable += GroupByHeader;
            }

            // Table Body
            foreach (DataRow drRow in dtGroupDetail.Rows)
            {
                // Writes one tr per data row and one td per column. Columns hidden by
                // IsShowGroupColumn keep their cell, with the hide class replacing the alignment
                // class, to match the header. Each cell carries the helper's colors, font size and
                // pixel width.
                ReportTable += CS.tr;

                foreach (DataColumn dc in dtGroupDetail.Columns)
                {
                    DataRow[] drGridHepler = dtGridHelper.Select(CS.ColumnTitle + " = '" + dc.ColumnName + "'");

                    string TableStyle = "";
                    if (drGridHepler.Length > 0) TableStyle = "text" + ((eAlignment)drGridHepler[0][CS.eAlignment]).ToString().ToLower();
                    if (!IsShowGroupColumn(drGridHepler)) TableStyle = " " + CS.hide;
                    if (Convert.ToInt32(drGridHepler[0][CS.eFontStyle]) == 2)
                        TableStyle += " " + CS.FontBold;
                    if (!String.IsNullOrEmpty(TableStyle)) TableStyle = "class='" + TableStyle + "'";

                    TableStyle += " style= 'color:" + drGridHepler[0][CS.FontColor] + ";";
                    TableStyle += " background-color : " + drGridHepler[0][CS.BackColor] + "; ";
                    if (drGridHepler[0][CS.FontSize] != null) TableStyle += " font-size:" + drGridHepler[0][CS.FontSize] + "px !important;";
                    if (drGridHepler.Length > 0 && Convert.ToInt32(drGridHepler[0][CS.ColumnWidth]) > 0)
                        TableStyle += " width:" + drGridHepler[0][CS.ColumnWidth] + "px !important; max-width:" + drGridHepler[0][CS.ColumnWidth] + "px !important;";
                    TableStyle += "'";

                    ReportTable += "<td " + TableStyle + ">";
                    // The CS.zPhotoWidth token inside a cell value is replaced by the column's
                    // configured width, so markup stored in the data can size itself to the
                    // column.
                    ReportTable += drRow[dc.ColumnName].ToString().Replace(CS.zPhotoWidth, drGridHepler[0][CS.ColumnWidth].ToString());
                    ReportTable += CS.td_;

                }
                ReportTable += CS.tr_;
            }

            // Computes this group's aggregate for each shown column with a nonzero eSummary. The
            // eSummaryOperation name is used as the DataTable.Compute function over non-null
            // values, so those names must be aggregate names that Compute accepts.
            DataRow[] drGridHepler1 = dtGridHelper.Select(CS.eSummary + " <> " + 0);
            if (drGridHepler1.Length > 0)
            {
                string SummaryRow = "";

                bool HasValue = false;
                SummaryRow += "<tr class='" + CS.GroupSummary + "'>";
                for (int i = 0; i < dtGroupDetail.Columns.Count; i++)
                {
                    string ColumnName = dtGroupDetail.Columns[i].ColumnName;
                    DataRow[] drGridHepler = dtGridHelper.Select(CS.ColumnTitle + " = '" + ColumnName + "'");
                    if (drGridHepler.Length > 0)
                    {
                        eSummaryOperation eSummary = (eSummaryOperation)Convert.ToInt32(drGridHepler[0][CS.eSummary]);
                        if ((int)eSummary != 0 && IsShowGroupColumn(drGridHepler))
                        {
                            string StyleSummary = "";
                            if (drGridHepler[0][CS.FontSize] != null) StyleSummary += " style= 'font-size:" + drGridHepler[0][CS.FontSize] + "px !important;'";

                            string AlignmentCell = "";
                            if (drGridHepler.Length > 0) AlignmentCell = "class='text" + ((eAlignment)drGridHepler[0][CS.eAlignment]).ToString().ToLower() + "' ";

                            SummaryRow += "<td " + AlignmentCell + StyleSummary + ">";
                            decimal Summary = 0;
                            // When Compute fails, typically for a text column, a temporary decimal
                            // expression column named with an 'smy' suffix converts the values and
                            // the aggregate is retried; if that also fails the result stays 0. The
                            // temporary column is removed afterwards.
                            try { Summary = Convert.ToDecimal(dtGroupDetail.Compute(eSummary + "(" + ColumnName + ")", ColumnName + " Is Not Null")); }
                            catch
                            {
                                try
                                {
                                    dtGroupDetail.Columns.Add(ColumnName + "smy", typeof(decimal), ColumnName);
                                    Summary = Convert.ToDecimal(dtGroupDetail.Compute(eSummary + "(" + ColumnName + "smy)", ColumnName + "smy Is Not Null"));
                                }
                                catch { }
                                dtGroupDetail.Columns.Remove(ColumnName + "smy");
                            }
                            HasValue = true;
                            if (Summary.ToString().Contains("."))
                                SummaryRow += Summary.ToString("0.00");
                            else
                                SummaryRow += Summary;
                            // Each result is added to the ReportSummary accumulator and to every
                            // group accumulator. E.g. a leaf total of 5 raises the grand total and
                            // all the Summary columns by 5, and each is printed and cleared later
                            // by AddSummaryRow.
                            drGridHepler[0][CS.ReportSummary] = Convert.ToDecimal(drGridHepler[0][CS.ReportSummary]) + Summary;
                            foreach (DataRow row in dtGridHelper.Rows)
                            {
                                if (Convert.ToInt32(row[CS.eGroupSummary]) == 1)
                                    drGridHepler[0][row[CS.ColumnTitle].ToString() + CS.Summary] = Convert.ToDecimal(drGridHepler[0][row[CS.ColumnTitle].ToString() + CS.Summary]) + Summary;
                            }

                            SummaryRow += CS.td_;
                        }
                        else if (1 == Convert.ToInt32(drGridHepler[0][CS.eShowColumn]))
                        {
                            SummaryRow += CS.td;
                            SummaryRow += CS.td_;
                        }
                    }
                }

                SummaryRow += CS.tr_;

                // The per-group row is written only for grouped reports that produced at least one
                // value. Ungrouped reports still add their totals to the accumulators, and the
                // grand-total row from AddSummaryRow shows them.
                if (dtGridHelper.Select(CS.eGroup + " = " + 1).Length > 0 && HasValue)
                    ReportTable += SummaryRow;
            }

        }


       


        ///<sumary>
        /// Column Not Required in Body/Head Column if Show Column and Group = None 
        /// Column Not Required in GroupColumn if Show Column and Group = Mandatory
        ///</sumary>
        ///<returns>
        /// True if Column Required in the Body/Head Column
        /// False if Column Shouldn't be displayed in main area
        ///</returns>
        public static bool IsShowGroupColumn(DataRow[] drGridHepler)
        {
            // Columns with eGroup 2 (not grouped) are always shown. Columns with eGroup 1 are
            // shown in the header and body only when eShowColumn is 1; otherwise they appear only
            // in the group header. Any other eGroup value gives false. The array must contain a
            // row, or indexing throws.
            return Convert.ToInt32(drGridHepler[0][CS.eGroup]) == 2 || ((Convert.ToInt32(drGridHepler[0][CS.eGroup]) == 1) && (Convert.ToInt32(drGridHepler[0][CS.eShowColumn]) == 1));
        }

        /// <summary>
        /// Adds Defaults that is not Loaded In Grid Format
        /// </summary>
        /// <param name="objGridHelper"></param>
        /// <param name="Report"></param>
        public static void AddColumnToGridHelper(ZALDENO.GridHelper objGridHelper, ePage Report, ref System.Data.DataTable dtGridHelper, bool IsLoadDefaultReport)
        {

            // Adds a helper row only when none has this ColumnName, so repeated calls for the same
            // column do nothing. Unset settings take defaults: title = ColumnName and ColumnSrNo =
            // current row count. Widths, alignment, summary, sort order, group order and header
            // row default to 0. Font style, show flag, print-each-group and sort direction default
            // to 1. Group, group summary, summary title and new page default to 2. Colors default
            // to black text on white.
            if (dtGridHelper.Select(CS.ColumnName + "='" + objGridHelper.ColumnName + "'").Length == 0)
            {
                objGridHelper.ColumnTitle = Validation.zIsNullOrEmpty(objGridHelper.ColumnTitle) ? objGridHelper.ColumnName : objGridHelper.ColumnTitle;
                objGridHelper.ColumnSrNo = objGridHelper.ColumnSrNo.HasValue ? objGridHelper.ColumnSrNo.Value : dtGridHelper.Rows.Count;

                objGridHelper.ColumnWidth = (!objGridHelper.ColumnWidth.HasValue) ? 0 : objGridHelper.ColumnWidth;
                objGridHelper.TitleWidth = (!objGridHelper.TitleWidth.HasValue) ? 0 : objGridHelper.TitleWidth;
                objGridHelper.eAlignment = (!objGridHelper.eAlignment.HasValue) ? 0 : objGridHelper.eAlignment;
                objGridHelper.eFontStyle = (!objGridHelper.eFontStyle.HasValue) ? 1 : objGridHelper.eFontStyle;
                objGridHelper.FontColor = Validation.zIsNullOrEmpty(objGridHelper.FontColor) ? BU.GetRGBFromColor(Color.Black) : objGridHelper.FontColor;
                objGridHelper.BackColor = Validation.zIsNullOrEmpty(objGridHelper.BackColor) ? BU.GetRGBFromColor(Color.White) : objGridHelper.BackColor;

                objGridHelper.eGroup = (!objGridHelper.eGroup.HasValue) ? 2 : objGridHelper.eGroup;
                objGridHelper.eGroupSummary = (!objGridHelper.eGroupSummary.HasValue) ? 2 : objGridHelper.eGroupSummary;
                objGridHelper.eSummaryTitle = (!objGridHelper.eSummaryTitle.HasValue) ? 2 : objGridHelper.eSummaryTitle;
                objGridHelper.eNewPageAfter = (!objGridHelper.eNewPageAfter.HasValue) ? 2 : objGridHelper.eNewPageAfter;
                objGridHelper.ePage = (int)Report;
                objGridHelper.eShowColumn = (!objGridHelper.eShowColumn.HasValue) ? 1 : objGridHelper.eShowColumn;
                objGridHelper.eSummary = (!objGridHelper.eSummary.HasValue) ? 0 : objGridHelper.eSummary;
                objGridHelper.GroupSrNo = (!objGridHelper.GroupSrNo.HasValue) ? 0 : objGridHelper.GroupSrNo;
                objGridHelper.IsPrintOnEachGroup = (!objGridHelper.IsPrintOnEachGroup.HasValue) ? 1 : objGridHelper.IsPrintOnEachGroup;
                objGridHelper.HeaderRow = (!objGridHelper.HeaderRow.HasValue) ? 0 : objGridHelper.HeaderRow;
                objGridHelper.ClientId = BU.GetClientId();
                objGridHelper.SortOrder = (!objGridHelper.SortOrder.HasValue) ? 0 : objGridHelper.SortOrder;
                objGridHelper.eSortDirection = (!objGridHelper.eSortDirection.HasValue) ? 1 : objGridHelper.eSortDirection;

                // Saved if Default Not Loaded for Th first
                if (!IsLoadDefaultReport)
                    objGridHelper.GridHelperId = DX.Insert(objGridHelper);

                // Unless the default report is being loaded, the settings are first inserted
                // through DX.Insert and the returned id is stored. A default load keeps
                // GridHelperId 0 and is not saved. FontSize is set only when given; otherwise that
                // cell stays DBNull.
                DataRow drDefault = dtGridHelper.NewRow();
                drDefault[CS.GridHelperId] = IsLoadDefaultReport ? 0 : objGridHelper.GridHelperId;
                drDefault[CS.ColumnName] = objGridHelper.ColumnName;
                drDefault[CS.ColumnSrNo] = objGridHelper.ColumnSrNo;
                if (objGridHelper.FontSize.HasValue)
                    drDefault[CS.FontSize] = objGridHelper.FontSize;
                drDefault[CS.ColumnTitle] = objGridHelper.ColumnTitle;
                drDefault[CS.ColumnWidth] = objGridHelper.ColumnWidth;
                drDefault[CS.TitleWidth] = objGridHelper.TitleWidth;
                drDefault[CS.eAlignment] = objGridHelper.eAlignment;
                drDefault[CS.eGroup] = objGridHelper.eGroup;
                drDefault[CS.eGroupSummary] = objGridHelper.eGroupSummary;
                drDefault[CS.eSummaryTitle] = objGridHelper.eSummaryTitle;
                drDefault[CS.eNewPageAfter] = objGridHelper.eNewPageAfter;
                drDefault[CS.ePage] = objGridHelper.ePage;
                drDefault[CS.eShowColumn] = objGridHelper.eShowColumn;
                drDefault[CS.eSummary] = objGridHelper.eSummary;
                drDefault[CS.GroupSrNo] = objGridHelper.GroupSrNo;
                drDefault[CS.IsPrintOnEachGroup] = objGridHelper.IsPrintOnEachGroup;
                drDefault[CS.HeaderRow] = objGridHelper.HeaderRow;
                drDefault[CS.ClientId] = objGridHelper.ClientId;
                drDefault[CS.SortOrder] = objGridHelper.SortOrder;
                drDefault[CS.eSortDirection] = objGridHelper.eSortDirection;
                drDefault[CS.eFontStyle] = objGridHelper.eFontStyle;
                drDefault[CS.FontColor] = objGridHelper.FontColor;
                drDefault[CS.BackColor] = objGridHelper.BackColor;
                dtGridHelper.Rows.Add(drDefault);
            }

        }


        /// <summary>
        /// Adds Custom Columns to data source
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="dtGridHelper"></param>
        public static void AddNewColumn(DataTable dtSource, ref DataTable dtGridHelper)
        {
            // New rows continue numbering after the existing count: with 5 helper rows, two
            // unconfigured source columns get ColumnSrNo 6 and 7. Matching is by ColumnName only,
            // so columns that are already configured keep their settings.
            int srNo = dtGridHelper.Rows.Count;

            foreach (DataColumn dcColumn in dtSource.Columns)
            {
                if (dtGridHelper.Select("ColumnName = '" + dcColumn.ColumnName + "'").Length == 0)
                {
                    srNo++;
                    DataRow drDefault = dtGridHelper.NewRow();
                    drDefault[CS.eShowColumn] = 1;
                    drDefault[CS.ColumnName] = dcColumn.ColumnName;
                    drDefault[CS.ColumnTitle] = dcColumn.ColumnName;
                    drDefault[CS.ColumnSrNo] = srNo;
                    drDefault[CS.eGroup] = 2;
                    drDefault[CS.GroupSrNo] = 0;
                    drDefault[CS.HeaderRow] = 0;
                    // Types that BU.IsSummarableDataType accepts get eSummary 1 and eAlignment 1;
                    // all others get 0 for both. These rows are not saved, and their GridHelperId
                    // and FontSize stay unset.
                    drDefault[CS.eSummary] = BU.IsSummarableDataType(dcColumn.DataType) ? 1 : 0;
                    drDefault[CS.SortOrder] = 0;
                    drDefault[CS.eSortDirection] = 1;
                    drDefault[CS.eAlignment] = BU.IsSummarableDataType(dcColumn.DataType) ? 1 : 0;
                    drDefault[CS.ColumnWidth] = 0;
                    drDefault[CS.TitleWidth] = 0;
                    drDefault[CS.eNewPageAfter] = 2;
                    drDefault[CS.eGroupSummary] = 2;
                    drDefault[CS.eSummaryTitle] = 2;
                    drDefault[CS.eFontStyle] = 1;
                    drDefault[CS.FontColor] = BU.GetRGBFromColor(Color.Black);
                    drDefault[CS.BackColor] = BU.GetRGBFromColor(Color.White);
                    drDefault[CS.ePage] = 0;
                    dtGridHelper.Rows.Add(drDefault);
                }
            }
        }
    }
}
