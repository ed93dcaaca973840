/*
 * Decides which pages and features a client login may use, and sends mail on a client's behalf.
 * SetDefaultAuthority seeds ClientAuthority rows from a client's SMS and Books flags.
 * CheckPageAuthority maps a page name to one or more authority ids, asks IsAllowedAuthority
 * whether a matching row exists and is unexpired, and reports the result through two ref flags.
 * The mail methods build a MailMessage with filtered To, CC and BCC addresses and '#'-separated
 * attachments, send it, and report failures as text through ErrorMsg. SendMail_OLD reads its SMTP
 * settings from per-client name-value entries, while SendMail reads them from a MailBox record;
 * the string overloads split the address text and forward to them.
 */
using ZALDENO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using System.Net;
using System.Net.Http.Headers;
using System.Web.Security;
using System.Security.Cryptography;
using System.Net.Mail;
using System.Data;
using Utility;

namespace ZALDENO
{
    public partial class BU
    {
        /// <summary>
        /// Seeds full-permission ClientAuthority rows for a non-admin client according to its
        /// flags; each added row grants view, add/edit and delete. From the lists below, an
        /// SMS-only client gets 9 rows (8 SMS rows plus ZBOrganization), a Books-only client gets
        /// 12, a client with both gets 20, and a client with neither gets only the ZBOrganization
        /// row. An Admin designation inserts nothing.
        /// </summary>
        public static void SetDefaultAuthority(int ClientId)
        {
            // Only the first returned row is used, and indexing Rows[0] throws if nothing comes
            // back, so the client must exist before this is called.
            DataRow drClient = DX.Select(new Client() { ClientId = ClientId }, new Client() { DesignationId = 0, IsBooksClient = false, IsSMSClient = false }).Rows[0];


            // zToInt yields a nullable int, and a null designation compares unequal to Admin, so
            // such a client is treated as non-admin and gets rows.
            int? DesignationId = Validation.zToInt(drClient[CS.DesignationId]);
            if (DesignationId != (int)eDesignation.Admin)
            {
                List<ClientAuthority> lst = new List<ClientAuthority>();

                // Convert.ToBoolean on a DBNull cell throws InvalidCastException, so both flag
                // columns must hold real values.
                if (Convert.ToBoolean(drClient[CS.IsSMSClient]))
                {
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.SMSCompose, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.SMSTemplate, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.SMSMember, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.SMSMedia, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.SMSLog, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.SMSClientEvent, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.SMSSenderId, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.SMSViewSubscription, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                }

                if (Convert.ToBoolean(drClient[CS.IsBooksClient]))
                {
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.BooksContact, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.BooksItem, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.BooksSalesOrder, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.BooksInvoice, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.BooksInvoicePrint, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.BooksPayment, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.BooksBill, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.BooksBillPrint, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.BooksPurchaseOrder, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.InventoryPurchaseReceive, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                    lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.BooksChequePrinting, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                }
                // Added whatever the flags are, so every non-admin client gets the authority that
                // the zborganization case in CheckPageAuthority looks for.
                lst.Add(new ClientAuthority() { ClientId = ClientId, eAuthority = (int)eAuthority.ZBOrganization, IsAllowView = true, IsAllowAddEdit = true, IsAllowDelete = true });
                // All rows are written in one Insert call after the list is complete.
                DX.Insert(lst);
            }
        }


        /// <summary>
        /// Returns true when the current login's cheque-printing authority allows add/edit; view
        /// permission alone is not enough. Otherwise it fills Message as an error and returns
        /// false, and because the fields of the ref parameter are assigned directly, the caller
        /// must pass an existing instance.
        /// </summary>
        public static bool IsBooksChequePrintingPermission(ref ZMessage Message)
        {
            Authority objAuthority=  GetAuthority(eAuthority.BooksChequePrinting);
            if (objAuthority.IsAddEdit)
                return true;
            else
            {
                Message.MsgType = eMsgType.Error;
                Message.Title = "Expired";
                string msg = "Your Subscription for this feature is Expired";
                // The date suffix appears only when an expiry is recorded, giving "...Expired by "
                // followed by the date in the CS.ddMMyyyy format; without an expiry the sentence
                // ends at "Expired".
                if (objAuthority.ExpiryDate != null)
                    msg += " by " + objAuthority.ExpiryDate.Value.ToString(CS.ddMMyyyy);
                Message.Message =msg;
                return false;
            }

        }

