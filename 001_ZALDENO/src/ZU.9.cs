/*
 * Loads records from the accounting service through the generic Get, GetList and Update helpers,
 * reads their properties by reflection, and turns them into QC report rows, local item-image
 * files, queued WhatsApp messages and custom-field updates. GetQCReportPrintDetails drives the
 * main path: for each selected document it calls GetQCReportItemsDetails, which loads the record
 * through GetZBModuleDetail, reads its number, date and contact name through GetProperty and the
 * label helpers, and fills in missing batches from the record's packages. It then matches batches,
 * items or the record itself against QC report rows from the database. Many steps catch exceptions
 * and return empty strings or lists instead of errors. Several methods read HttpContext.Current,
 * so they need an active web request.
 */
using ZALDENO.ZOHO;
using NReco.PdfGenerator;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Utility;

namespace ZALDENO
{
    public static partial class ZU
    //Zoho Utility methods
    {
        /// <summary>
        /// Null or empty input returns ""; otherwise spaces become underscores and '#' is dropped,
        /// so "Lot # No" becomes "Lot_#_No" and then "Lot__No".
        /// </summary>
        public static string ReplaceSpecialCharacterForCFLable(string CFLabel)
        {
            if (Validation.zIsNullOrEmpty(CFLabel)) return "";
            return CFLabel.Replace(" ", "_").Replace("#", "");
        }
        /// <summary>
        /// Sums quantity over all line items and writes the total into the first row of the table,
        /// under the column Prefix + CS.TotalQuantity. For quantities 2 and 3.5 the cell receives
        /// 5.5. The table needs at least one row. Any exception, such as an empty table or a null
        /// list, is swallowed and leaves the table as it was.
        /// </summary>
        public static void SetTotalQuantity(List<LineItem> line_items, string Prefix, ref DataTable dtModuleDetail, ref string tags)
        {
            try
            {
                double Quantity = line_items.Sum(o => o.quantity);
                // The column is added only when it is absent, so a second call with the same
                // prefix overwrites the value and does not fail on a duplicate column name.
                if (!dtModuleDetail.Columns.Contains(Prefix + CS.TotalQuantity)) dtModuleDetail.Columns.Add(Prefix + CS.TotalQuantity);
                dtModuleDetail.Rows[0][Prefix + CS.TotalQuantity] = Quantity;
            }
            catch
            { }
        }
        /// <summary>
        /// Downloads each document attached to the item into the temp download folder and returns
        /// the local paths that were written. Each file is named after its document id and
        /// file_type. A null or empty documents list returns an empty list. A document whose
        /// download or write fails is skipped, so the result can be shorter than the documents
        /// list.
        /// </summary>
        public static System.Collections.Generic.List<string> GetItemFiles(LineItem objItem, string OrgId, string AuthToken, int? ClientId = null)
        {
            System.Collections.Generic.List<string> lstFiles = new System.Collections.Generic.List<string>();
            if (objItem.documents != null && objItem.documents.Count > 0)
            {
                foreach (Document objDocument in objItem.documents)
                {
                    string FileUrl = BooksWebURL + "DocTemplates_ItemImage_" + objDocument.document_id + ".zbfs?organization_id=" + OrgId;
                    string ZipFile = System.Web.HttpContext.Current.Server.MapPath(BU.GettempDownloadPath() + "/DocTemplates_ItemImage_" + objDocument.document_id + "." + objDocument.file_type);
                    // Token length picks the transport. A token longer than 40 characters goes
                    // through GetFileResponseData. A shorter one is appended to the URL as an
                    // authtoken query parameter and fetched with WebClient.
                    if (AuthToken.Length > 40)
                    {
                        System.Net.Http.HttpResponseMessage response = ZU.GetFileResponseData(FileUrl, AuthToken, ClientId, true);
                        if (response.IsSuccessStatusCode)
                        {
                            var inputData = response.Content.ReadAsByteArrayAsync().Result;
                            try
                            {
                                // An earlier copy is deleted before writing. If the delete
                                // succeeds but the write fails, the existence check below keeps
                                // the path out of the result.
                                if (File.Exists(ZipFile)) File.Delete(ZipFile);
                                File.WriteAllBytes(ZipFile, inputData);
                            }
                            catch
                            { }
                            if (File.Exists(ZipFile)) lstFiles.Add(ZipFile);
                        }
                    }
                    else
                    {
                        FileUrl = FileUrl + "&authtoken=" + AuthToken;
                        try
                        {
                            if (File.Exists(ZipFile)) File.Delete(ZipFile);
                            using (System.Net.WebClient wc = new System.Net.WebClient())
                            {
                                wc.DownloadFile(new System.Uri(FileUrl), ZipFile);
                                wc.Dispose();
                            }
                            // Reached only when DownloadFile did not throw; any exception skips
                            // adding the path.
                            lstFiles.Add(ZipFile);
                        }
                        catch
                        { }
                    }
                }
            }
            return lstFiles;
        }
        /// <summary>
        /// Returns "" without any remote call when either id is empty. Otherwise it loads the
        /// contact and passes it to the contact overload.
        /// </summary>
        public static string GetItemTaxId(string ContactId, string ItemId, string OrgId, int? ClientId)
        {
            if (ContactId.zIsNullOrEmpty() || ItemId.zIsNullOrEmpty()) return "";
            ZOHO.Contact objContact = Get<Contact>(ContactId, OrgId, false, "", "", eZohoApp.ZohoBooks, false, ClientId);
            return ZU.GetItemTaxId(objContact, ItemId, OrgId, ClientId);
        }
        /// <summary>
        /// Returns the tax_id of the first item tax preference whose tax_name exactly equals the
        /// contact's tax_name passed through zStringToLetter, followed by that preference's
        /// tax_percentage as text. The match is tried only for a contact loaded without error, with
        /// category "business_gst" (case-insensitive) and a non-empty tax_name. Any other case, or
        /// no match, returns "".
        /// </summary>
        public static string GetItemTaxId(ZOHO.Contact objContact, string ItemId, string OrgId, int? ClientId)
        {
            if (ItemId.zIsNullOrEmpty()) return "";
            string TaxId = "";
            if (objContact.ErrorMessage.zIsNullOrEmpty() && objContact.contact_category.ToLower() == "business_gst" && !objContact.tax_name.zIsNullOrEmpty())
            {
                ZOHO.LineItem objItem = Get<LineItem>(ItemId, OrgId, false, "", "", eZohoApp.ZohoBooks, false, ClientId);
                if (objItem.ErrorMessage.zIsNullOrEmpty() && objItem.item_tax_preferences != null)
                {
                    string ContactTax = objContact.tax_name.zStringToLetter();
                    foreach (ItemTaxPreference objTax in objItem.item_tax_preferences)
                    {
                        string ItemTax = ContactTax + objTax.tax_percentage;
                        if (objTax.tax_name == ItemTax)
                        {
                            TaxId = objTax.tax_id;
                            // The first matching preference wins; later preferences with the same
                            // name are not checked.
                            break;

                        }
                    }
                }
            }
            return TaxId;
        }
        /// <summary>
        /// Returns a URL for a local copy of the item image, downloading the image only when no
        /// copy is cached. Cached files are found by the "DocTemplates_ItemImage_&lt;id&gt;" prefix
        /// in the temp download folder. A missing file, a failed download or any exception gives
        /// "".
        /// </summary>
        public static string GetItemImageFileURL(string ImageDocumentId, string OrgId, int? ClientId)
        {
            string MapPath = "";
            try
            {
                if (!Validation.zIsNullOrEmpty(ImageDocumentId))
                {
                    string FilePath = System.Web.HttpContext.Current.Server.MapPath(BU.GettempDownloadPath());
                    string FileName = "DocTemplates_ItemImage_" + ImageDocumentId;
                    DirectoryInfo FileListInfo = new DirectoryInfo(FilePath);
                    // Matches any extension and any suffix after the id, so a file saved by an
                    // earlier call under a server-supplied name is reused. When several files
                    // match, the first one returned is used.
                    FileInfo[] FileListInfoList = FileListInfo.GetFiles(FileName + "*.*");
                    if (FileListInfoList.Length > 0)
                    {
                        FilePath = FileListInfoList[0].FullName;
                        FileName = FileListInfoList[0].Name;
                    }
                    else
                    {
                        MapPath = BooksWebURL + "DocTemplates_ItemImage_" + ImageDocumentId + ".zbfs?organization_id=" + OrgId;
                        // Org ids longer than nine characters switch the host from zoho.com to
                        // zoho.in before the request is sent.
                        if (!Validation.zIsNullOrEmpty(OrgId) && OrgId.Length > 9) MapPath = MapPath.Replace("zoho.com", "zoho.in");
                        // Called with an empty token.
                        System.Net.Http.HttpResponseMessage response = ZU.GetFileResponseData(MapPath, "", ClientId, true);
                        if (response.IsSuccessStatusCode)
                        {
                            var inputData = response.Content.ReadAsByteArrayAsync().Result;
                            // The saved name keeps the id prefix, so the GetFiles pattern above
                            // finds it next time. Quotes are stripped from the Content-Disposition
                            // filename, and Path.GetFileName drops any directory part. A response
                            // without that header throws here, and the outer catch returns "".
                            FileName = FileName + "_" + Path.GetFileName(response.Content.Headers.ContentDisposition.FileName.Replace("\"", "")); ;
                            FilePath = FilePath + "/" + FileName;
                            try
                            {
                                if (File.Exists(FilePath)) File.Delete(FilePath);
                                File.WriteAllBytes(FilePath, inputData);
                            }
                            catch
                            { }
                        }
                    }
                    if (File.Exists(FilePath)) return BU.GetFileURI(BU.GettempDownloadPath() + "/" + FileName).Replace("https://localhost", "http://localhost");
                }
            }
            catch (Exception ex)
            {
                string Msg = ex.Message;
            }
            return "";
        }
        /// <summary>
        /// Returns true for every ZohoApp value.
        /// </summary>
        public static bool IsZohoRefreshToken(int ZohoApp)
        {
            return true;
        }
        /// <summary>
        /// Records that an estimate was viewed. For two specific org ids it first queues WhatsApp
        /// rows under a fixed client and org. One row goes to the customer, if a valid number
        /// exists. One row goes to each of three fixed numbers. For every org it then sends an
        /// Update carrying only the estimate id, last-view time, first-view time if not yet set, an
        /// incremented view count and the mail-viewed timestamps.
        /// </summary>
        public static void UpdateEstimateSendSMS(string ContactMobileNo, string ContactPhoneNo, ZOHO.Estimate objQuote, string OrgId, string AuthToken)
        {
            if (OrgId.zToInt() == 713552665 || OrgId.zToInt() == 648321377)
            {
                string SMSText = "Hello " + objQuote.customer_name + ", Looking forward to do business with you.\r\nYou can contact us on 9000000001 for any query in Estimate " + objQuote.estimate_number + ".\r\nWe'll be happy to assist you.";
                string Mobile = "";
                // The mobile number is preferred; the phone number is used only when the mobile is
                // empty.
                if (!Validation.zIsNullOrEmpty(ContactMobileNo)) Mobile = ContactMobileNo;
                else if (!Validation.zIsNullOrEmpty(ContactPhoneNo)) Mobile = ContactPhoneNo;
                int ClientId = 1580;
                string ClientOrgId = "648321377";
                if (!Validation.zIsNullOrEmpty(Mobile))
                {
                    Mobile = BU.GetMobile(Mobile);
                    // The customer row is queued only when the number, after BU.GetMobile
                    // normalises it, passes zIsMobile.
                    if (Validation.zIsMobile(Mobile))
                    {
                        DX.Insert(new ZohoWhatsAppMsg
                        {
                            ClientId = ClientId,
                            OrganizationId = ClientOrgId,
                            MobileNo = BU.GetMobileNumberWithCode(Mobile, "91"),
                            NotificationText = SMSText,
                            eDownloadPDF = 2,
                            InsertTime = IndianDateTime.Now,
                            LastUpdateTime = IndianDateTime.Now,
                            eWhatsAppStatus = 1,
                            TryCount = 0
                        });
                    }
                }
                // Built even when no customer number was found, in which case the contact number
                // in the text is left blank. The three messages below are still queued.
                string AdminSMSText = objQuote.customer_name + " have Opened the Estimate " + objQuote.estimate_number + ".\r\nYou can contact him on " + (Mobile.zIsNullOrEmpty() ? "" : Mobile) + " for any clarification.";
                List<string> lst = new List<string>();
                lst.Add("9000000001");
                lst.Add("9000000002");
                lst.Add("9000000003");
                foreach (string MobileNo in lst)
                {
                    DX.Insert(new ZohoWhatsAppMsg
                    {
                        ClientId = ClientId,
                        OrganizationId = ClientOrgId,
                        MobileNo = BU.GetMobileNumberWithCode(MobileNo, "91"),
                        NotificationText = AdminSMSText,
                        eDownloadPDF = 2,
                        InsertTime = IndianDateTime.Now,
                        LastUpdateTime = IndianDateTime.Now,
                        eWhatsAppStatus = 1,
                        TryCount = 0
                    });
                }

            }
            // A fresh Estimate holding only the estimate id and the fields set below is what gets
            // passed to Update.
            ZOHO.Estimate objEstimate = new ZOHO.Estimate();
            objEstimate.custom_fields = new List<CustomField>();
            objEstimate.estimate_id = objQuote.estimate_id;

            string MailFirstViewTime = GetCustomFieldValue(objQuote.custom_fields, CS.MailFirstViewTime);
            // A missing or non-numeric stored count comes back empty and is treated as 0 below. A
            // stored "4" becomes "5"; no stored value becomes "1".
            int? TotalMailViewCount = ZU.GetCustomFieldValue(objQuote.custom_fields, CS.TotalMailViewCount).zToInt();

            // Last view time is overwritten on every call. The first view time is added only while
            // the existing custom field is empty, so the earliest value is kept.
            objEstimate.custom_fields.Add(new CustomField { label = CS.MailLastViewTime, value = DateTime.Now.ToString(CS.ddMMyyyyHHmmtt) });
            if (MailFirstViewTime.zIsNullOrEmpty())
            {
                objEstimate.custom_fields.Add(new CustomField { label = CS.MailFirstViewTime, value = DateTime.Now.ToString(CS.ddMMyyyyHHmmtt) });
            }
            if (TotalMailViewCount.zIsNullOrEmpty()) TotalMailViewCount = 0;
            objEstimate.custom_fields.Add(new ZALDENO.ZOHO.CustomField { label = CS.TotalMailViewCount, value = (TotalMailViewCount + 1).ToString() });

            objEstimate.mail_last_viewed_time = DateTime.Now;
            objEstimate.mail_last_viewed_time_formatted = DateTime.Now.ToString("yyyy-MM-dd");

            // Checks the estimate's own formatted first-view field, not the custom field checked
            // above, so the two first-view records are set independently.
            if (objQuote.mail_first_viewed_time_formatted.zIsNullOrEmpty())
            {
                objEstimate.mail_first_viewed_time = DateTime.Now;
                objEstimate.mail_first_viewed_time_formatted = DateTime.Now.ToString("yyyy-MM-dd");
            }
            // The Update result is assigned only to the local variable.
            objEstimate = ZU.Update<ZALDENO.ZOHO.Estimate>(objQuote.estimate_id, objEstimate, OrgId, AuthToken, eZohoApp.ZohoBooks, true);
        }
        /// <summary>
        /// Query string wins over form data. An empty query value falls through to the form. A
        /// value missing from both, or any exception such as having no current request, returns "".
        /// </summary>
        public static string GetAPIRequestData(string LabelName)
        {
            string Result = "";
            try
            {
                if (HttpContext.Current.Request.QueryString[LabelName] != null && !HttpContext.Current.Request.QueryString[LabelName].zIsNullOrEmpty()) Result = HttpContext.Current.Request.QueryString[LabelName].ToString();
                else if (HttpContext.Current.Request.Form[LabelName] != null && !HttpContext.Current.Request.Form[LabelName].zIsNullOrEmpty()) Result = HttpContext.Current.Request.Form[LabelName].ToString();
            }
            catch
            { }
            return Result;
        }
        /// <summary>
        /// Maps the module to the matching typed Get call with Expanded set to true. Customers and
        /// vendors both load a Contact. Batches are fetched as a list filtered by item id and batch
        /// id. Modules not listed return a bare object, so callers must inspect the result by
        /// reflection.
        /// </summary>
        public static object GetZBModuleDetail(string ModuleId, eModule Module, string OrgId, string ItemId = "", string Authtoken = "", int? ClientId = null, eZohoApp ZohoApp = eZohoApp.ZohoBooks)
        {
            switch (Module)
            {
                case eModule.invoices:
                    return ZU.Get<Invoice>(ModuleId, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                case eModule.salesorders:
                    return ZU.Get<Salesorder>(ModuleId, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                case eModule.creditnotes:
                    return ZU.Get<CreditNote>(ModuleId, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                case eModule.bills:
                    return ZU.Get<Bill>(ModuleId, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                case eModule.purchaseorders:
                    return ZU.Get<Purchaseorder>(ModuleId, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                case eModule.vendorcredits:
                    return ZU.Get<VendorCredit>(ModuleId, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                case eModule.quotes:
                    return ZU.Get<Estimate>(ModuleId, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                case eModule.customer:
                case eModule.vendors:
                    return ZU.Get<Contact>(ModuleId, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                case eModule.batches:
                    // Only the first batch transaction is returned, after SetValue is called on
                    // it. An empty result gives a new rptBatch.
                    rptBatchTransactions objTransaction = ZU.GetList<rptBatchTransactions>(new ZPara { item_id = ItemId, batch_in_id = ModuleId }, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                    if (objTransaction.batch_transactions != null && objTransaction.batch_transactions.Count > 0)
                    {
                        objTransaction.batch_transactions[0].SetValue();
                        return objTransaction.batch_transactions[0];
                    }
                    else return new rptBatch();

                case eModule.items:
                    return ZU.Get<LineItem>(ModuleId, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                case eModule.packages:
                    return ZU.Get<Package>(ModuleId, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                case eModule.expenses:
                    return ZU.Get<Expense>(ModuleId, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                case eModule.picklists:
                    return ZU.Get<Picklist>(ModuleId, OrgId, IsNew: false, Authtoken: Authtoken, ZohoApp: ZohoApp, Expanded: true, ClientId: ClientId);
                default:
                    return new object();
            }
        }
        /// <summary>
        /// Loads one record and fills the out-parameters with its number, date and contact name. It
        /// returns the record's line items with batches filled in. Items that already carry batches
        /// keep them. Items with track_batch_number set but no batches collect them from the
        /// record's packages. Other items end up with an empty batch list.
        /// </summary>
        public static List<LineItem> GetQCReportItemsDetails(string ModuleId, eModule Module, string OrgId, ref QCReportModuleDetail objQCReportModuleDetail, ref object objModuleDetail)
        {
            List<LineItem> lstItem = new List<LineItem>();
            // Uses the default token, client and Books app, because only the id, module and org
            // are passed.
            objModuleDetail = ZU.GetZBModuleDetail(ModuleId, Module, OrgId);
            object ErrorMessage = "";
            // A module type without an ErrorMessage property, such as the bare object returned for
            // unlisted modules, makes Getobject throw. The exception message then counts as the
            // error, so no line items are read.
            try
            {
                ErrorMessage = ZU.Getobject(objModuleDetail, "ErrorMessage");
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            if (ErrorMessage.zIsNullOrEmpty())
            {
                string Date = ZU.GetProperty(objModuleDetail, CS.date);
                // When the record has an error, lstItem stays empty, the loop below does nothing,
                // and the out-parameter details stay blank.
                lstItem = (List<LineItem>)ZU.Getobject(objModuleDetail, CS.line_items);
                // An empty voucher label skips the property lookup and leaves ModuleNo as "".
                objQCReportModuleDetail.ModuleNo = ZU.GetVoucherNumberLable(Module).zIsNullOrEmpty() ? "" : ZU.GetProperty(objModuleDetail, ZU.GetVoucherNumberLable(Module));
                // The date text is parsed with Convert.ToDateTime under the current culture and
                // reformatted with CS.ddMMyyyy.
                objQCReportModuleDetail.ModuleDate = Date.zIsNullOrEmpty() ? "" : Convert.ToDateTime(Date).ToString(CS.ddMMyyyy);
                objQCReportModuleDetail.ContactName = ZU.GetProperty(objModuleDetail, ZU.GetContactNameLable(Module));
            }
            List<Package> lstPackage = new List<Package>();
            foreach (LineItem objItem in lstItem)
            {
                List<Batches> lstBatches = new List<Batches>();
                if (objItem.batches != null && objItem.batches.Count > 0)
                    lstBatches = objItem.batches;
                else if (objItem.track_batch_number.HasValue && objItem.track_batch_number.Value)
                {
                    try
                    {
                        // A record type without a packages property throws here. The catch leaves
                        // the item with whatever batches were gathered, possibly none.
                        List<Package> lstModulePackage = (List<Package>)Getobject(objModuleDetail, CS.packages);
                        if (lstModulePackage.Count > 0)
                        {
                            foreach (Package objMP in lstModulePackage)
                            {
                                Package objPackage = new Package();
                                // lstPackage is shared across all items of this record, so each
                                // successfully loaded package is requested once per call. A
                                // package that fails to load is tried again for the next item.
                                List<Package> lstAvailablePackage = lstPackage.Where(o => o.package_id == objMP.package_id).ToList();
                                if (lstAvailablePackage.Count > 0) objPackage = lstAvailablePackage[0];
                                else
                                {
                                    Package objP = ZU.Get<Package>(objMP.package_id, OrgId, false, "ZU.GetQCReportPrintDetails", "", eZohoApp.ZohoBooks, true);
                                    if (objP.ErrorMessage.zIsNullOrEmpty())
                                    {
                                        lstPackage.Add(objP);
                                        objPackage = objP;
                                    }
                                }
                                List<LineItem> lstPItem = objPackage.line_items.Where(o => o.item_id == objItem.item_id).ToList();
                                foreach (LineItem objPItem in lstPItem)
                                {
                                    if (objPItem.batches != null)
                                    {
                                        foreach (Batches objPackageBatch in objPItem.batches)
                                        {
                                            // Batches are de-duplicated by batch_in_id, so a batch
                                            // shipped in several packages is listed once for the
                                            // item.
                                            if (lstBatches.Where(o => o.batch_in_id == objPackageBatch.batch_in_id).ToList().Count == 0)
                                            {
                                                lstBatches.Add(objPackageBatch);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    { }
                }
                // Assigned even after a caught exception, so partially collected batches are kept.
                objItem.batches = lstBatches;
            }
            return lstItem;
        }
        /// <summary>
        /// Builds QC print rows for the selected documents. An empty selection, or no matching QC
        /// report, sets ErrorMsg and returns an empty detail. For each document, batches with a
        /// batch-level QC report each produce rows. Items with no such batch are matched against
        /// item-level reports for the document. When no item matches, document-level reports are
        /// used.
        /// </summary>
        public static QCReportPrintDetail GetQCReportPrintDetails(List<string> lstModuleIds, eModule Module, string OrgId, ref string ErrorMsg)
        {
            if (lstModuleIds.Count == 0)
            {
                ErrorMsg = "Please Select " + Module.GetDescription() + ".";
                return new QCReportPrintDetail();
            }
            DataTable dt = DX.Select(new Query { eModule = (int)eModule.batches }, eSP.qry_QCColumn);
            dt.Merge(DX.Select(new Query { eModule = (int)eModule.batches }, eSP.qry_QCParagraph));
            // Merging the column and paragraph results, then keeping distinct (report, module,
            // line item) combinations, gives one row per report. This holds even when a report
            // appears in both procedures.
            if (dt.Rows.Count > 0) dt = dt.DefaultView.ToTable(true, new string[] { CS.QCReportId, CS.ModuleId, CS.LineItemId });
            List<QCReportModuleDetail> lstQCReportModuleDetail = new List<QCReportModuleDetail>();
            foreach (string ModuleId in lstModuleIds)
            {
                QCReportModuleDetail objQCReportModuleDetail = new QCReportModuleDetail();
                object objModuleDetail = new object();
                List<LineItem> lstItem = ZU.GetQCReportItemsDetails(ModuleId, Module, OrgId, ref objQCReportModuleDetail, ref objModuleDetail);
                if (lstItem.Count > 0)
                {

                    List<string> lstItemId = new List<string>();
                    List<LineItem> lstNewItem = new List<LineItem>();
                    foreach (LineItem objItem in lstItem)
                    {
                        // Only the first line of each item_id is processed. Later lines of the
                        // same item, and their batches, are ignored.
                        if (lstItemId.Contains(objItem.item_id)) continue;
                        lstItemId.Add(objItem.item_id);
                        int BatchCount = 0;
                        if (objItem.batches != null)
                        {
                            foreach (Batches objBatch in objItem.batches)
                            {
                                // Selects the batch-level QC rows whose ModuleId equals this
                                // batch's batch_in_id.
                                System.Data.DataRow[] dr = dt.Select("ModuleId = '" + objBatch.batch_in_id + "'");
                                if (dr.Length > 0)
                                {
                                    DataTable dtQC = dr.CopyToDataTable();
                                    foreach (DataRow row in dtQC.Rows)
                                    {
                                        lstQCReportModuleDetail.Add(new QCReportModuleDetail
                                        {
                                            QCReportId = Convert.ToInt32(row[CS.QCReportId]),
                                            eModule = (int)eModule.batches,
                                            ModuleId = objBatch.batch_in_id,
                                            ItemId = objItem.item_id,
                                            ModuleNo = objQCReportModuleDetail.ModuleNo,
                                            ModuleDate = objQCReportModuleDetail.ModuleDate,
                                            ContactName = objQCReportModuleDetail.ContactName,
                                            ItemName = objItem.name,
                                            BatchInId = objBatch.batch_in_id,
                                            BatchNumber = objBatch.batch_number,
                                            ExternalBatchNumber = objBatch.external_batch_number,
                                            ManufacturerDate = objBatch.manufacturer_date.zIsNullOrEmpty() ? "" : Convert.ToDateTime(objBatch.manufacturer_date).ToString(CS.ddMMyyyy),
                                            ExpiryDate = objBatch.expiry_date.zIsNullOrEmpty() ? "" : Convert.ToDateTime(objBatch.expiry_date).ToString(CS.ddMMyyyy)
                                        });
                                    }
                                    // Counts batches that have a QC report, not rows added. An
                                    // item with at least one such batch is kept out of the
                                    // item-level pass.
                                    BatchCount++;
                                }
                            }

                        }
                        if (BatchCount == 0)
                        {
                            lstNewItem.Add(objItem);
                        }
                    }
                    if (lstNewItem.Count > 0)
                    {
                        DataTable dtItem = DX.Select(new Query { ModuleId = ModuleId, eModule = (int)Module }, eSP.qry_QCColumn);
                        dtItem.Merge(DX.Select(new Query { ModuleId = ModuleId, eModule = (int)Module }, eSP.qry_QCParagraph));
                        if (dtItem.Rows.Count > 0)
                        {
                            dtItem = dtItem.DefaultView.ToTable(true, new string[] { CS.QCReportId, CS.LineItemId });
                            int ItemCount = 0;
                            // Item-by-item matching runs only if at least one row is tied to a
                            // specific line item, meaning its LineItemId is not '0'.
                            System.Data.DataRow[] drItem = dtItem.Select(CS.LineItemId + " <> '0'");
                            if (drItem.Length > 0)
                            {
                                foreach (LineItem objItem in lstNewItem)
                                {
                                    System.Data.DataRow[] dr = dtItem.Select(CS.LineItemId + " = '" + objItem.item_id + "'");
                                    if (dr.Length > 0)
                                    {
                                        DataTable dtQC = dr.CopyToDataTable();
                                        foreach (DataRow row in dtQC.Rows)
                                        {
                                            lstQCReportModuleDetail.Add(new QCReportModuleDetail
                                            {
                                                QCReportId = Convert.ToInt32(row[CS.QCReportId]),
                                                eModule = (int)Module,
                                                ModuleId = ModuleId,
                                                ItemId = objItem.item_id,
                                                ModuleNo = objQCReportModuleDetail.ModuleNo,
                                                ModuleDate = objQCReportModuleDetail.ModuleDate,
                                                ContactName = objQCReportModuleDetail.ContactName,
                                                ItemName = objItem.name
                                            });
                                        }
                                        ItemCount++;
                                    }
                                }
                            }
                            // Falls back to document-level rows when no remaining item matched.
                            // Example: rows (5, item A) and (7, 0). If item A is present, only
                            // report 5 is added, for A. If only item B is present, report 7 is
                            // added once, without item fields.
                            if (ItemCount == 0)
                            {
                                System.Data.DataRow[] drModuleItem = dtItem.Select(CS.LineItemId + " = 0");
                                // Clone gives an empty table with the same columns, so no rows are
                                // added when no document-level report exists.
                                DataTable dtQC = drModuleItem.Length > 0 ? drModuleItem.CopyToDataTable() : dtItem.Clone();
                                foreach (DataRow row in dtQC.Rows)
                                {
                                    lstQCReportModuleDetail.Add(new QCReportModuleDetail
                                    {
                                        QCReportId = Convert.ToInt32(row[CS.QCReportId]),
                                        eModule = (int)Module,
                                        ModuleId = ModuleId,
                                        ModuleNo = objQCReportModuleDetail.ModuleNo,
                                        ModuleDate = objQCReportModuleDetail.ModuleDate,
                                        ContactName = objQCReportModuleDetail.ContactName
                                    });
                                }
                            }
                        }
                    }
                }
            }
            // Reached with no rows when no document had items, or none of them matched any QC
            // report.
            if (lstQCReportModuleDetail.Count == 0)
            {
                ErrorMsg = "There is No QC Report Created for Selected " + Module.GetDescription() + ".";
                return new QCReportPrintDetail();
            }
            return new QCReportPrintDetail
            {
                QCMainModule = (int)Module,
                OrganizationId = OrgId,
                lstModuleDetail = lstQCReportModuleDetail
            };
        }
        /// <summary>
        /// Reads a public instance property by its exact name. A missing property makes GetProperty
        /// return null, and the call then throws NullReferenceException. A null property value is
        /// returned as null.
        /// </summary>
        public static object Getobject(object objModule, string Name)
        {
            return objModule.GetType().GetProperty(Name).GetValue(objModule);
        }
        public static string GetProperty(object objModule, string Name)
        {
            // Same lookup as Getobject, but a null property value throws on ToString instead of
            // being returned.
            return objModule.GetType().GetProperty(Name).GetValue(objModule, null).ToString();
        }
        /// <summary>
        /// Returns the property name holding a module's document number, or "" for modules that
        /// have none. Payments, transfer orders and picklists use fixed constants. Other modules
        /// append "_number" to the enum's description value at index 1, so a description value of
        /// "invoice" gives "invoice_number". Any failure reading the description gives "".
        /// </summary>
        public static string GetVoucherNumberLable(eModule Module)
        {
            string Lable;
            if (Module == eModule.batches || Module == eModule.items || Module == eModule.contacts || Module == eModule.vendors || Module == eModule.expenses) Lable = "";
            else if (Module == eModule.paymentsmade || Module == eModule.paymentsreceived) Lable = CS.payment_number;
            else if (Module == eModule.transferorders) Lable = CS.transfer_order_number;
            else if (Module == eModule.picklists) Lable = CS.picklist_number;
            else
            {
                try
                {

                    Lable = BU.GetEnumDescriptionValue(Module, 1) + "_number";
                }
                catch
                { Lable = ""; }
            }
            return Lable;
        }
        /// <summary>
        /// Contacts use contact_name. Purchase orders, bills, payments made and vendor credits use
        /// vendor_name. Every other module uses customer_name.
        /// </summary>
        public static string GetContactNameLable(eModule Module)
        {
            if (Module == eModule.contacts) return CS.contact_name;
            else if (Module == eModule.purchaseorders || Module == eModule.bills || Module == eModule.paymentsmade || Module == eModule.vendorcredits)
                return CS.vendor_name;
            else
                return CS.customer_name;
        }
        /// <summary>
        /// Decides which finance app to use; only the one org id from eClientOrgId can get anything
        /// but ZohoBooks. For that org the choice is read from a cookie. If reading the cookie
        /// fails, for example when zToInt gives no value and .Value throws, it is derived from the
        /// current client record. It is Books when the client is a Books client with no Inventory
        /// token, and Inventory otherwise.
        /// </summary>
        private static eZohoApp GetDefaultFinanceApp(string OrgId)
        {
            eZohoApp DefaultApp = eZohoApp.ZohoBooks;
            if (OrgId == eClientOrgId.MeltezaPipesAndFittingsPvtLtd.zToInt().ToString())
            {
                try
                {
                    DefaultApp = (eZohoApp)BU.GetSearchCookie(CS.DefaultFinanceApp).zToInt().Value;
                }
                catch
                {
                    // Takes the first row for the current client id, so a matching client row must
                    // exist.
                    Client objClient = DX.SelectList<Client>(new Client { ClientId = BU.GetClientId() })[0];
                    DefaultApp = objClient.IsBooksClient.Value && ZU.GetAuthToken(eZohoApp.ZohoInventory, objClient.ClientId).zIsNullOrEmpty() ? eZohoApp.ZohoBooks : eZohoApp.ZohoInventory;
                }
                // Only an Inventory result is written back to the cookie. A Books result is not
                // stored, so the fallback runs again on the next call.
                if (DefaultApp == eZohoApp.ZohoInventory)
                {
                    try
                    {
                        BU.SetSearchCookie(CS.DefaultFinanceApp, DefaultApp.zToInt().ToString());
                    }
                    catch { }
                }
            }
            return DefaultApp;
        }

    }
}
