/*
 * Shared helpers for a web app that works with Zoho records. They build placeholder column tables
 * from the public properties of Zoho model types plus an organization's active custom fields. They
 * format, summarize, export and bulk-update WhatsApp message logs, and fill "##Column##" template
 * tags from a data row. They also spell amounts in words using Indian grouping, format durations,
 * normalize mobile numbers, and handle page scripts, CSS classes, redirects and a temp folder that
 * is pruned on each write.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

using System.Web;
using System.Web.UI;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Utility;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using System.Net;
using ZALDENO.ZOHO;
using Newtonsoft.Json.Serialization;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

namespace ZALDENO
{
    public partial class BU
    {
        /// <summary>
        /// Fills dtColumns with one string column per placeholder for a module. Property columns
        /// come first, from a blank object of the matching model type. Then, when an organization
        /// is given, each active custom field becomes a Prefix_CF_ column. A module without a case
        /// in the switch gets no property columns, only custom field columns.
        /// </summary>
        public static void GetModulePlaceholder(eModule Module, string OrganizationId, ref DataTable dtColumns)
        {
            // entity is the custom field entity passed to ZU.GetList below, and Prefix begins
            // every column name this method adds.
            string entity = GetEnumDescriptionValue(Module, 1);
            string Prefix = GetEnumDescriptionValue(Module, 2);
            switch (Module)
            {
                case eModule.invoices:
                    ObjToDataTableForPlaceholder(new ZOHO.Invoice(), Prefix, ref dtColumns);
                    break;
                case eModule.salesorders:
                    ObjToDataTableForPlaceholder(new ZOHO.Salesorder(), Prefix, ref dtColumns);
                    break;
                // Customers and vendors both switch to the contacts entity and prefix, so they
                // produce the same column names from Contact and from contact custom fields.
                case eModule.customer:
                case eModule.vendors:
                    entity = GetEnumDescriptionValue(eModule.contacts, 1);
                    Prefix = GetEnumDescriptionValue(eModule.contacts, 2);
                    ObjToDataTableForPlaceholder(new ZOHO.Contact(), Prefix, ref dtColumns);
                    break;
                case eModule.items:
                    ObjToDataTableForPlaceholder(new ZOHO.LineItem(), Prefix, ref dtColumns);
                    break;
                case eModule.creditnotes:
                    ObjToDataTableForPlaceholder(new ZOHO.CreditNote(), Prefix, ref dtColumns);
                    break;
                case eModule.vendorcredits:
                    ObjToDataTableForPlaceholder(new ZOHO.VendorCredit(), Prefix, ref dtColumns);
                    break;
                case eModule.paymentsreceived:
                    ObjToDataTableForPlaceholder(new ZOHO.CustomerPayment(), Prefix, ref dtColumns);
                    break;
                case eModule.purchaseorders:
                    ObjToDataTableForPlaceholder(new ZOHO.Purchaseorder(), Prefix, ref dtColumns);
                    break;
                case eModule.paymentsmade:
                    ObjToDataTableForPlaceholder(new ZOHO.VendorPayment(), Prefix, ref dtColumns);
                    break;
                case eModule.bills:
                    ObjToDataTableForPlaceholder(new ZOHO.Bill(), Prefix, ref dtColumns);
                    break;
                case eModule.packages:
                    ObjToDataTableForPlaceholder(new ZOHO.Package(), Prefix, ref dtColumns);
                    break;
                case eModule.transferorders:
                    ObjToDataTableForPlaceholder(new ZOHO.TransferOrder(), Prefix, ref dtColumns);
                    break;
                case eModule.quotes:
                    ObjToDataTableForPlaceholder(new ZOHO.Estimate(), Prefix, ref dtColumns);
                    break;
                case eModule.expenses:
                    ObjToDataTableForPlaceholder(new ZOHO.Expense(), Prefix, ref dtColumns);
                    break;
                case eModule.batches:
                    ObjToDataTableForPlaceholder(new ZOHO.rptBatch(), Prefix, ref dtColumns);
                    break;
                case eModule.picklists:
                    ObjToDataTableForPlaceholder(new ZOHO.Picklist(), Prefix, ref dtColumns);
                    break;
            }

            // An empty OrganizationId skips the custom field lookup, as do batches and picklists,
            // so those tables hold only property columns.
            if (!Validation.zIsNullOrEmpty(OrganizationId)
                && Module != eModule.batches && Module != eModule.picklists
                )
            {
                List<CustomField> lstCF = ZU.GetList<ZOHO.CustomFieldList>(new ZPara { entity = entity }, OrganizationId, false, "", "", 1, 5000, eZohoApp.ZohoBooks, true).fields;
                foreach (CustomField CF in lstCF)
                {
                    // A field needs to be active and have a nonzero index to become a column.
                    if (CF.is_active && CF.index != 0)
                    {
                        string newCol = Prefix + "_CF_" + ZU.ReplaceSpecialCharacterForCFLable(CF.field_name_formatted);
                        // The Contains check lets the method run again on the same table, or meet
                        // two fields that format to the same label, without DataTable throwing
                        // DuplicateNameException.
                        if (!dtColumns.Columns.Contains(newCol))
                            dtColumns.Columns.Add(newCol, typeof(string));
                    }
                }
            }
        }
        /// <summary>
        /// Adds a string column named Prefix_PropertyName for each public property of objInput's
        /// runtime type, after filtering out some names. Address properties expand into one column
        /// per ZOHO.Address property. Any exception is swallowed, so the table keeps whatever
        /// columns were added before the failure.
        /// </summary>
        public static void ObjToDataTableForPlaceholder(object objInput, string Prefix, ref DataTable dtInput)
        {
            try
            {
                // A blank row is added only to an empty table, so a fresh placeholder table holds
                // exactly one row. Rows already present get DBNull in the new columns.
                if (dtInput.Rows.Count == 0)
                    dtInput.Rows.Add();
                foreach (PropertyInfo prop in objInput.GetType().GetProperties())
                {
                    string column_name = Prefix + "_";

                    // Matching is case-insensitive. Exact names errormessage, organizationid and
                    // organizationname are skipped, as is any name containing _id, _formatted,
                    // custom_fields or line_items. For example, customer_id and total_formatted
                    // never become columns.
                    if (prop.Name.ToLower() == "errormessage"
                        || prop.Name.ToLower() == "organizationid"
                        || prop.Name.ToLower() == "organizationname"
                        || prop.Name.ToLower().Contains("_id")
                        || prop.Name.ToLower().Contains("_formatted")
                        || prop.Name.ToLower().Contains("custom_fields")
                        || prop.Name.ToLower().Contains("line_items")
                        )
                    {
                        continue;
                    }
                    // The plain "address" property expands only when Prefix is "Org". With another
                    // prefix it falls through to the else branch and becomes a single
                    // Prefix_address column.
                    if ((prop.Name.ToLower() == "billing_address"
                        || prop.Name.ToLower() == "shipping_address")
                        || (prop.Name.ToLower() == "address" && Prefix == "Org")
                        )
                    {
                        if (prop.Name.ToLower() == "billing_address")
                            column_name += "Bill";
                        else if (prop.Name.ToLower() == "shipping_address")
                            column_name += "Ship";
                        else if (prop.Name.ToLower() == "address")
                            column_name += "Add";

                        // For example, with Prefix "Inv", billing_address and an Address property
                        // P give the column "Inv_Bill_P".
                        foreach (PropertyInfo propAddress in new ZOHO.Address().GetType().GetProperties())
                        {
                            string newCol = column_name + "_" + propAddress.Name;
                            if (!dtInput.Columns.Contains(newCol))
                                dtInput.Columns.Add(newCol, typeof(string));
                        }
                        // The address property itself gets no column, only its expanded parts.
                        continue;
                    }
                    else
                    {
                        // The property name keeps its original case in the column name, even
                        // though the checks above compare lowercase.
                        column_name += prop.Name;
                        if (!dtInput.Columns.Contains(column_name))
                            dtInput.Columns.Add(column_name, typeof(string));
                    }

                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Leaves the detail object in session under a fixed key. Then it registers a startup
        /// script on the current page that calls OpenNewWindow with the QC print page once the
        /// response loads. The session value is set before the script is registered, so it is in
        /// place before the browser can request that page.
        /// </summary>
        public static void PrintQCReportDetail(QCReportPrintDetail objQCDetail)
        {
            HttpContext.Current.Session["QCReportPrintDetail"] = objQCDetail;

            Page p = HttpContext.Current.Handler as Page;
            ScriptManager.RegisterStartupScript(p, typeof(Page), "OpenWindow", "OpenNewWindow('ZBPrintQCReport_New.aspx');", true);
        }

        /// <summary>
        /// Reads log rows through the log stored procedure for the given query and returns them
        /// with the readable columns that FormatWALog adds.
        /// </summary>
        public static DataTable GetWALog(Query objQuery)
        {

            DataTable dt = DX.Select(objQuery, eSP.qry_Get_ZohoWhatsAppMsg_for_Log);
            return FormatWALog(dt);
        }
        /// <summary>The readable columns of GetWALog, added to log rows read by qry_Get_ZohoWhatsAppMsg_for_Log.</summary>
        public static DataTable FormatWALog(DataTable dt)
        {
            // These columns are added without a Contains check, so formatting the same table twice
            // throws DuplicateNameException. The eModule, eWhatsAppStatus and ZPara columns must
            // exist, because the row indexers below sit outside any try.
            dt.Columns.Add(CS.ModuleFormatted, typeof(string));
            dt.Columns.Add(CS.StatusFormatted, typeof(string));
            dt.Columns.Add(CS.TotalFiles, typeof(int));
            dt.Columns.Add(CS.WAFiles, typeof(string));

            foreach (DataRow dr in dt.Rows)
            {
                if (!Validation.zIsNullOrEmpty(dr[CS.eModule]))
                {
                    // The stored code is cast to the enum. A value Convert cannot read as an int
                    // leaves the cell DBNull rather than failing the row.
                    try { dr[CS.ModuleFormatted] = GetDescription((eModule)Convert.ToInt32(dr[CS.eModule])); } catch { }
                }
                if (!Validation.zIsNullOrEmpty(dr[CS.eWhatsAppStatus]))
                {
                    try { dr[CS.StatusFormatted] = GetDescription((eWhatsAppStatus)Convert.ToInt32(dr[CS.eWhatsAppStatus])); } catch { }
                }
                // ZPara holds JSON. If it fails to parse, ZP stays the blank object created just
                // above, and the file columns are set only if that object already has paths.
                if (!Validation.zIsNullOrEmpty(dr[CS.ZPara]))
                {
                    ZPara ZP = new ZPara();
                    try
                    {
                        ZP = JsonConvert.DeserializeObject<ZPara>(dr[CS.ZPara].ToString(), new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }
                    catch { }
                    // TotalFiles and WAFiles stay DBNull when there are no paths. For example, the
                    // paths "a.pdf" and "b.pdf" give TotalFiles 2 and WAFiles "a.pdf&#010;b.pdf".
                    if (ZP.lstWAFilePath != null && ZP.lstWAFilePath.Count > 0)
                    {
                        dr[CS.TotalFiles] = ZP.lstWAFilePath.Count;
                        string Str = "";
                        foreach (string str in ZP.lstWAFilePath)
                        {
                            // File paths are joined with "&#010;", the HTML line-feed entity, so
                            // each path shows on its own line in markup.
                            Str += (Validation.zIsNullOrEmpty(Str) ? "" : "&#010;") + str;
                        }
                        try { dr[CS.WAFiles] = Str; } catch { }
                    }
                }
            }
            return dt;
        }
        /// <summary>
        /// Changes the caller's table in place and writes it tab-separated through ExportToExcel.
        /// It drops internal id, code, raw JSON and raw time columns, then renames the formatted
        /// columns to the plain names just freed. The removals must run first, or renaming
        /// InsertTimeFormatted to InsertTime would hit a duplicate name and be silently skipped.
        /// Each step has its own try, so a missing column skips only that step.
        /// </summary>
        public static bool ExportWALog(DataTable dtLog, String FilePath, ref string ErrorMsg)
        {
            try { dtLog.Columns.Remove(CS.RowIndex); } catch { }
            try { dtLog.Columns.Remove(CS.TotalRecord); } catch { }
            try { dtLog.Columns.Remove(CS.ZohoWhatsAppMsgId); } catch { }
            try { dtLog.Columns.Remove(CS.eModule); } catch { }
            try { dtLog.Columns.Remove(CS.eWhatsAppStatus); } catch { }
            try { dtLog.Columns.Remove(CS.eDownloadPDF); } catch { }
            try { dtLog.Columns.Remove(CS.ZPara); } catch { }
            try { dtLog.Columns.Remove(CS.ScheduleTime); } catch { }
            try { dtLog.Columns.Remove(CS.SentTime); } catch { }
            try { dtLog.Columns.Remove(CS.InsertTime); } catch { }
            try { dtLog.Columns.Remove(CS.LastUpdateTime); } catch { }

            try { dtLog.Columns[CS.InsertTimeFormatted].ColumnName = CS.InsertTime; } catch { }
            try { dtLog.Columns[CS.LastUpdateTimeFormatted].ColumnName = CS.LastUpdateTime; } catch { }
            try { dtLog.Columns[CS.SentTimeFormatted].ColumnName = CS.SentTime; } catch { }
            try { dtLog.Columns[CS.ScheduleTimeFormatted].ColumnName = CS.ScheduleTime; } catch { }

            try { dtLog.Columns[CS.ModuleFormatted].ColumnName = CS.Module; } catch { }
            try { dtLog.Columns[CS.StatusFormatted].ColumnName = CS.Status; } catch { }

            return ExportToExcel(FilePath, dtLog, eSaperator.Tab);
        }
        /// <summary>
        /// Sets each listed message's status to Pending, which resends it, or to Skip, writing
        /// through DX.Update in batches. It returns false with a message for an empty list or any
        /// other status, and true otherwise.
        /// </summary>
        public static bool IsWAResendSkip(List<int> lstWAId, int? NewStatus, ref string Msg)
        {
            if (lstWAId.Count == 0)
            {
                // Pending reads as "Resend" in the text; every other value, null included, reads
                // as "Skip".
                Msg = "There is No Message(s) to " + (NewStatus == (int)eWhatsAppStatus.Pending ? "Resend" : "Skip") + ".";
                return false;
            }
            else if ((NewStatus == null || (NewStatus != (int)eWhatsAppStatus.Pending && NewStatus != (int)eWhatsAppStatus.Skip)))
            {
                Msg = "Please Provide Valid Status.";
                return false;
            }
            else
            {
                List<ZALDENO.ZohoWhatsAppMsg> lst = new List<ZohoWhatsAppMsg>();
                for (int i = 0; i < lstWAId.Count; i++)
                {
                    // Ids failing zIsNumber are left out of the update. The count in the success
                    // message still includes them, because it uses lstWAId.Count.
                    if (!Validation.zIsNumber(lstWAId[i]))
                        continue;
                    lst.Add(new ZohoWhatsAppMsg
                    {
                        ZohoWhatsAppMsgId = lstWAId[i],
                        LastUpdateTime = IndianDateTime.Now,
                        eWhatsAppStatus = NewStatus
                    });
                    // A batch is written once it passes 100 items, so full batches hold 101. For
                    // example, 250 ids are written as 101, 101 and then 48 by the final call
                    // below.
                    if (lst.Count > 100)
                    {
                        DX.Update(lst);
                        lst = new List<ZohoWhatsAppMsg>();
                    }
                }
                if (lst.Count > 0)
                    DX.Update(lst);
                Msg = lstWAId.Count + " Message(s) " + (NewStatus == (int)eWhatsAppStatus.Pending ? "will be Resent" : "are Skipped") + ".";
                return true;
            }


        }
        /// <summary>
        /// Builds one summary row per distinct organization id and name pair. Each row holds the
        /// row count, the summed TryCount, and the Pending, Sent, Failed, Skipped and Inactive
        /// counts with their share of the row count. The ref strings receive the same figures
        /// totalled across all organizations. Rows with any other status count toward Total but
        /// toward none of the status columns.
        /// </summary>
        public static DataTable GetWALogSummaryDt(ref string StrTryCount, ref string StrTotal,
            ref string StrTotalPending, ref string StrTotalSent, ref string StrTotalFail, ref string StrTotalSkip, ref string StrTotalInactive,
            Query objQuery)
        {

            float TryCount = 0, fTotal = 0, fTotalPending = 0, fTotalSent = 0, fTotalFail = 0, fTotalSkip = 0, fTotalInactive = 0;
            DataTable dt = DX.Select(objQuery, eSP.qry_Get_ZohoWhatsAppMsg_for_LogSummary);
            DataTable dtFinal = new DataTable();
            dtFinal.Columns.Add(CS.OrganizationId);
            dtFinal.Columns.Add(CS.OrganizationName);
            dtFinal.Columns.Add(CS.TryCount, typeof(int));
            dtFinal.Columns.Add(CS.Total, typeof(int));
            dtFinal.Columns.Add(CS.TotalPending);
            dtFinal.Columns.Add(CS.TotalSent);
            dtFinal.Columns.Add(CS.TotalFail);
            dtFinal.Columns.Add(CS.TotalSkip);
            dtFinal.Columns.Add(CS.TotalInactive);
            // The distinct pairs fix the order and number of summary rows.
            DataTable dtOrder = new DataView(dt).ToTable(true, CS.OrganizationId, CS.OrganizationName);
            for (int i = 0; i < dtOrder.Rows.Count; i++)
            {
                float fTryCount = 0, tot = 0, tpen = 0, tsen = 0, tfail = 0, tskip = 0, tinac = 0;
                string OrgId = dtOrder.Rows[i][CS.OrganizationId].ToString();
                DataRow drFinal = dtFinal.NewRow();
                drFinal[CS.OrganizationId] = OrgId;
                drFinal[CS.OrganizationName] = dtOrder.Rows[i][CS.OrganizationName];
                // The id is quoted inside a DataTable filter expression, so the match is done as a
                // string.
                DataRow[] drOrgRow = dt.Select(CS.OrganizationId + " = '" + OrgId + "'");
                if (drOrgRow.Length > 0)
                {
                    DataTable dtOrgWise = drOrgRow.CopyToDataTable();
                    tot = drOrgRow.Length;
                    // If the sum is DBNull, for example when every TryCount is null, ToString
                    // gives "" and Parse throws, leaving fTryCount at 0.
                    try { fTryCount = float.Parse(dtOrgWise.Compute("SUM(TryCount)", "").ToString()); } catch { }
                    tpen = dtOrgWise.Select(CS.eWhatsAppStatus + " = " + (int)eWhatsAppStatus.Pending).Length;
                    tsen = dtOrgWise.Select(CS.eWhatsAppStatus + " = " + (int)eWhatsAppStatus.SentSuccess).Length;
                    tfail = dtOrgWise.Select(CS.eWhatsAppStatus + " = " + (int)eWhatsAppStatus.SentFail).Length;
                    tskip = dtOrgWise.Select(CS.eWhatsAppStatus + " = " + (int)eWhatsAppStatus.Skip).Length;
                    tinac = dtOrgWise.Select(CS.eWhatsAppStatus + " = " + (int)eWhatsAppStatus.UnActive).Length;

                    TryCount += fTryCount;
                    fTotal += tot;
                    fTotalPending += tpen;
                    fTotalSent += tsen;
                    fTotalFail += tfail;
                    fTotalSkip += tskip;
                    fTotalInactive += tinac;
                }

                drFinal[CS.TryCount] = fTryCount;
                drFinal[CS.Total] = tot;
                // The percentages are float math with format "00.0". For example, 3 pending of 8
                // gives "3 (37.5%)", 5 of 200 gives "5 (02.5%)", and 8 of 8 gives "8 (100.0%)". An
                // organization with no rows shows a bare "0".
                drFinal[CS.TotalPending] = tot > 0 ? tpen + " (" + (tpen * 100 / tot).ToString("00.0") + "%)" : "0";
                drFinal[CS.TotalSent] = tot > 0 ? tsen + " (" + (tsen * 100 / tot).ToString("00.0") + "%)" : "0";
                drFinal[CS.TotalFail] = tot > 0 ? tfail + " (" + (tfail * 100 / tot).ToString("00.0") + "%)" : "0";
                drFinal[CS.TotalSkip] = tot > 0 ? tskip + " (" + (tskip * 100 / tot).ToString("00.0") + "%)" : "0";
                drFinal[CS.TotalInactive] = tot > 0 ? tinac + " (" + (tinac * 100 / tot).ToString("00.0") + "%)" : "0";
                dtFinal.Rows.Add(drFinal);
                // Accepting after each add leaves every summary row in the Unchanged state.
                dtFinal.AcceptChanges();
            }
            StrTotal = fTotal.ToString();
            StrTryCount = TryCount.ToString();
            // With no rows at all, the totals read "0 (00.0%)", unlike the per-row "0" above.
            if (fTotal > 0)
            {
                StrTotalPending = fTotalPending + " (" + (fTotalPending * 100 / fTotal).ToString("00.0") + "%)";
                StrTotalSent = fTotalSent + " (" + (fTotalSent * 100 / fTotal).ToString("00.0") + "%)";
                StrTotalFail = fTotalFail + " (" + (fTotalFail * 100 / fTotal).ToString("00.0") + "%)";
                StrTotalSkip = fTotalSkip + " (" + (fTotalSkip * 100 / fTotal).ToString("00.0") + "%)";
                StrTotalInactive = fTotalInactive + " (" + (fTotalInactive * 100 / fTotal).ToString("00.0") + "%)";
            }
            else
            {
                StrTotalPending = fTotalPending + " (00.0%)";
                StrTotalSent = fTotalSent + " (00.0%)";
                StrTotalFail = fTotalFail + " (00.0%)";
                StrTotalSkip = fTotalSkip + " (00.0%)";
                StrTotalInactive = fTotalInactive + " (00.0%)";
            }
            return dtFinal;
        }

        /// <summary>
        /// Adds a string column only if it is missing, with "-" as its default, so rows added later
        /// without a value show "-".
        /// </summary>
        public static void AddColumn(ref DataTable dtInput, string ColumnName)
        {
            if (!dtInput.Columns.Contains(ColumnName))
            {
                DataColumn col = new DataColumn();
                col.ColumnName = ColumnName;
                col.DefaultValue = "-";
                col.DataType = typeof(string);
                dtInput.Columns.Add(col);
            }
        }
        /// <summary>
        /// Unlike the overload above, this one has no existence check, so a repeated name throws
        /// DuplicateNameException.
        /// </summary>
        public static void AddColumn(ref DataTable dtInput, string ColumnName, Type DataType)
        {
            DataColumn col = new DataColumn();
            col.ColumnName = ColumnName;
            col.DataType = DataType;
            dtInput.Columns.Add(col);
        }



        /// <summary>
        /// Returns the tax on Amount at a percent rate, with no rounding: 1000 at 18 gives 180.
        /// </summary>
        public static decimal CountTax(decimal Amount, decimal TaxRate)
        {
            return Amount * TaxRate / 100;
        }

        /// <summary>
        /// Returns the text between each pair of "##" markers, in order. For example, "Dear
        /// ##Name##, due ##Amt##" gives ["Name", "Amt"]. An empty pair "####" adds nothing. An
        /// unpaired trailing "##" makes Substring(0, -1) throw, which is caught, so the tags found
        /// before it are still returned.
        /// </summary>
        public static List<string> GetTag(string PageHeader)
        {
            List<string> Result = new List<string>();
            try
            {
                while (PageHeader.Contains("##"))
                {
                    PageHeader = PageHeader.Substring(PageHeader.IndexOf("##") + 2);
                    string field_title = PageHeader.Substring(0, PageHeader.IndexOf("##"));
                    if (field_title.Length > 0)
                        Result.Add(field_title);
                    // Skipping past the closing marker means the next pass starts searching after
                    // it. Text between a closing marker and the next opener is never read as a
                    // tag.
                    PageHeader = PageHeader.Substring(PageHeader.IndexOf("##") + 2);
                }
            }
            catch { }
            return Result;
        }

        /// <summary>
        /// Deletes every "##Tag##" that GetTag finds and leaves the rest of the text as is.
        /// </summary>
        public static string RemoveHasTag(string Text)
        {
            if (Text.Contains("##"))
            {
                List<string> lstColumn = GetTag(Text);
                foreach (string Column in lstColumn)
                    Text = Text.Replace("##" + Column + "##", string.Empty);
            }
            return Text;
        }
        /// <summary>
        /// Replaces each "##Column##" with that column's value from dr. A tag whose column is
        /// missing from the row is replaced with an empty string.
        /// </summary>
        public static string ReplaceHasTag(DataRow dr, string Text)
        {
            if (Text.Contains("##"))
            {
                List<string> lstColumn = GetTag(Text);
                foreach (string Column in lstColumn)
                {
                    try
                    {
                        string value = dr[Column].ToString();
                        // A value containing a dot is shown with two decimals, so "12.5" becomes
                        // "12.50". A dotted value that is not a number, such as "a.b", stays as it
                        // is. Parsing follows the current culture.
                        try { value = value.Contains(".") ? Convert.ToDecimal(value).ToString("0.00") : value; } catch { }
                        Text = Text.Replace("##" + Column + "##", value);
                    }
                    catch { Text = Text.Replace("##" + Column + "##", string.Empty); }
                }
            }
            // Every "00:00:00" is removed from the whole result, including literal template text,
            // which strips midnight time parts from date values.
            return Text.Replace("00:00:00", "");
        }

        /// <summary>
        /// Redirects a Books client to the contact page and any other client to the SMS compose
        /// page. It reads the first row of the client query, so an empty result throws
        /// IndexOutOfRangeException before any redirect.
        /// </summary>
        public static void SetRedirection()
        {
            DataRow urClient = DX.Select(new Client { ClientId = GetClientId() }, new Client { IsBooksClient = false }).Rows[0];
            if (Convert.ToBoolean(urClient[CS.IsBooksClient]))
                HttpContext.Current.Response.Redirect("ZBContact.aspx");
            else
                HttpContext.Current.Response.Redirect("SMSCompose.aspx");
        }

        /// <summary>
        /// Returns the response body as text, or "0" on any exception. Because GetResponse throws
        /// WebException for error HTTP statuses, those also return "0". The timeout is 600000 ms,
        /// which is ten minutes.
        /// </summary>
        public static string APICall(string url, string Method = "GET")
        {
            bool error = true;
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = Method;
            request.Proxy = null;
            request.Timeout = 600000;
            try
            {
                // SecurityProtocol is a process-wide setting, so this line changes the TLS
                // versions for every later ServicePointManager connection in the app domain.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    error = false;
                    var sr = new StreamReader(response.GetResponseStream());
                    String txt = sr.ReadToEnd();
                    sr.Close();
                    return txt;
                }
            }
            catch (Exception EX)
            {

                return "0";
            }
        }
        /// <summary>
        /// Converts seconds to a TimeSpan and defers to the TimeSpan overload.
        /// </summary>
        public static string GetTimeDuration(double TotalSecond, bool IsFull)
        {
            return GetTimeDuration(TimeSpan.FromSeconds(TotalSecond), IsFull);
        }
        /// <summary>
        /// The sign is removed before building the TimeSpan and put back as a prefix. For example,
        /// -3725 seconds gives "-01:02:05".
        /// </summary>
        public static string GetTimeOnlyDuration(double TotalSecond, bool IsAddCaption)
        {
            double TotalSecondPositive = TotalSecond;
            if (TotalSecond < 0)
                TotalSecondPositive = TotalSecond * -1;
            return (TotalSecond < 0 ? "-" : "") + GetTimeOnlyDuration(TimeSpan.FromSeconds(TotalSecondPositive), IsAddCaption);
        }
        public static string GetTimeOnlyDuration(TimeSpan T, bool IsAddCaption)
        {
            // Days are folded into hours, so 90000 seconds gives "25:00:00", or "25h:00m:00s" with
            // captions.
            string Str = ((T.Days * 24) + T.Hours).ToString("00") + (IsAddCaption ? "h" : "");
            Str += ":" + T.Minutes.ToString("00") + (IsAddCaption ? "m" : "");
            Str += ":" + T.Seconds.ToString("00") + (IsAddCaption ? "s" : "");
            return Str;
        }
        /// <summary>
        /// Joins nonzero units with colons, as "1D:2h:3m:4s". In full mode seconds are always
        /// shown, even when zero. Otherwise minutes and seconds appear only while fewer than two
        /// units have been written. For example, 1 day 2 h 3 m 4 s gives "1D:2h", 1 day 0 h 0 m 9 s
        /// gives "1D:9s", and a zero span gives "0s".
        /// </summary>
        public static string GetTimeDuration(TimeSpan T, bool IsFull)
        {
            int count = 0;
            string Str = "";
            if (T.Days > 0)
            {
                Str += T.Days + "D";
                count++;
            }
            if (T.Hours > 0)
            {
                Str += ":" + T.Hours + "h";
                count++;
            }
            if (T.Minutes > 0 && (IsFull || (!IsFull && count < 2)))
            {
                Str += ":" + T.Minutes + "m";
                count++;
            }
            if (IsFull || (!IsFull && count < 2))
            {
                Str += ":" + T.Seconds + "s";
                count++;
            }
            // Without days, the first unit was written with a leading colon, which is removed
            // here: ":5m:7s" becomes "5m:7s".
            if (Str.IndexOf(":") == 0)
                Str = Str.Substring(1, Str.Length - 1);
            return Str;
        }
        /// <summary>
        /// Rewrites the whole class attribute with ClassName appended. The presence check is a
        /// case-insensitive substring test, so "btn" counts as present when "btn-primary" is there,
        /// and nothing is added.
        /// </summary>
        public static void addClass(System.Web.UI.HtmlControls.HtmlControl Control, string ClassName)
        {
            string OldClassVal = GetCustomAttributeValue(Control, "class");
            if (!OldClassVal.ToLower().Contains(ClassName.ToLower()))
                Control.Attributes.Add("class", OldClassVal + " " + ClassName);
        }
        /// <summary>
        /// Replace ignores case, as the repeat check does, so a class that differs only in case is
        /// removed too.
        /// </summary>
        public static void removeClass(System.Web.UI.HtmlControls.HtmlControl Control, string ClassName)
        {
            Control.Attributes.Add("class", Regex.Replace(GetCustomAttributeValue(Control, "class"), Regex.Escape(ClassName), string.Empty, RegexOptions.IgnoreCase));
            // Replace already removes every match in one pass. The recursion catches matches
            // formed by that removal: removing "ab" from "aabb" leaves "ab", and a second pass
            // leaves "".
            if (GetCustomAttributeValue(Control, "class").ToLower().Contains(ClassName.ToLower()))
                removeClass(Control, ClassName);
        }
        /// <summary>
        /// Returns "" for a null control or for a missing or empty attribute, so callers can call
        /// ToLower and Contains without null checks.
        /// </summary>
        public static string GetCustomAttributeValue(System.Web.UI.HtmlControls.HtmlControl Control, string AttributeName)
        {
            if (Control == null)
                return "";
            string UVal = Control.Attributes[AttributeName];
            if (Validation.zIsNullOrEmpty(UVal))
                UVal = string.Empty;
            return UVal;
        }
        /// <summary>
        /// The icon class is placed next to the Font Awesome "fa" class on an empty i element,
        /// centred by "text-center".
        /// </summary>
        public static string GetFaIconHTML(string AppStatusIcon)
        {
            return "<i class='text-center fa " + AppStatusIcon + "'> </i>";
        }

        /// <summary>
        /// Registers a call of the named function with no arguments. The type and key are fixed, so
        /// only the first registration in a request takes effect with ScriptManager.
        /// </summary>
        public static void CallJavascriptFunction(string FunctionNameOnly)
        {
            Page p = HttpContext.Current.Handler as Page;
            ScriptManager.RegisterStartupScript(p, typeof(Page), "FunctionCall", FunctionNameOnly + "();", true);
        }
        public static string ConvertToWords(string numb, bool IsBCY = true)
        {
            string val = "";
            string mainPart = numb;
            string PaisaNo = "";
            string andText = "";
            string decimals = "";
            string additionalText = "Only";
            try
            {
                // A one-digit fraction is scaled to two places, so "10.5" and "10.50" both read
                // as 50 Paisa. A value with no dot, or with a leading dot (i ==
                // 0), is treated as having no fraction.
                int i = numb.IndexOf(".");
                if (i > 0)
                {
                    mainPart = numb.Substring(0, i);
                    PaisaNo = numb.Substring(i + 1);
                    if (PaisaNo.Length == 1)
                        PaisaNo += "0";
                    // A zero fraction such as ".00" leaves out both the "And" and the paisa words.
                    if (Convert.ToInt32(PaisaNo) > 0)
                    {
                        andText = "And";
                        additionalText = (IsBCY ? "Paisa " : "Cents ") + additionalText;
                        decimals = ConvertNumbertoWords(PaisaNo.zToIntVal());
                    }
                }
                // For example, "1250.5" gives "One Thousand Two Hundred And Fifty Rupees And Fifty
                // Paisa Only". Without a fraction the empty parts leave three spaces before
                // "Only", since this overload does not collapse spaces. A fraction of three or
                // more digits is read as written, so ".005" gives Five. Any exception returns "".
                val = ConvertNumbertoWords(mainPart.zToIntVal()).Trim() + (IsBCY ? " Rupees " : " Dollars ") + andText + " " + decimals + " " + additionalText;
            }
            catch { }
            return val;
        }
        /// <summary>
        /// Same as the overload above, but the main and sub unit words come from the currency's
        /// description entries 1 and 2. Base-currency calls always use INR. Any other call uses the
        /// code given, falling back to INR when it maps to eCurrency.None.
        /// </summary>
        public static string ConvertToWords(string numb, string CurrencyCode, bool IsBCY = true)
        {
            eCurrency currency = eCurrency.INR;
            if (!IsBCY)
            {
                currency = GetEnumFromName<eCurrency>(CurrencyCode);
                if (currency == eCurrency.None)
                    currency = eCurrency.INR;
            }
            string Caption = GetEnumDescriptionValue(currency, 1);
            string SubCaption = GetEnumDescriptionValue(currency, 2);

            string val = "";
            string mainPart = numb;
            string PaisaNo = "";
            string andText = "";
            string decimals = "";
            string additionalText = "Only";
            try
            {
                int i = numb.IndexOf(".");
                if (i > 0)
                {
                    mainPart = numb.Substring(0, i);
                    PaisaNo = numb.Substring(i + 1);
                    if (PaisaNo.Length == 1)
                        PaisaNo += "0";
                    if (Convert.ToInt32(PaisaNo) > 0)
                    {
                        andText = "And";
                        additionalText = SubCaption + " " + additionalText;
                        decimals = ConvertNumbertoWords(PaisaNo.zToIntVal());
                    }
                }
                val = ConvertNumbertoWords(mainPart.zToIntVal()).Trim() + " " + Caption + " " + andText
                    + " " + decimals + " " + additionalText;
            }
            catch { }

            // This folds the runs of spaces left by an empty "And" or empty decimals.
            return Regex.Replace(val, " {2,}", " ");
        }

        /// <summary>
        /// Spells an int using Indian grouping: crore (10^7), lakh (10^5), thousand and hundred.
        /// Each group's count is spelled recursively, and "And" goes before the last two digits
        /// when anything precedes them. For example, 12345678 gives "One Crore Twenty Three Lakh
        /// Forty Five Thousand Six Hundred And Seventy Eight". A value ending on a group, such as
        /// 1000, keeps a trailing space. Math.Abs throws OverflowException for int.MinValue.
        /// </summary>
        public static string ConvertNumbertoWords(int number)
        {
            if (number == 0) return "Zero";
            if (number < 0) return "minus " + ConvertNumbertoWords(Math.Abs(number));
            string words = "";

            if ((number / 10000000) > 0)
            {
                words += ConvertNumbertoWords(number / 10000000) + " Crore ";
                number %= 10000000;
            }
            if ((number / 100000) > 0)
            {
                words += ConvertNumbertoWords(number / 100000) + " Lakh ";
                number %= 100000;
            }
            if ((number / 1000) > 0)
            {
                words += ConvertNumbertoWords(number / 1000) + " Thousand ";
                number %= 1000;
            }
            if ((number / 100) > 0)
            {
                words += ConvertNumbertoWords(number / 100) + " Hundred ";
                number %= 100;
            }
            if (number > 0)
            {
                if (words != "")
                    words += "And ";

                var unitsMap = new[] { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten"
                    , "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
                var tensMap = new[] { "Zero", "Ten", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };

                if (number < 20)
                    words += unitsMap[number];
                else
                {
                    words += tensMap[number / 10];
                    if ((number % 10) > 0)
                        words += " " + unitsMap[number % 10];
                }
            }
            return words;
        }

        /// <summary>
        /// Reads a tab-separated file from the temp download folder into a table through OpenTSV.
        /// Any error text OpenTSV reports stays local, so the caller gets only the table.
        /// </summary>
        public static System.Data.DataTable GetDataFromLocalFile(string FileName)
        {
            string errMessage = "";
            System.Data.DataTable dt = new System.Data.DataTable();
            OpenTSV(HttpContext.Current.Server.MapPath(GettempDownloadPath()) + "/" + FileName, ref dt, ref errMessage);
            return dt;
        }
        /// <summary>
        /// Prunes the temp download folder before writing dtItem there as a tab-separated file. A
        /// file that cannot be inspected or deleted is noted in errMessage, which is not returned,
        /// and the loop moves on.
        /// </summary>
        public static void SetDataToLocalFile(DataTable dtItem, string FileName)
        {
            string errMessage = "";
            foreach (string filePath in System.IO.Directory.GetFiles(HttpContext.Current.Server.MapPath(GettempDownloadPath()) + "/"))
            {
                errMessage += "\r\nFilePath: " + filePath;
                try
                {
                    FileInfo File = new FileInfo(filePath);
                    DateTime f = File.CreationTime;
                    f = f.Date;
                    // Only the creation date is compared. A file created on day D is deleted once
                    // today is after D plus 10 days, that is, from the eleventh day on.
                    if (f.AddDays(10) < DateTime.Today)
                    {
                        System.IO.File.Delete(filePath);
                    }
                }
                catch (Exception ex)
                {
                    errMessage += "\r\nError: " + ex.Message;
                }
            }
            ExportToExcel(HttpContext.Current.Server.MapPath(GettempDownloadPath()) + "/" + FileName, dtItem, eSaperator.Tab);
        }

        /// <summary>
        /// Returns digits only, with a country code. Leading zeros are trimmed and an empty code
        /// becomes "91". A number with "+" just loses the plus, as if it already carried its code.
        /// For "91", the last ten digits get "91" in front, so "098765 43210" gives "919876543210".
        /// Another code is added unless the digits already start with it. Empty input returns "".
        /// </summary>
        public static string GetMobileNumberWithCode(string Mobile, string CountryCode = "91")
        {
            if (Validation.zIsNullOrEmpty(Mobile))
                return "";
            if (Mobile.StartsWith("0"))
                Mobile = Mobile.TrimStart('0');

            if (Validation.zIsNullOrEmpty(CountryCode))
                CountryCode = "91";

            if (Mobile.Contains("+"))
                Mobile = Mobile.Replace("+", "");
            else
            {
                if (CountryCode == "91")
                {
                    Mobile = GetMobile(Mobile);
                    if (!Validation.zIsNullOrEmpty(Mobile))
                        Mobile = CountryCode + Mobile;
                }
                else
                {
                    Mobile = Mobile.zStringToDigit();
                    if (!Validation.zIsNullOrEmpty(Mobile) && !Mobile.StartsWith(CountryCode))
                        Mobile = CountryCode + Mobile;
                }
            }
            Regex digitsOnly = new Regex("[^0-9]");
            Mobile = digitsOnly.Replace(Mobile, "");
            return Mobile;
        }

        /// <summary>
        /// Keeps only digits, then the last ten of them. A shorter number is returned as is, and
        /// empty input comes back unchanged.
        /// </summary>
        public static string GetMobile(string MobileNo)
        {
            if (Validation.zIsNullOrEmpty(MobileNo))
                return MobileNo;
            Regex digitsOnly = new Regex("[^0-9]");
            MobileNo = digitsOnly.Replace(MobileNo, "");
            MobileNo = MobileNo.Replace(" ", "");
            if (MobileNo.Length >= 10)
                MobileNo = MobileNo.Substring((MobileNo.Length - 10), 10);
            return MobileNo;
        }

        public static List<string> GetlstMobile(string MultipleMobile)
        {
            List<string> lstMobile = new List<string>();
            // Spaces are separators too, so "+91 98765 43210" splits into three pieces that are
            // each checked alone. Duplicates are kept.
            Array arrMobile = MultipleMobile.Split(new string[] { "\n", ",", " ", "|", "/" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string m in arrMobile)
            {
                string oMob = GetMobile(m);
                if (!Validation.zIsNullOrEmpty(oMob) && oMob.zIsMobile())
                {
                    lstMobile.Add(oMob);
                }
            }

            return lstMobile;
        }

        /// <summary>
        /// Replaces the literal's text with a single option tag carrying the value.
        /// </summary>
        public static void SetTextBoxListData(Literal ltr, string value)
        {
            ltr.Text = "<option value='" + value + "'>";
        }

        /// <summary>
        /// Starts ConstantURLCall on a new foreground thread and returns at once, without waiting
        /// for it. The new thread has no HttpContext.Current.
        /// </summary>
        public static void ConstantURLCallThread()
        {
            new System.Threading.Thread(() => ConstantURLCall()).Start();
        }
    }
}