        /// <summary>
        /// Returns true when dtClientAuthority holds a row for the authority and, when
        /// IsCheckExpiryDate is set, that row is unexpired or the login's display-report override
        /// is still running. A missing row always yields false, whatever the login.
        /// </summary>
        public static bool IsAllowedAuthority(DataTable dtClientAuthority, eAuthority Authority, ClientLogin objClientLogin, bool IsCheckExpiryDate = false)
        {
            bool IsValid = false;
            // DataTable.Select filter of the form "<eAuthority column> = <numeric enum value>"; a
            // plain number needs no quoting in the expression.
            DataRow[] drOld = dtClientAuthority.Select(CS.eAuthority + " = " + (int)Authority);

            // When several rows match, only the first row's expiry is consulted.
            if (drOld.Length > 0)
            {
                if (IsCheckExpiryDate)
                {
                    // A null or empty ExpiryDate cell becomes null, which the next test treats as
                    // never expiring.
                    DateTime? ExpiryDate = !Validation.zIsNullOrEmpty(drOld[0][CS.ExpiryDate]) ? Validation.zToDate(drOld[0][CS.ExpiryDate]) : null;
                    // Compared with today in Indian time, so a row expiring today stays valid for
                    // the whole day. Example: with the expiry yesterday, eDisplayReport On and
                    // LastDisplayReport today, the second branch makes it valid; with
                    // LastDisplayReport yesterday the result is false.
                    if (ExpiryDate == null || ExpiryDate >= IndianDateTime.Today)
                        IsValid = true;
                    else if (objClientLogin.eDisplayReport == (int)eDisplayReport.On && (objClientLogin.LastDisplayReport >= IndianDateTime.Today))
                        IsValid = true;
                }
                else
                    IsValid = true;
            }
            return IsValid;
        }


