/*
 * Sets up the default column layout for each report page. Each column is described as a GridHelper
 * object and passed to CustomReport.AddColumnToGridHelper, together with the page, the shared
 * grid-helper table and the load-default flag. SetDefaultReportFormat is the one method here. It
 * may first reset the table, then switches on the ePage value, and each case makes its calls in
 * source order. Every call receives the same table variable by reference, so any table a call puts
 * into that variable is the one the next call gets. Small integer codes declared at the top of the
 * method stand for alignment and yes/no settings in the descriptors.
 */
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Script;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Net.Http; using System.Net.Http.Headers; using Newtonsoft.Json;
using System.Net.Mail;
using System.Drawing.Imaging;
using System.Runtime.Serialization.Json;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace ZALDENO
{
    public partial class BU
    {
        /// <summary>
        /// Fills in the default column descriptors for one report page. dtGridHelper is a ref
        /// parameter for two reasons: the method may swap it for an empty clone, and each
        /// AddColumnToGridHelper call also takes it by ref. The caller's variable therefore ends up
        /// holding whatever table the last step left in it. Report selects which block of
        /// descriptors is sent, and IsLoadDefaultReport both triggers the reset and is forwarded
        /// unchanged to every call.
        /// </summary>
        public static void SetDefaultReportFormat(ref DataTable dtGridHelper, ePage Report, bool IsLoadDefaultReport)
        {
            // When a default layout is being loaded, DataTable.Clone returns a new table with the
            // same columns and constraints but no rows. Through the ref parameter the caller then
            // sees that new table, while the old table object itself is left untouched. With the
            // flag false, the existing table and its rows are passed on as they are. A null table
            // with the flag true throws a NullReferenceException here.
            if (IsLoadDefaultReport)
                dtGridHelper = dtGridHelper.Clone();

            // These are the alignment codes used for eAlignment: left is 0, centre is 1 and right
            // is 2. They are plain ints, so a number means something only within the property it
            // is assigned to. For example, 2 means right in eAlignment, but the same 2 is the
            // value of cNo when placed in eShowColumn, eGroup or eSummary.
            const int cRight = 2;
            const int cLeft = 0;
            const int cCenter = 1;

            // These are the yes/no codes for flag-like properties such as eGroup, eShowColumn,
            // eSummary, eSummaryTitle, eGroupSummary and eNewPageAfter. Yes is 1 and no is 2. A
            // property left out of an initializer keeps whatever value GridHelper supplies for it,
            // so leaving a flag out is not the same as passing cNo unless GridHelper makes it so.
            const int cYes = 1;
            const int cNo = 2;
            int Middle = 2;
            // BottonRight holds 3, a value outside the cYes/cNo pair. It is assigned to eSummary
            // only for the invoice-number column in OutwardSupply and the bill-number column in
            // InwardSupply. Every other eSummary assignment in this method uses cYes or cNo.
            int BottonRight = 3;
            int Top = 0;
            int Bottom = 1;
            int Total = 2;
            // Each case sends one report's descriptors in call order. An ePage value with no
            // matching case sends nothing. However, if IsLoadDefaultReport is true, the table has
            // already been replaced by the empty clone, so the caller gets back an empty table
            // with the old schema.
            switch (Report)
            {
                // Sales order detail starts with three descriptors marked eGroup = cYes and
                // eShowColumn = cNo: customer, item series and unit. They carry GroupSrNo 1, 2 and
                // 3 and all sit on HeaderRow 1. Only the customer group asks for a group summary
                // (eGroupSummary = cYes). The line-level columns follow.
                case ePage.SalesOrderDetail:
                    {
                        // GroupSrNo and SortOrder are independent numbers. For example, unit is
                        // third by GroupSrNo but carries SortOrder 13, so ordering by SortOrder
                        // would place it between SubTotal (12) and TotalTax (14), not next to the
                        // other group columns.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.customer_name, SortOrder = 1, ColumnTitle = "Customer", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 1, HeaderRow = 1, eGroupSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.cf_Series, SortOrder = 2, ColumnTitle = "Item", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 2, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.unit, SortOrder = 13, ColumnTitle = "Unit", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 3, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        // These are the line columns for each sales order. Date carries
                        // eSummaryTitle = cYes, while Qty, ItemTotal, TaxAmount and ItemAmount
                        // carry eSummary = cYes. Rate is explicitly cNo, and SO_No sets neither
                        // alignment nor summary.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.salesorder_number, SortOrder = 3, ColumnTitle = "SO_No" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.date, SortOrder = 4, ColumnTitle = "Date", eSummaryTitle = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.rate, SortOrder = 5, ColumnTitle = "Rate", eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.quantity, SortOrder = 6, ColumnTitle = "Qty", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.item_total, SortOrder = 7, ColumnTitle = "ItemTotal", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemTax, SortOrder = 8, ColumnTitle = "TaxAmount", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemAmount, SortOrder = 9, ColumnTitle = "ItemAmount", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // Total, Adj and SubTotal are sent with eShowColumn = cNo, so they are
                        // described but flagged hidden. Total is the one column in this block
                        // given right alignment (cRight, value 2); the summed amounts are all
                        // centred (cCenter, value 1).
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.total, SortOrder = 10, ColumnTitle = "Total", eAlignment = cRight, eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.adjustment, SortOrder = 11, ColumnTitle = "Adj", eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.sub_total, SortOrder = 12, ColumnTitle = "SubTotal", eShowColumn = cNo, eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        // TotalTax, Desc and Amount are also flagged hidden. Desc is the only
                        // column here that is explicitly left-aligned (cLeft, value 0). Amount
                        // keeps eSummary = cYes even though it is hidden.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.tax_total, SortOrder = 14, ColumnTitle = "TotalTax", eShowColumn = cNo, eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.description, SortOrder = 15, ColumnTitle = "Desc", eShowColumn = cNo, eAlignment = cLeft, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.amount, SortOrder = 16, ColumnTitle = "Amount", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // Pending sales orders group by item first: the item series is GroupSrNo 1 and
                // unit is GroupSrNo 3. Customer becomes an ordinary column with eGroup = cNo and
                // eShowColumn = cYes. These three descriptors also set ColumnSrNo 1, 2 and 3,
                // which the detail block does not set at all.
                case ePage.SalesOrderPending:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.cf_Series, ColumnSrNo = 1, SortOrder = 1, ColumnTitle = "Item", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 1, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.customer_name, ColumnSrNo = 2, SortOrder = 2, ColumnTitle = "Customer", eGroup = cNo, eShowColumn = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.unit, ColumnSrNo = 3, SortOrder = 13, ColumnTitle = "Unit", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 3, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        // SortOrder jumps from 5 (Rate) to 7 (Qty), and Delivered (8) and Pending
                        // (9) follow Qty. Among the columns not flagged hidden, the sequence is
                        // therefore SO_No, Date, Rate, Qty, Delivered and Pending, with Customer
                        // at SortOrder 2 ahead of them.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.salesorder_number, SortOrder = 3, ColumnTitle = "SO_No" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.date, SortOrder = 4, ColumnTitle = "Date", eSummaryTitle = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.rate, SortOrder = 5, ColumnTitle = "Rate", eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.quantity, SortOrder = 7, ColumnTitle = "Qty", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Odelivered_quantity, SortOrder = 8, ColumnTitle = "Delivered", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Opending_quantity, SortOrder = 9, ColumnTitle = "Pending", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // ItemTotal, TaxAmount and ItemAmount keep eSummary = cYes but are hidden
                        // here with eShowColumn = cNo. In the sales order detail block these same
                        // three columns are not hidden. From here on, SortOrder runs 10 to 18 for
                        // the hidden money and text columns.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.item_total, SortOrder = 10, ColumnTitle = "ItemTotal", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemTax, SortOrder = 11, ColumnTitle = "TaxAmount", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemAmount, SortOrder = 12, ColumnTitle = "ItemAmount", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.total, SortOrder = 13, ColumnTitle = "Total", eAlignment = cRight, eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.adjustment, SortOrder = 14, ColumnTitle = "Adj", eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.sub_total, SortOrder = 15, ColumnTitle = "SubTotal", eShowColumn = cNo, eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.tax_total, SortOrder = 16, ColumnTitle = "TotalTax", eShowColumn = cNo, eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.description, SortOrder = 17, ColumnTitle = "Desc", eShowColumn = cNo, eAlignment = cLeft, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.amount, SortOrder = 18, ColumnTitle = "Amount", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        // The invoice number is added hidden with SortOrder 19, after Amount (18).
                        // It appears in both pending-order layouts but in neither detail layout.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.invoice_number, SortOrder = 19, ColumnTitle = "Invoice", eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // The sales order summary has one customer group with a group summary, then three
                // columns per order. Every descriptor in it is right-aligned except Total, which
                // is centred and is the only column with eSummary = cYes. Date carries the summary
                // title.
                case ePage.SalesOrderSummary:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.customer_name, SortOrder = 1, ColumnTitle = "Customer", eAlignment = cRight, eGroup = cYes, eShowColumn = cNo, GroupSrNo = 1, HeaderRow = 1, eGroupSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.salesorder_number, SortOrder = 2, ColumnTitle = "SO_No", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.date, SortOrder = 3, ColumnTitle = "Date", eAlignment = cRight, eSummaryTitle = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.total, SortOrder = 4, ColumnTitle = "Total", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // Invoice detail uses the capitalised CS names (Party, Mobile, Address, Date,
                // Number, Qty, Rate) rather than the lower-case names of the order blocks. Party,
                // Mobile and Address are group columns 1, 2 and 3. Party and Mobile share
                // HeaderRow 1, while Address is put on HeaderRow 2. Only Party asks for a group
                // summary.
                case ePage.invoiceDetail:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Party, SortOrder = 1, ColumnTitle = "Customer", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 1, HeaderRow = 1, eGroupSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Mobile, SortOrder = 2, ColumnTitle = "Mobile", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 2, HeaderRow = 1, eGroupSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Address, SortOrder = 3, ColumnTitle = "Address", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 3, HeaderRow = 2, eGroupSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        // SortOrder values are not unique within this block. Date has 2 and Number
                        // has 3, the same numbers carried by Mobile and Address above. SortOrder
                        // alone therefore does not fix a single order for these descriptors.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Date, SortOrder = 2, ColumnTitle = "Date", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Number, SortOrder = 3, ColumnTitle = "Invoice_No", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Doc, SortOrder = 4, ColumnTitle = "Doc", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Item, SortOrder = 2, ColumnTitle = "Item", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 2, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // Qty, with SortOrder 6, is sent before Rate, with SortOrder 5, so call
                        // order and SortOrder disagree here. Rate is the only price column in the
                        // block explicitly set to eSummary = cNo.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Qty, SortOrder = 6, ColumnTitle = "Qty", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Rate, SortOrder = 5, ColumnTitle = "Rate", eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemTotal, SortOrder = 7, ColumnTitle = "ItemTotal", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // The discount percentage column is centred but sets no eSummary, whereas
                        // the discount amount right after it is summed.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.DiscountPerc, SortOrder = 8, ColumnTitle = "DiscPerc", eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.DiscountAmount, SortOrder = 9, ColumnTitle = "DiscAmt", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemTotal, SortOrder = 10, ColumnTitle = "ItemTotal", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemTax, SortOrder = 11, ColumnTitle = "TaxAmount", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemAmount, SortOrder = 12, ColumnTitle = "ItemAmount", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // SalesPerson, tax percentage and tax name are added hidden and explicitly
                        // not grouped, with no group summary. SalesPerson uses its own CS constant
                        // as its ColumnTitle instead of a literal string.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SalesPerson, SortOrder = 13, ColumnTitle = CS.SalesPerson, eGroup = cNo, eShowColumn = cNo, eGroupSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.tax_percentage, SortOrder = 14, ColumnTitle = "Tax", eGroup = cNo, eShowColumn = cNo, eGroupSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.tax_name, SortOrder = 15, ColumnTitle = "GST", eGroup = cNo, eShowColumn = cNo, eGroupSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // Invoice summary reuses the three header groups from invoice detail: Party with a
                // group summary, Mobile, and Address on HeaderRow 2. It then describes one row per
                // invoice with Age, payment and due columns.
                case ePage.invoiceSummary:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Party, SortOrder = 1, ColumnTitle = "Customer", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 1, HeaderRow = 1, eGroupSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Mobile, SortOrder = 2, ColumnTitle = "Mobile", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 2, HeaderRow = 1, eGroupSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Address, SortOrder = 3, ColumnTitle = "Address", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 3, HeaderRow = 2, eGroupSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Date, SortOrder = 2, ColumnTitle = "Date", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Number, SortOrder = 3, ColumnTitle = "Invoice_No", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Doc, SortOrder = 4, ColumnTitle = "Doc", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Age, SortOrder = 5, ColumnTitle = "Age", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        // Total is centred but, unlike Paid, Remaining, Receipt and CrNote after
                        // it, is not given eSummary = cYes in this block.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.total, SortOrder = 6, ColumnTitle = "Total", eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Paid, SortOrder = 7, ColumnTitle = "Paid", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Remaining, SortOrder = 8, ColumnTitle = "Remaining", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PaymentReceived, SortOrder = 9, ColumnTitle = "Receipt", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.CrNote, SortOrder = 10, ColumnTitle = "CrNote", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // Status shares SortOrder 10 with CrNote just above it. The due columns
                        // follow at 11 and 12.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Status, SortOrder = 10, ColumnTitle = "Status", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.DueDate, SortOrder = 11, ColumnTitle = "DueDate", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // In this block DueDays carries the summary title, so the label for the
                        // summed columns goes on DueDays rather than on Date as in the order
                        // reports.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.DueDays, SortOrder = 12, ColumnTitle = "DueDays", eAlignment = cRight, eSummaryTitle = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Adjustment, SortOrder = 13, ColumnTitle = "Adj", eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        // SalesPerson is added hidden and ungrouped, titled with its own CS
                        // constant, as in invoice detail.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SalesPerson, SortOrder = 13, ColumnTitle = CS.SalesPerson, eGroup = cNo, eShowColumn = cNo, eGroupSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // The outstanding report has no grouping: two identity columns, then four centred
                // amounts, each with eSummary = cYes. Receivable and customer credit use SortOrder
                // 3 and 4, and payable and vendor credit use 5 and 6. No descriptor in this block
                // sets eSummaryTitle.
                case ePage.Outstanding:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.contact_name, SortOrder = 1, ColumnTitle = "Contact" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.mobile, SortOrder = 2, ColumnTitle = "Mobile" }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.outstanding_receivable_amount, SortOrder = 3, ColumnTitle = "Receivable", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.unused_credits_receivable_amount, SortOrder = 4, ColumnTitle = "Customer_Cr", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.outstanding_payable_amount, SortOrder = 5, ColumnTitle = "Payable", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.unused_credits_payable_amount, SortOrder = 6, ColumnTitle = "Vendor_Cr", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);

                    }
                    break;
                // Bill detail follows the sales order detail layout, with vendor in place of
                // customer and bill number in place of SO number. It adds a GSTIN group column on
                // HeaderRow 1 and a visible tax percentage column.
                case ePage.BillDetail:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.vendor_name, SortOrder = 1, ColumnTitle = "Vendor", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 1, HeaderRow = 1, eGroupSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.cf_Series, SortOrder = 2, ColumnTitle = "Item", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 2, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.gst_no, SortOrder = 2, ColumnTitle = "GSTIN", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 2, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.unit, SortOrder = 13, ColumnTitle = "Unit", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 3, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        // The bill number is the first visible line column. Date carries the
                        // summary title for the summed quantity and amount columns after it.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.bill_number, SortOrder = 3, ColumnTitle = "Bill_No" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.date, SortOrder = 4, ColumnTitle = "Date", eSummaryTitle = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.rate, SortOrder = 5, ColumnTitle = "Rate", eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.quantity, SortOrder = 6, ColumnTitle = "Qty", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.item_total, SortOrder = 7, ColumnTitle = "ItemTotal", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemTax, SortOrder = 8, ColumnTitle = "TaxAmount", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // Tax percentage is visible and centred but carries no eSummary flag,
                        // unlike TaxAmount beside it.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.tax_percentage, SortOrder = 8, ColumnTitle = "Tax", eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemAmount, SortOrder = 9, ColumnTitle = "ItemAmount", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // Unlike sales order detail, this block sends no Adj descriptor between
                        // Total (SortOrder 10) and SubTotal (12).
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.total, SortOrder = 10, ColumnTitle = "Total", eAlignment = cRight, eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.sub_total, SortOrder = 12, ColumnTitle = "SubTotal", eShowColumn = cNo, eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.tax_total, SortOrder = 14, ColumnTitle = "TotalTax", eShowColumn = cNo, eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.description, SortOrder = 15, ColumnTitle = "Desc", eShowColumn = cNo, eAlignment = cLeft, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.amount, SortOrder = 16, ColumnTitle = "Amount", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // Bill summary groups by vendor with a group summary, then lists each bill with
                // its status and due information. Date is right-aligned here but does not carry
                // the summary title; Due_Days does.
                case ePage.BillSummary:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.vendor_name, SortOrder = 1, ColumnTitle = "Vendor", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 1, HeaderRow = 1, eGroupSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.bill_number, SortOrder = 2, ColumnTitle = "Bill_No", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.date, SortOrder = 3, ColumnTitle = "Date", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.status, SortOrder = 7, ColumnTitle = "Status", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.due_date, SortOrder = 8, ColumnTitle = "Due_Date", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.due_days, SortOrder = 9, ColumnTitle = "Due_Days", eAlignment = cRight, eSummaryTitle = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        // Total explicitly sets eShowColumn = cYes together with eSummary = cYes.
                        // Remaining, which is backed by the balance column, is also summed.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.total, SortOrder = 10, ColumnTitle = "Total", eAlignment = cCenter, eSummary = cYes, eShowColumn = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.balance, SortOrder = 11, ColumnTitle = "Remaining", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // Adj shares SortOrder 11 with Remaining and is flagged hidden.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.adjustment, SortOrder = 11, ColumnTitle = "Adj", eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // Purchase order detail follows the sales order detail layout, with vendor as
                // group 1 and PO number as the first visible line column.
                case ePage.PurchaseOrderDetail:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.vendor_name, SortOrder = 1, ColumnTitle = "Vendor", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 1, HeaderRow = 1, eGroupSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.cf_Series, SortOrder = 2, ColumnTitle = "Item", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 2, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.unit, SortOrder = 13, ColumnTitle = "Unit", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 3, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PurchaseOrder_number, SortOrder = 3, ColumnTitle = "PO_No" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.date, SortOrder = 4, ColumnTitle = "Date", eSummaryTitle = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.rate, SortOrder = 5, ColumnTitle = "Rate", eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.quantity, SortOrder = 6, ColumnTitle = "Qty", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.item_total, SortOrder = 7, ColumnTitle = "ItemTotal", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemTax, SortOrder = 8, ColumnTitle = "TaxAmount", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemAmount, SortOrder = 9, ColumnTitle = "ItemAmount", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.total, SortOrder = 10, ColumnTitle = "Total", eAlignment = cRight, eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.adjustment, SortOrder = 11, ColumnTitle = "Adj", eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.sub_total, SortOrder = 12, ColumnTitle = "SubTotal", eShowColumn = cNo, eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.tax_total, SortOrder = 14, ColumnTitle = "TotalTax", eShowColumn = cNo, eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        // The received quantity column sets no SortOrder, unlike every other
                        // descriptor in this block. It is flagged hidden but still carries
                        // eSummary = cYes.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.quantity_received, ColumnTitle = "Received", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);


                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.description, SortOrder = 15, ColumnTitle = "Desc", eShowColumn = cNo, eAlignment = cLeft, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.amount, SortOrder = 16, ColumnTitle = "Amount", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // Pending purchase orders follow the pending sales order layout. The item series
                // is group 1, vendor is a visible non-group column, and unit is group 3. Then come
                // ordered, delivered and pending quantities, using the same Odelivered_quantity
                // and Opending_quantity names.
                case ePage.PurchaseOrderPending:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.cf_Series, ColumnSrNo = 1, SortOrder = 1, ColumnTitle = "Item", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 1, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.vendor_name, ColumnSrNo = 2, SortOrder = 2, ColumnTitle = "Vendor", eGroup = cNo, eShowColumn = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.unit, ColumnSrNo = 3, SortOrder = 13, ColumnTitle = "Unit", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 3, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PurchaseOrder_number, SortOrder = 3, ColumnTitle = "PO_No" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.date, SortOrder = 4, ColumnTitle = "Date", eSummaryTitle = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.rate, SortOrder = 5, ColumnTitle = "Rate", eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.quantity, SortOrder = 7, ColumnTitle = "Qty", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Odelivered_quantity, SortOrder = 8, ColumnTitle = "Delivered", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Opending_quantity, SortOrder = 9, ColumnTitle = "Pending", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // The money columns from ItemTotal to Amount are flagged hidden here, with
                        // SortOrder 10 to 18, matching the pending sales order block.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.item_total, SortOrder = 10, ColumnTitle = "ItemTotal", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemTax, SortOrder = 11, ColumnTitle = "TaxAmount", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemAmount, SortOrder = 12, ColumnTitle = "ItemAmount", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.total, SortOrder = 13, ColumnTitle = "Total", eAlignment = cRight, eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.adjustment, SortOrder = 14, ColumnTitle = "Adj", eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.sub_total, SortOrder = 15, ColumnTitle = "SubTotal", eShowColumn = cNo, eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.tax_total, SortOrder = 16, ColumnTitle = "TotalTax", eShowColumn = cNo, eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.description, SortOrder = 17, ColumnTitle = "Desc", eShowColumn = cNo, eAlignment = cLeft, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.amount, SortOrder = 18, ColumnTitle = "Amount", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        // The invoice number is added hidden at SortOrder 19 here too, so both
                        // pending layouts end the same way.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.invoice_number, SortOrder = 19, ColumnTitle = "Invoice", eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // The purchase order summary groups by vendor with a group summary, followed by PO
                // number, Date (which holds the summary title) and a centred, summed Total. This
                // is the same layout as the sales order summary.
                case ePage.PurchaseOrderSummary:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.vendor_name, SortOrder = 1, ColumnTitle = "Vendor", eAlignment = cRight, eGroup = cYes, eShowColumn = cNo, GroupSrNo = 1, HeaderRow = 1, eGroupSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PurchaseOrder_number, SortOrder = 2, ColumnTitle = "PO_No", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.date, SortOrder = 3, ColumnTitle = "Date", eAlignment = cRight, eSummaryTitle = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.total, SortOrder = 4, ColumnTitle = "Total", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // Pending receipts set no SortOrder on any descriptor. Vendor is the only grouped
                // column and the only one given a GroupSrNo, HeaderRow and group summary.
                case ePage.PendingReceive:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.vendor_name, ColumnTitle = "Vendor", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 1, HeaderRow = 1, eGroupSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PurchaseOrder_number, ColumnTitle = "PO_No" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.date, ColumnTitle = "Date", eSummaryTitle = cYes}, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // Item series and unit are plain descriptors here, not hidden group
                        // columns as they are in the order reports.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.cf_Series, ColumnTitle = "Item" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.unit, ColumnTitle = "Unit" }, Report, ref dtGridHelper, IsLoadDefaultReport);

                      

                        // Qty, Received and Pending are the summed quantity columns. Pending reads
                        // CS.pendingQuantity, not the Opending_quantity name used by the pending
                        // order blocks.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.quantity, ColumnTitle = "Qty", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.quantity_received, ColumnTitle = "Received", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.pendingQuantity, ColumnTitle = "Pending", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        // Desc is left-aligned and not flagged hidden, while every money column
                        // sent after it, from Rate through Amount, is passed with eShowColumn =
                        // cNo.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.description, ColumnTitle = "Desc", eAlignment = cLeft }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.rate, ColumnTitle = "Rate", eShowColumn = cNo, eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);

                       
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.item_total, ColumnTitle = "ItemTotal", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemTax, ColumnTitle = "TaxAmount", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemAmount, ColumnTitle = "ItemAmount", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.total, ColumnTitle = "Total", eShowColumn = cNo, eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.adjustment, ColumnTitle = "Adj", eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.sub_total, ColumnTitle = "SubTotal", eShowColumn = cNo, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.tax_total, ColumnTitle = "TotalTax", eShowColumn = cNo, eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.amount, ColumnTitle = "Amount", eShowColumn = cNo, eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // The payment summary describes one row per payment with no grouping. Received and
                // Paid are the only summed columns. Date comes first by SortOrder and holds the
                // summary title. Account, Mode, Doc, Ref and Desc set no alignment.
                case ePage.PaymentSummary:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.date, SortOrder = 1, ColumnTitle = "Date", eAlignment = cRight, eSummaryTitle = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PaymentNumber, SortOrder = 2, ColumnTitle = "No", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Party, SortOrder = 3, ColumnTitle = "Party", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PaymentReceived, SortOrder = 4, ColumnTitle = "Received", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PaymentMade, SortOrder = 5, ColumnTitle = "Paid", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Account, SortOrder = 6, ColumnTitle = "Account" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Mode, SortOrder = 7, ColumnTitle = "Mode" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Reference, SortOrder = 8, ColumnTitle = "Doc" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ReferenceNumber, SortOrder = 9, ColumnTitle = "Ref" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Description, SortOrder = 10, ColumnTitle = "Desc" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // Outward supply is a flat listing with no grouping: one row per invoice, with
                // quantity, taxable value and the three tax heads. The invoice number column gets
                // eSummary = BottonRight (3) instead of cYes, while the amount columns use cYes.
                case ePage.OutwardSupply:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Date, SortOrder = 2, ColumnTitle = "Date", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Party, SortOrder = 3, ColumnTitle = "Party" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.GSTIN, SortOrder = 4, ColumnTitle = "GSTIN" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Number, SortOrder = 1, ColumnTitle = "Invoice", eSummary = BottonRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // Qty has SortOrder 0 and Invoice has SortOrder 1, so by SortOrder the
                        // quantity comes before the invoice number even though it is sent fifth.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Quantity, SortOrder = 0, ColumnTitle = "Qty", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Taxable, SortOrder = 5, ColumnTitle = "Taxable", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        
                        // SGST, CGST, IGST, TaxTotal and Total take SortOrder 6 to 10, after
                        // Taxable at 5, and all of them are centred and summed.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SGST, SortOrder = 6, ColumnTitle = "SGST", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.CGST, SortOrder = 7, ColumnTitle = "CGST", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.IGST, SortOrder = 8, ColumnTitle = "IGST", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TaxTotal, SortOrder = 9, ColumnTitle = "TaxTotal", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Total, SortOrder = 10, ColumnTitle = "Total", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                       
                    }
                    break;
                // Inward supply describes the same columns for bills and adds a summed discount
                // amount. Every descriptor here has SortOrder 0, so call order is the only thing
                // that tells them apart.
                case ePage.InwardSupply:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Date, SortOrder = 0, ColumnTitle = "Date", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Party, SortOrder = 0, ColumnTitle = "Party" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.GSTIN, SortOrder = 0, ColumnTitle = "GSTIN" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // The bill number again takes eSummary = BottonRight, as the invoice
                        // number does in outward supply.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Number, SortOrder = 0, ColumnTitle = "Bill", eSummary = BottonRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Quantity, SortOrder = 0, ColumnTitle = "Qty", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Taxable, SortOrder = 0, ColumnTitle = "Taxable", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.DiscountAmount, SortOrder = 0, ColumnTitle = "DiscountAmt", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SGST, SortOrder = 0, ColumnTitle = "SGST", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.CGST, SortOrder = 0, ColumnTitle = "CGST", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.IGST, SortOrder = 0, ColumnTitle = "IGST", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TaxTotal, SortOrder = 0, ColumnTitle = "TaxTotal", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Total, SortOrder = 0, ColumnTitle = "Total", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // Mill issue stock status groups by contact, titled Mill and hidden as a column,
                // with no GroupSrNo or SortOrder. Dates and document numbers are right-aligned.
                // The piece and quantity columns for issued, returned, received, short and
                // remaining stock are centred and summed.
                case ePage.MillIssueStockStatus:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ContactName, ColumnTitle = "Mill", eShowColumn = cNo, eGroup = cYes, eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.IssueDate, ColumnTitle = "Date", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ChallanNo, ColumnTitle = "Challan", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.BillNo, ColumnTitle = "Bill", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // Pieces and quantities come in pairs: issued pieces then issued quantity,
                        // returned pieces then returned quantity, and, further down, remaining
                        // pieces then remaining quantity. Received quantity and short have no
                        // piece column to pair with.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalPiece, ColumnTitle = "IssPcs", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalQuantity, ColumnTitle = "IssQty", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalReturnPiece, ColumnTitle = "RetPcs", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalReturnQuantity, ColumnTitle = "RetQty", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalReturnRecQuantity, ColumnTitle = "RecQty", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalReturnShort, ColumnTitle = "Short", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalPendignPiece, ColumnTitle = "RemPcs", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalPendignQuantity, ColumnTitle = "RemQty", eSummary = cYes, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // Purchase receives is the only block that sets eNewPageAfter, on both of its
                // group columns, sales person and receive date. None of its descriptors sets
                // ColumnTitle, and none sets eSummary.
                case ePage.PurchaseReceives:
                                {
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SalesPerson, eShowColumn = cNo, eGroup = cYes,eNewPageAfter=cYes, eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PRDate, eShowColumn = cNo, eGroup = cYes,eNewPageAfter=cYes, eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    // Customer, sales order number and date, item, description and
                                    // unit follow without titles. SODate is the only descriptor in
                                    // the block with eShowColumn = cYes.
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.CustomerName }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SONumber, eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SODate, eShowColumn = cYes, eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemName}, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Description }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Unit}, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    // SOQty and PRQty are centred. The receive and purchase order
                                    // numbers after them are right-aligned.
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SOQty,eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PRQty,eAlignment=cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PRNumber, eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PONumber, eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    // TotalRecQty, PODate and POQty are flagged hidden and close
                                    // the block.
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalRecQty,eAlignment=cCenter,eShowColumn=cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.PODate, eAlignment = cRight,eShowColumn=cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.POQty,eAlignment=cCenter, eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                }
                                break;

                // The customer statement groups by customer, hidden as a column. Like purchase
                // receives, it leaves every ColumnTitle unset. Cr and Dr are the visible summed
                // amounts, while Date, No, Reference and SalesPerson set nothing beyond the column
                // name.
                case ePage.CustomerStatement:
                                {
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Customer, eGroup = cYes, eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Date }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.No }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Cr,eAlignment=cCenter,eSummary=cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Dr,eAlignment=cCenter,eSummary=cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Reference }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SalesPerson}, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    // Amount and the document-specific descriptors after it are
                                    // all flagged hidden. Within each sales order, invoice and
                                    // credit note group of date, number and amount, only the
                                    // amount is centred and summed. Paid_Amount is centred but not
                                    // summed, and Doc closes the block hidden.
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Amount,eAlignment=cCenter,eSummary=cYes,eShowColumn=cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SO_Date,eShowColumn=cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SO_No,eShowColumn=cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SO_Amount,eAlignment=cCenter,eShowColumn=cNo,eSummary=cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Inv_Date,eShowColumn=cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Inv_No, eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Inv_Amount,eAlignment=cCenter,eShowColumn=cNo,eSummary=cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.CN_Date,eShowColumn=cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.CN_No,eShowColumn=cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.CN_Amount,eAlignment=cCenter,eShowColumn=cNo,eSummary=cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Pay_Date, eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Pay_No, eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Paid_Amount,eAlignment=cCenter,eShowColumn=cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Doc, eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                }
                    break;
                // Mill inward stock status groups by contact, titled Vepari. None of its
                // descriptors sets alignment or eSummary, unlike the mill and job-work issue
                // reports, and InwardDate is sent with no title.
                case ePage.MillInwardStockStatus:
                                {
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ContactName, ColumnTitle = "Vepari", eGroup = cYes, eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.InwardDate, }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ChallanNo, ColumnTitle = "Challan" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalQuantity, ColumnTitle = "InwardQty" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalReturnQuantity, ColumnTitle = "FinishQty" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalReturnRecQuantity, ColumnTitle = "RecQty" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalReturnShort, ColumnTitle = "Short" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalPendignQuantity, ColumnTitle = "RemQty" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                }
                    break;
                // Job-work issue stock status repeats the mill issue layout, including the Mill
                // title on its hidden group. It leaves out the three piece-count columns, and its
                // five quantity columns are centred and summed.
                case ePage.JobworkIssueStockStatus:
                                {
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ContactName, ColumnTitle = "Mill", eShowColumn = cNo, eGroup = cYes, eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.IssueDate, ColumnTitle = "Date", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ChallanNo, ColumnTitle = "Challan", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.BillNo, ColumnTitle = "Bill", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalQuantity, ColumnTitle = "IssQty", eSummary = cYes, eAlignment=cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalReturnQuantity, ColumnTitle = "RetQty", eSummary = cYes, eAlignment=cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalReturnRecQuantity, ColumnTitle = "RecQty", eSummary = cYes, eAlignment=cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalReturnShort, ColumnTitle = "Short", eSummary = cYes, eAlignment=cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                    CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalPendignQuantity, ColumnTitle = "RemQty", eSummary = cYes, eAlignment=cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                                }
                    break;
                // Invoice price history groups by customer, mobile and item, with GroupSrNo 1 to 3
                // and item on HeaderRow 2. No group summary is requested. Only the first five
                // descriptors set SortOrder.
                case ePage.InvoicePriceHistory:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Party,SortOrder=1, ColumnTitle = "Customer", eGroup = cYes, eShowColumn = cNo,GroupSrNo=1,HeaderRow=1 }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Mobile,SortOrder=2, ColumnTitle = "Mobile", eGroup = cYes, eShowColumn = cNo,GroupSrNo=2,HeaderRow=1}, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Item, SortOrder = 2, ColumnTitle = "Item", eGroup = cYes, eShowColumn = cNo,GroupSrNo=3,HeaderRow=2 }, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Date,SortOrder=2, ColumnTitle = "Date", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Number,SortOrder=3, ColumnTitle = "Invoice_No", eAlignment = cRight }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // From Qty onward the line columns mirror invoice detail. Rate is
                        // explicitly unsummed, discount percentage sets no summary, and the
                        // remaining amounts carry eSummary = cYes.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Qty, ColumnTitle = "Qty", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Rate, ColumnTitle = "Rate", eAlignment = cCenter, eSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemTotal, ColumnTitle = "ItemTotal", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.DiscountPerc, ColumnTitle = "DiscPerc", eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.DiscountAmount, ColumnTitle = "DiscAmt", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemTotal, ColumnTitle = "ItemTotal", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemTax, ColumnTitle = "TaxAmount", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemAmount, ColumnTitle = "ItemAmount", eAlignment = cCenter, eSummary = cYes }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // SubTotal, TaxTotal and Total use their CS constants as titles and are
                        // centred, but carry no eSummary flag. They are followed by the same
                        // hidden SalesPerson, tax percentage and tax name descriptors as invoice
                        // detail.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SubTotal, ColumnTitle = CS.SubTotal, eAlignment = cCenter}, Report, ref dtGridHelper, IsLoadDefaultReport);

                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TaxTotal, ColumnTitle = CS.TaxTotal, eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Total, ColumnTitle = CS.Total, eAlignment = cCenter}, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SalesPerson, ColumnTitle = CS.SalesPerson, eGroup = cNo, eShowColumn = cNo, eGroupSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.tax_percentage, ColumnTitle = "Tax", eGroup = cNo, eShowColumn = cNo, eGroupSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.tax_name, ColumnTitle = "GST", eGroup = cNo, eShowColumn = cNo, eGroupSummary = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
                // Bundle cost detail places six descriptors into groups, with GroupSrNo 1 to 6.
                // CItem, BundleNo and BundleQty sit on HeaderRow 1, and TotalCost, Date and CSKU
                // sit on HeaderRow 2. All six are flagged hidden as columns.
                case ePage.BundleCostDetail:
                    {
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.CItem, SortOrder = 1, ColumnTitle = "CItem", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 1, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.BundleNo, SortOrder = 2, ColumnTitle = "BundleNo", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 2, HeaderRow = 1 }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.BundleQty, SortOrder = 2, ColumnTitle = "BundleQty", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 3, HeaderRow = 1}, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.TotalCost, SortOrder = 3, ColumnTitle = "TotalCost", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 4, HeaderRow = 2 }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Date, SortOrder = 3, ColumnTitle = "Date", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 5, HeaderRow = 2 }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.CSKU, SortOrder = 3, ColumnTitle = "CSKU", eGroup = cYes, eShowColumn = cNo, GroupSrNo = 6, HeaderRow = 2 }, Report, ref dtGridHelper, IsLoadDefaultReport);


                        // The component line descriptors that follow set no eSummary. Qty, Cost
                        // and ItemCost are centred, while Item, Unit and SKU set nothing beyond a
                        // title.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Item, ColumnTitle = "Item"}, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Qty, ColumnTitle = "Qty", eAlignment = cCenter}, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Unit, ColumnTitle = "Unit" }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.Cost, ColumnTitle = "Cost",eAlignment=cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.ItemCost, ColumnTitle = "ItemCost", eAlignment = cCenter }, Report, ref dtGridHelper, IsLoadDefaultReport);
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.SKU, ColumnTitle = "SKU"}, Report, ref dtGridHelper, IsLoadDefaultReport);
                        // CUnit is flagged hidden and, unlike the other line descriptors in this
                        // block, carries a SortOrder, 2.
                        CustomReport.AddColumnToGridHelper(new GridHelper { ColumnName = CS.CUnit, SortOrder=2, ColumnTitle = "CUnit", eShowColumn = cNo }, Report, ref dtGridHelper, IsLoadDefaultReport);
                    }
                    break;
            }
        }
    }
}