        /// <summary>
        /// Decides whether the login may open PageName. IsValid is assigned only inside a matched
        /// case, so for a page name not listed it keeps whatever the caller passed in. IsPageAuth
        /// is touched only when access ends up denied: it becomes true if the table still holds a
        /// row for any authority tied to the page (for instance an expired one) and false
        /// otherwise, which lets the caller tell an expired permission from a missing one.
        /// </summary>
        public static void CheckPageAuthority(string PageName, DataTable dtClientAuthority, ClientLogin objClientLogin, ZALDENO.eIssueType IssueType, ref bool IsValid, ref bool IsPageAuth)
        {
            eDesignation Designation = eDesignation.Client;
            // Any exception from the cast leaves the default Client designation; the designation
            // matters only for the geography pages.
            try { Designation = (eDesignation)objClientLogin.DesignationId; } catch {}
            // A caller without a preloaded table gets one loaded here for this client's
            // view-enabled authorities.
            if (dtClientAuthority == null)
            {
                dtClientAuthority = DX.Select(new ClientAuthority() { ClientId = objClientLogin.ClientId, IsAllowView = true }, new ClientAuthority() { eAuthority = 0, IsAllowAddEdit = true, IsAllowView = true, ExpiryDate = DateTime.Now });
                int ClientCountCheck = DX.SelectCount(new Client() { ClientId = objClientLogin.ClientId, eStatus=(int)eStatus.Active} );
                // When no active client matches, the loaded rows are dropped, so every authority
                // lookup below fails and IsPageAuth ends up false.
                if (ClientCountCheck <= 0)//Client been deleted by admin
                {
                    dtClientAuthority = dtClientAuthority.Clone(); //it gives only colums not rows
                }
            }

            // Collects the authority ids tied to the page; only the final loop reads it, to set
            // IsPageAuth.
            List<int> IntList = new List<int>();
            // All case labels are lower case, so matching ignores the case of the incoming name.
            switch (PageName.ToLower())
            {
                // These pages are open to every login and add nothing to IntList, so IsPageAuth is
                // left unchanged for them.
                case "home":
                case "myprofile":
                case "smshome":
                case "viewnotification":
                case "dynamicreport":
                case "notauthorized":
                case "zbmailtemplate":
                case "zbprintexportshipment":
                case "zbenvelopaddress":
                case "zbprintobject":
                case "zbprintshipment":
                    IsValid = true;
                    break;

                #region SMS & Email
                // Each SMS page adds a literal number to IntList rather than the enum cast used
                // elsewhere; the final loop compares that number with the eAuthority column.
                case "smscompose":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.SMSCompose, objClientLogin, true);
                    IntList.Add(1);
                    break;
                case "smstemplate":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.SMSTemplate, objClientLogin, true);
                    IntList.Add(2);
                    break;
                case "smsmembergroup":
                case "smsmember":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.SMSMember, objClientLogin, true);
                    IntList.Add(3);
                    break;
                case "smsfiles":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.SMSMedia, objClientLogin, true);
                    IntList.Add(4);
                    break;

                // Both WhatsApp log pages share the BooksWhatsApp authority, which
                // zbwhatsapptemplate also uses.
                case "whatsapplog":
                case "walogsummary":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksWhatsApp, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksWhatsApp);
                    break;

                case "smslog":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.SMSLog, objClientLogin, true);
                    IntList.Add(5);
                    break;
                case "smsclientevent":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.SMSClientEvent, objClientLogin, true);
                    IntList.Add(6);
                    break;
                case "smssenderid":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.SMSSenderId, objClientLogin, true);
                    IntList.Add(7);
                    break;
                case "smsviewsubscription":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.SMSViewSubscription, objClientLogin, true);
                    IntList.Add(8);
                    break;

                #endregion

                #region ManageGeography
                // Only the designation is checked here, with no table lookup and no IntList entry,
                // so a non-admin gets IsValid false and IsPageAuth false.
                case "managecountry":
                case "managestate":
                case "managecity":
                case "managearea":
                    IsValid = (Designation == eDesignation.Admin);
                    break;
                #endregion

                #region Books

                case "zbcontact":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksContact, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksContact);
                    break;
                // This contact page is governed by StandaloneChequePrint, not by BooksContact.
                case "octcontact":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.StandaloneChequePrint, objClientLogin, true);
                    IntList.Add((int)eAuthority.StandaloneChequePrint);
                    break;
                case "zbitem":
                case "zbbatchdetail":
                case "zbbombridge":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksItem, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksItem);
                    break;
                case "zbskuproperty":
                case "zbskuproducttype":
                case "zbskupropertyvalue":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.SolmefenSKUMaster, objClientLogin, true);
                    IntList.Add((int)eAuthority.SolmefenSKUMaster);
                    break;
                case "zbskugenerator":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.SolmefenSKUGenerator, objClientLogin, true);
                    IntList.Add((int)eAuthority.SolmefenSKUGenerator);
                    break;
                case "zbbundle":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksBundle, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksBundle);
                    break;

                // All of these order-processing pages share the single BooksSalesOrder authority.
                case "zbsalesorder":
                case "zbpicklistupdate":                
                case "zborderprocess":
                case "zbordership":
                case "zbtejreserve":
                case "zbtejp2ptrans":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksSalesOrder, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksSalesOrder);
                    break;

                case "zbtransferorder":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.InventoryTransferOrder, objClientLogin, true);
                    IntList.Add((int)eAuthority.InventoryTransferOrder);
                    break;
                case "zbloadingslip":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.InventoryLoadingSlip, objClientLogin, true);
                    IntList.Add((int)eAuthority.InventoryLoadingSlip);
                    break;

                case "zbpackages":
                case "zbprintpackage":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksPackages, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksPackages);
                    break;
                case "zbsotopo":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksSOtoPO, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksSOtoPO);
                    break;
                // Estimates and credit notes use the BooksInvoice authority; their print pages are
                // split further down between BooksInvoicePrint and BooksEstimatePrint.
                case "zbinvoice":
                case "zbestimate":                
                case "zbcreditnote":  
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksInvoice, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksInvoice);
                    break;
                case "zbprintinvoice":
                case "zbprintcreditnote":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksInvoicePrint, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksInvoicePrint);
                    break;
                case "zbpayment":
                case "zbprintchequeslip":                
                case "zbprintpaymentmade":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksPayment, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksPayment);
                    break;
                case "zbbanktransaction":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksQuickBankReconciliation, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksQuickBankReconciliation);
                    break;
                case "zbbill":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksBill, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksBill);
                    break;
                case "zbprintbill":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksBillPrint, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksBillPrint);
                    break;

                case "zbpurchaseorder":
                case "zbpotopr":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksPurchaseOrder, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksPurchaseOrder);
                    break;
                case "zbprintpurchaseorder":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksPOPrint, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksPOPrint);
                    break;
                case "zbpurchasereceive":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.InventoryPurchaseReceive, objClientLogin, true);
                    IntList.Add((int)eAuthority.InventoryPurchaseReceive);
                    break;
                case "zbprintdc":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksDCPrint, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksDCPrint);
                    break;
                case "zbprintto":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksTOPrint, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksTOPrint);
                    break;
                
                case "zbprintpurchasereceive":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.InventoryPRPrint, objClientLogin, true);
                    IntList.Add((int)eAuthority.InventoryPRPrint);
                    break;
                case "zbpurchasereceivepending":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.InventoryPurchaseReceivePending, objClientLogin, true);
                    IntList.Add((int)eAuthority.InventoryPurchaseReceivePending);
                    break;

                case "zbitemgroup":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BookItemGroup, objClientLogin, true);
                    IntList.Add((int)eAuthority.BookItemGroup);
                    break;

                // Either the sales or the purchase RFQ authority is enough. Because ||
                // short-circuits, the purchase row is not checked when the sales one passes. Both
                // ids go into IntList, so a row for either one sets IsPageAuth on denial.
                case "zbrfq":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BookRFQSales, objClientLogin, true)
                            || BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BookRFQPurchase, objClientLogin, true);
                    IntList.Add((int)eAuthority.BookRFQSales); IntList.Add((int)eAuthority.BookRFQPurchase);
                    break;

                // Cheque-book pages open with either the Books cheque-printing authority or the
                // standalone one, following the same either-or pattern as zbrfq.
                case "zbchequesetting":
                case "zbmanagechequebook":
                case "zbmanagechequeleaf":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksChequePrinting, objClientLogin, true)
                            || BU.IsAllowedAuthority(dtClientAuthority, eAuthority.StandaloneChequePrint, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksChequePrinting);
                    IntList.Add((int)eAuthority.StandaloneChequePrint);
                    break;
                    

                case "zbwhatsapptemplate":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksWhatsApp, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksWhatsApp);
                    break;
                case "zbqcreport":
                case "zbprintqcreport_new":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksQCReport, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksQCReport);
                    break;
                
                case "zbcompanyprofile":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksCompanyProfile, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksCompanyProfile);
                    break;
                case "zbcompanyfacility":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksCompanyFacility, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksCompanyFacility);
                    break;
                // The same page checks a different authority depending on IssueType: JobWork uses
                // BooksInwardOutward, like zbinwardoutward, and every other issue type uses
                // BooksIssueReturn.
                case "zbissuereturn":
                    if (IssueType == ZALDENO.eIssueType.JobWork)
                    {
                        IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksInwardOutward, objClientLogin, true);
                        IntList.Add((int)eAuthority.BooksInwardOutward);
                    }
                    else//Stock
                    {
                        IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksIssueReturn, objClientLogin, true);
                        IntList.Add((int)eAuthority.BooksIssueReturn);
                    }
                    break;
                case "zbinwardoutward":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksInwardOutward, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksInwardOutward);
                    break;

                case "zbprintsalesorder":
                case "zbsosticker":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksSOPrint, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksSOPrint);
                    break;
                case "zbprintestimate":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.BooksEstimatePrint, objClientLogin, true);
                    IntList.Add((int)eAuthority.BooksEstimatePrint);
                    break;

                #endregion

                // Client management is gated by the SetUserAuthority row rather than by
                // designation.
                case "manageclient":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.SetUserAuthority, objClientLogin, true);
                    IntList.Add((int)eAuthority.SetUserAuthority);
                    break;

                case "zborganization":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.ZBOrganization, objClientLogin, true);
                    IntList.Add((int)eAuthority.ZBOrganization);
                    break;

                case "zbexceltemplate":
                case "excelutility":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.ExcelUtility, objClientLogin, true);
                    IntList.Add((int)eAuthority.ExcelUtility); 
                    break;

                case "ewaybillviewsubscription":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.EwayBillViewSubscription, objClientLogin, true);
                    IntList.Add((int)eAuthority.EwayBillViewSubscription);
                    break;

                case "ewaybilllog":
                    IsValid = BU.IsAllowedAuthority(dtClientAuthority, eAuthority.EwayBillLog, objClientLogin, true);
                    IntList.Add((int)eAuthority.EwayBillLog);
                    break;
            }
            // Runs only on denial. Example: with an SMS compose row that has expired and no
            // display-report override, IsValid is false but the row exists, so IsPageAuth becomes
            // true; with no row at all, IsPageAuth stays false.
            if (!IsValid)
            {
                IsPageAuth = false;
                foreach (int intAuth in IntList)
                {
                    // Expiry is ignored here; the mere presence of a row for the id counts.
                    if (dtClientAuthority.Select(CS.eAuthority + " = " + intAuth).Length > 0)
                        IsPageAuth = true;
                }
            }
        }

        /// <summary>
        /// Sends one message using SMTP settings stored as name-value entries for the given client.
        /// Returns false with ErrorMsg set when the address or password is empty or when sending
        /// throws; otherwise returns true.
        /// </summary>
        public static bool SendMail_OLD(string[] ToEmailId, string Subject, string MailText, string Attachment, bool IsBodyHtml, ref string ErrorMsg, int? FromClientId = null)
        {
            // With no explicit client, the current login's client supplies the settings.
            if (FromClientId == null) FromClientId = GetClientId();
            string EmailId = BU.GetNameValue(eNameValue.EmailFromEmailId, FromClientId.Value, "");
            string Password = BU.GetNameValue(eNameValue.EmailFromEmailIdPassword, FromClientId.Value, "");
            string Host = BU.GetNameValue(eNameValue.EmailFromHost, FromClientId.Value, "");
            // Convert.ToInt32 and Convert.ToBoolean throw FormatException when the stored text is
            // not a number or not "True"/"False", and nothing here catches that.
            int Port = Convert.ToInt32(BU.GetNameValue(eNameValue.EmailFromPort, FromClientId.Value, ""));
            bool UseSSL = Convert.ToBoolean(BU.GetNameValue(eNameValue.EmailFromUseSSL, FromClientId.Value, ""));
            string UserName = BU.GetNameValue(eNameValue.EmailFromUserName, FromClientId.Value, "");
            // The login name falls back to the sender address when no separate user name is
            // stored.
            if (Validation.zIsNullOrEmpty(UserName)) UserName = EmailId;


            // Tested only after every setting has been read, so a bad port or SSL value throws
            // before this check is reached.
            if (string.IsNullOrEmpty(EmailId) || string.IsNullOrEmpty(Password))
            {
                ErrorMsg = "Email or Password not Provided";
                return false;
            }
            else
            {
                // MailAddress throws FormatException for a malformed sender; this happens outside
                // the try block and reaches the caller.
                MailAddress objMailAddress = new MailAddress(EmailId);

                SmtpClient objSmtpClient = new SmtpClient()
                {
                    Host = Host,
                    Port = Port,
                    EnableSsl = UseSSL,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    UseDefaultCredentials = false, // Mono's SmtpClient throws on true; the explicit pair below is what is sent either way
                    Timeout = 99999999
                };
                // The explicit pair is what the client sends.
                objSmtpClient.Credentials = new NetworkCredential(UserName, Password);// form address with password
                try { objSmtpClient.ServicePoint.MaxIdleTime = 1; } catch (NotImplementedException) { } // Mono has no ServicePoint here and opens a connection per send anyway
                //in MilliSeconds //as per FAQ  of MaxIdleTime also prevent 'Unable to Load the SSL error' https://accounts.google.com/DisplayUnlockCaptcha
                MailMessage objMailMessage = new MailMessage()
                {
                    From = objMailAddress,
                    Subject = Subject,
                    Body = MailText,
                    IsBodyHtml = IsBodyHtml
                };

                // Spaces are stripped from each address, and entries that fail zIsEmail are
                // skipped without any report of which were dropped.
                for (int i = 0; i < ToEmailId.Length; i++)
                {
                    if (Validation.zIsEmail(ToEmailId[i].Replace(" ", "")))
                        objMailMessage.To.Add(new MailAddress(ToEmailId[i].Replace(" ", "")));
                }
                string BCCEmailId = BU.GetNameValue(eNameValue.EmailFromBCC, FromClientId.Value, "");
                if (Validation.zIsNullOrEmpty(BCCEmailId)) //if admin not set bcc to self
                    objMailMessage.Bcc.Add(new MailAddress(EmailId));
                else
                {
                    string[] strBCCEmailId = BCCEmailId.Split(new string[] { ",", " ", ";" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string strEmail in strBCCEmailId)
                    {
                        if (Validation.zIsEmail(strEmail))
                            objMailMessage.Bcc.Add(new MailAddress(strEmail));
                    }
                }

                // CC follows the same rules as BCC: a copy to the sender when the setting is
                // unset, otherwise the filtered list.
                string CCEmailId = BU.GetNameValue(eNameValue.EmailFromCC, FromClientId.Value, "");
                if (Validation.zIsNullOrEmpty(CCEmailId)) //if admin not set cc to self
                    objMailMessage.CC.Add(new MailAddress(EmailId));
                else
                {
                    string[] strCCEmailId = CCEmailId.Split(new string[] { ",", " ", ";" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string strEmail in strCCEmailId)
                    {
                        if (Validation.zIsEmail(strEmail))
                            objMailMessage.CC.Add(new MailAddress(strEmail));
                    }
                }


                // Each '#'-separated piece is treated as a file path by the Attachment
                // constructor, which throws outside the try block when the file cannot be opened.
                if (!string.IsNullOrEmpty(Attachment)) //if no attachment remove 
                {
                    string[] strFiles = Attachment.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string strFile in strFiles)
                        objMailMessage.Attachments.Add(new System.Net.Mail.Attachment(strFile));
                }

                // Any send failure becomes a false return with the exception text in ErrorMsg; the
                // message is disposed on both paths, which also releases the attachment streams.
                try
                {
                    objSmtpClient.Send(objMailMessage);
                }
                catch (Exception objExp)
                {
                    ErrorMsg = "Following Error Occured: \r\n" + objExp.Message;
                    objMailMessage.Dispose();
                    return false;
                }
                objMailMessage.Dispose();
                return true;
            }
        }


        /// <summary>
        /// Removes all spaces, splits on commas only (unlike the CC and BCC settings), then
        /// forwards to the array overload.
        /// </summary>
        public static bool SendMail_OLD(string ToEmailIds, string Subject, string MailText, string Attachment, bool IsBodyHtml, ref string ErrorMsg, int? FromClientId = null)
        {
            string[] strToEmailId = ToEmailIds.Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return SendMail_OLD(strToEmailId, Subject, MailText, Attachment, IsBodyHtml, ref ErrorMsg, FromClientId);
        }

        /// <summary>
        /// String form of SendMail: splits To and the optional CC list on commas after removing
        /// spaces. An empty CCEmailIds passes null, so no extra CC addresses are added downstream.
        /// </summary>
        public static bool SendMail(string ToEmailIds, string Subject, string MailText, string Attachment, bool IsBodyHtml, ref string ErrorMsg, string ParentId = "", eMailBoxFor MailBoxFor = eMailBoxFor.Personal, string CCEmailIds = "")
        {
            List<string> lstToEmailId = ToEmailIds.Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            List<string> lstCCEmailId = null;
            if (!Validation.zIsNullOrEmpty(CCEmailIds))
                lstCCEmailId = CCEmailIds.Replace(" ", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            return SendMail(lstToEmailId, Subject, MailText, Attachment, IsBodyHtml, ref ErrorMsg, ParentId, MailBoxFor, lstCCEmailId);
        }

        /// <summary>
        /// Sends through the SMTP account stored in a MailBox record selected by MailBoxFor and
        /// ParentId. Returns false with ErrorMsg set when no owner can be resolved, no mailbox
        /// exists, credentials are missing, or sending throws; otherwise returns true.
        /// </summary>
        public static bool SendMail(List<string> lstToEmailId, string Subject, string MailText, string AttachmentHASHSeparated, bool IsBodyHtml, ref string ErrorMsg, string ParentId = "", eMailBoxFor MailBoxFor = eMailBoxFor.Personal, List<string> lstCCEmailId = null)
        {
            // An empty ParentId takes the current client id; the checks below then handle an id of
            // "0".
            if (string.IsNullOrEmpty(ParentId)) ParentId = GetClientId().ToString();
            // When there is no client id (empty or "0") and the mailbox is Personal, the fixed
            // owner "334" is used instead. Any other MailBoxFor with no client id stops with an
            // error, so non-personal mailboxes never fall back to that owner.
            if ((string.IsNullOrEmpty(ParentId) || ParentId == "0") && MailBoxFor == eMailBoxFor.Personal) ParentId = "334";
            else if (string.IsNullOrEmpty(ParentId) || ParentId == "0") { ErrorMsg = "ParentId not Provided"; return false; }
            
            // Looks up the mailbox by kind and owner; when several records match, only the first
            // is used.
            List<MailBox> lstMailBox = DX.SelectList<MailBox>(new MailBox() { eMailBoxFor =(int) MailBoxFor, ParentId = ParentId });
            // Checked before any SMTP object is built, so a missing mailbox returns early without
            // attempting a connection.
            if (lstMailBox.Count == 0) { ErrorMsg = "Mail Box Setting not Set"; return false; }
            MailBox objMailBox = lstMailBox[0];

            string Email = objMailBox.Email;
            string Password = objMailBox.Password;
            // Credentials are validated before the host and port are read.
            if (string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(Password))
            {
                ErrorMsg = "Email or Password not Provided";
                return false;
            }
            string Host = objMailBox.Host;
            // A null Port converts to 0 rather than throwing.
            int Port = Convert.ToInt32(objMailBox.Port);
            // A null IsUseSSL means SSL is not enabled.
            bool IsUseSSL = (objMailBox.IsUseSSL != null) ? objMailBox.IsUseSSL.Value : false;
            string UserName = objMailBox.UserName;
            if (Validation.zIsNullOrEmpty(UserName)) UserName = Email;


            // As in SendMail_OLD, a malformed stored address throws here, outside the try block.
            MailAddress objMailAddress = new MailAddress(Email);

            // Timeout is in milliseconds, so 100000 allows 100 seconds per send, much shorter than
            // the value in SendMail_OLD.
            SmtpClient objSmtpClient = new SmtpClient()
            {
                Host = Host,
                Port = Port,
                EnableSsl = IsUseSSL,
                DeliveryMethod = SmtpDeliveryMethod.Network,
                UseDefaultCredentials = false, // as in SendMail_OLD: Mono throws on true
                Timeout = 100000
            };
            objSmtpClient.Credentials = new NetworkCredential(UserName, Password);// form address with password
            try { objSmtpClient.ServicePoint.MaxIdleTime = 1; } catch (NotImplementedException) { } // as in SendMail_OLD
            //in MilliSeconds //as per FAQ of MaxIdleTime also prevent 'Unable to Load the SSL error' https://accounts.google.com/DisplayUnlockCaptcha
            MailMessage objMailMessage = new MailMessage()
            {
                From = objMailAddress,
                Subject = Subject,
                Body = MailText,
                IsBodyHtml = IsBodyHtml
            };


            for (int i = 0; i < lstToEmailId.Count; i++)
            {
                if (Validation.zIsEmail(lstToEmailId[i].Replace(" ", "")))
                    objMailMessage.To.Add(new MailAddress(lstToEmailId[i].Replace(" ", "")));
            }

            // Unlike SendMail_OLD, the fallback copy to the sender for BCC and CC is skipped when
            // the owner is "334".
            string BCCEmailId = objMailBox.BCC;
            if (!Validation.zIsNullOrEmpty(BCCEmailId))
            {
                string[] strBCCEmailId = BCCEmailId.Split(new string[] { ",", " ", ";" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string strEmail in strBCCEmailId)
                {
                    if (Validation.zIsEmail(strEmail))
                        objMailMessage.Bcc.Add(new MailAddress(strEmail));
                }
            }
            else if (Validation.zIsNullOrEmpty(BCCEmailId) && ParentId != "334")//add bcc only for client not for premier
                objMailMessage.Bcc.Add(new MailAddress(Email));



            string CCEmailId = objMailBox.CC;
            if (!Validation.zIsNullOrEmpty(CCEmailId))
            {
                string[] strCCEmailId = CCEmailId.Split(new string[] { ",", " ", ";" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string strEmail in strCCEmailId)
                {
                    if (Validation.zIsEmail(strEmail))
                        objMailMessage.CC.Add(new MailAddress(strEmail));
                }
            }
            else if (Validation.zIsNullOrEmpty(CCEmailId) && ParentId != "334")//add cc only for client not for premier
                objMailMessage.CC.Add(new MailAddress(Email));

            // Caller-supplied CC addresses are added after the mailbox's own CC list, so both sets
            // receive the message; entries failing zIsEmail are dropped.
            if (lstCCEmailId != null)
            {
                for (int i = 0; i < lstCCEmailId.Count; i++)
                {
                    if (Validation.zIsEmail(lstCCEmailId[i].Replace(" ", "")))
                        objMailMessage.CC.Add(new MailAddress(lstCCEmailId[i].Replace(" ", "")));
                }
            }


            // Attachments use the same '#'-separated file paths as SendMail_OLD, again opened
            // outside the try block.
            if (!string.IsNullOrEmpty(AttachmentHASHSeparated))
            {
                string[] strFiles = AttachmentHASHSeparated.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string strFile in strFiles)
                    objMailMessage.Attachments.Add(new System.Net.Mail.Attachment(strFile));
            }

            // Failure handling matches SendMail_OLD: the exception text goes to ErrorMsg and the
            // message is disposed either way.
            try
            {
                objSmtpClient.Send(objMailMessage);
            }
            catch (Exception objExp)
            {
                ErrorMsg = "Following Error Occured: \r\n" + objExp.Message;
                objMailMessage.Dispose();
                return false;
            }
            objMailMessage.Dispose();
            return true;
        }

        /// <summary>
        /// Convenience overload that passes an empty sheet name; any sheet name the other overload
        /// writes back through ref is discarded.
        /// </summary>
        public static bool ExportToExcel(string FileName, string SavePath, DataTable objDataReader)
        {
            string SheetName = "";
            return ExportToExcel(FileName, SavePath, objDataReader, ref SheetName);
        }
    }
}
