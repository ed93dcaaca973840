/*
 * Builds Zoho web and PDF API links for a module record, assembles a daily text summary per
 * organization that can also be sent by SMS, opens envelope printing, finds envelope addresses for
 * invoices and vendor payments, and reads or writes custom fields. Both link builders apply the
 * same host rule: an organization id longer than nine characters switches the zoho.com host to
 * zoho.in. The summary method fetches bank, balance-sheet and same-day document lists through
 * GetList and uses the recursive balance-sheet summing method for loans and dues. Envelope
 * printing passes its data to a popup page, either through the session or through the query
 * string.
 */
using ZALDENO.BooksReport;
using ZALDENO.ZOHO;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Utility;

namespace ZALDENO
{
    public static partial class ZU
    {
        public static string GetZOHOLinkURL(eModule Module, string ModuleId, string OrganizationId, string SearchCriteria, eZohoApp ZohoApp = eZohoApp.ZohoBooks)
        {

            string ZBFileUrl = "https://books.zoho.com/";

            // CRM links skip the organization switch and go straight to the module tab. The
            // ModuleId and SearchCriteria suffixes below still apply to them.
            if (ZohoApp == eZohoApp.ZohoCRM)
            {
                ZBFileUrl = "https://crm.zoho.com/crm/tab/" + Module.ToString();
            }
            else
            {
                // Inventory differs from Books only by host and by an extra "inventory/" segment,
                // which goes before the module name.
                if (ZohoApp == eZohoApp.ZohoInventory)
                    ZBFileUrl = "https://inventory.zoho.com/";

                ZBFileUrl = ZBFileUrl + "switch?organization_id=" + OrganizationId + "&redirect_url=/app#/";

                if (ZohoApp == eZohoApp.ZohoInventory)
                    ZBFileUrl = ZBFileUrl + "inventory/";

                ZBFileUrl = ZBFileUrl + Module.ToString();
            }

            // An empty ModuleId leaves the link on the module list. SearchCriteria is appended
            // raw, so the caller must supply its own leading "?" or "/" if one is needed.
            if (!Validation.zIsNullOrEmpty(ModuleId))
                ZBFileUrl = ZBFileUrl + "/" + ModuleId;

            if (!Validation.zIsNullOrEmpty(SearchCriteria))
                ZBFileUrl = ZBFileUrl + SearchCriteria;

            // This runs last so it also rewrites the CRM host. A null id or one of nine characters
            // or fewer keeps zoho.com.
            if (OrganizationId != null && OrganizationId.Length > 9)
                ZBFileUrl = ZBFileUrl.Replace("zoho.com", "zoho.in");

            return ZBFileUrl;
        }

        /// <summary>
        /// Returns the Books API address that serves a record as PDF. "ModuleId" in the template is
        /// a placeholder, replaced by the path for the module. The query always keeps type=invoice,
        /// whatever the module.
        /// </summary>
        public static string GetZBPDFFileURL(eModule Module, string ModuleId, string OrganizationId, ZOHO.ZPara objZPara)
        {
            // The host swap happens before the placeholder is filled, so the record id itself is
            // never touched by the "zoho.com" replacement.
            string PDFURL = "https://books.zoho.com/api/v3/ModuleId?accept=pdf&type=invoice&organization_id=" + OrganizationId;
            if (OrganizationId != null && OrganizationId.Length > 9)
                PDFURL = PDFURL.Replace("zoho.com", "zoho.in");

            // Quotes, received payments and made payments use Books' own resource names. Example:
            // quotes with id 55 give ".../api/v3/estimates/55?accept=pdf&...".
            switch (Module)
            {
                case eModule.quotes:
                    PDFURL = PDFURL.Replace("ModuleId", "estimates/" + ModuleId);
                    break;
                case eModule.paymentsreceived:
                    PDFURL = PDFURL.Replace("ModuleId", "customerpayments/" + ModuleId);
                    break;
                case eModule.paymentsmade:
                    PDFURL = PDFURL.Replace("ModuleId", "vendorpayments/" + ModuleId);
                    break;
                case eModule.customer:
                case eModule.vendors:
                case eModule.contacts:
                    // Statement dates default to one month back through today, in CS.yyyyMMdd
                    // format. The status filter defaults to Status.Outstanding. Each value from
                    // objZPara is used only when it is not empty.
                    string StartDate = Validation.zIsNullOrEmpty(objZPara.start_date) ? DateTime.Today.AddMonths(-1).ToString(CS.yyyyMMdd) : objZPara.start_date;
                    string EndDate = Validation.zIsNullOrEmpty(objZPara.end_date) ? DateTime.Today.ToString(CS.yyyyMMdd) : objZPara.end_date;
                    string Filterby = Validation.zIsNullOrEmpty(objZPara.filter_by) ? "Status.Outstanding" : objZPara.filter_by;

                    // Vendors get a vendor statement. Customer and contacts both use the customers
                    // path. The date and filter values are appended after the organization id.
                    PDFURL = PDFURL.Replace("ModuleId", (Module == eModule.vendors ? "vendors/" : "customers/") + ModuleId + "/statements") + "&from_date=" + StartDate + "&to_date=" + EndDate + "&filter_by=" + Filterby;
                    break;
                default:
                    // Every other module uses its enum name as the resource path, for example
                    // invoices/123.
                    PDFURL = PDFURL.Replace("ModuleId", Module.ToString() + "/" + ModuleId);
                    break;
            }

            return PDFURL;
        }

        /// <summary>
        /// Tidies addresses joined with fixed separators when some parts are blank. Example:
        /// "Street, " + "" + ",&lt;/br&gt;City" gives "Street, ,&lt;/br&gt;City". Removing " ,"
        /// makes "Street,,&lt;/br&gt;City", and removing ",," makes "Street,&lt;/br&gt;City".
        /// </summary>
        public static string SetCorrectAddress(this string Address)
        {
            // Each Replace is a single left-to-right pass, so three commas in a row end up as two.
            return Address.Replace(" ,", ",").Replace(",,", ",");
        }

        /// <summary>
        /// Builds one text block per organization stored for the client and returns them joined by
        /// dashed separators. When SendSMS is true, each block is also texted to that
        /// organization's AdminMobile numbers. Client id 102 gets a reduced block: no bank or loan
        /// lines, only the receivable due, and only today's invoices.
        /// </summary>
        public static string SendOutstandingSMS(int ClientId, bool SendSMS)
        {
            string Message = string.Empty;
            // One Books token is fetched up front and reused for every API call in the loop.
            string strAccessToken = GetAuthToken(eZohoApp.ZohoBooks, ClientId);

            // A client with no organization rows gets the fixed reply below, and no API calls are
            // made.
            List<ZohoOrganization> lstPrimaryOrg = DX.SelectList<ZohoOrganization>(new ZohoOrganization() { ClientId = ClientId });

            if (lstPrimaryOrg.Count > 0)
            {
                int TotalBankBal = 0;
                int TotalBalDiff = 0;
                int TotalDebit = 0;
                int TotalCredit = 0;
                int TotalInvoice = 0;
                int TotalBill = 0;
                int TotalRecPayment = 0;
                int TotalBillPayment = 0;
                int TotalAmtInvoice = 0;
                int TotalAmtBill = 0;
                int TotalAmtRecPayment = 0;
                int TotalAmtBillPayment = 0;

                // Upper-case totals add up across organizations. The lower-case counters restart
                // for each organization and feed its BANK and BAL lines.
                foreach (ZohoOrganization objOrg in lstPrimaryOrg)
                {
                    int totalBankBal = 0;
                    int balDiff = 0;
                    int Debit = 0;
                    int Credit = 0;

                    string PrimaryMessage = "Outstanding: " + DateTime.Today.ToString("dd-MM");
                    PrimaryMessage = PrimaryMessage + "\n" + objOrg.OrganizationName;
                    PrimaryMessage = PrimaryMessage + "\n";

                    // Only active bank accounts are listed. The filter object is not reused for
                    // the balance sheet call.
                    ZPara objZPara = new ZPara() { filter_by = "Status.Active" };
                    if (ClientId != 102)
                    {
                        // Bank lines are skipped for client 102. For everyone else, each account's
                        // transactions are fetched separately, with the request sorted on date in
                        // "D" order.
                        List<BankAccount> BankAccounts = GetList<BankAccountList>(objZPara, objOrg.OrganizationId, false, string.Empty, strAccessToken, 0, 5000).bankaccounts;
                        foreach (BankAccount acc in BankAccounts)
                        {
                            ZPara objZParaBank = new ZPara() { account_id = acc.account_id, sort_column = "date", sort_order = "D" };
                            List<BankTransaction> lstBankTran = GetList<BankTransactionList>(objZParaBank, objOrg.OrganizationId, false, string.Empty, strAccessToken, 1, 5000).banktransactions;
                            {
                                // An account with no transactions adds no line, and its balance is
                                // left out of balDiff as well.
                                if (lstBankTran.Count > 0)
                                {
                                    // Both bounds are today, so only transactions dated today
                                    // count. Credits are summed into Debit_C and debits into
                                    // Debit_D.
                                    List<BankTransaction> lstDebit_Credit = lstBankTran.Where(o => Convert.ToDateTime(o.date) >= DateTime.Today && Convert.ToDateTime(o.date) <= DateTime.Today).ToList();
                                    int Debit_D = 0;
                                    int Debit_C = 0;
                                    foreach (BankTransaction tran in lstDebit_Credit)
                                    {
                                        if (tran.debit_or_credit.ToLower() == "debit")
                                            Debit_D = Debit_D + Validation.zToIntVal(tran.amount);
                                        else
                                            Debit_C = Debit_C + Validation.zToIntVal(tran.amount);
                                    }

                                    // Transactions before today. The first one in the returned
                                    // order supplies the running balance carried into today.
                                    List<BankTransaction> lstDate = lstBankTran.Where(o => Convert.ToDateTime(o.date) < DateTime.Today).ToList();

                                    PrimaryMessage = PrimaryMessage + "\n" + acc.account_name.Replace(" ", "") + "\n";

                                    // Example with 1000 carried in, 200 of credits, 50 of debits
                                    // and a balance of 850: the line reads "1000-200+50 =850".
                                    // With no movement today, only the balance is shown.
                                    if (Debit_C > 0 || Debit_D > 0)
                                    {
                                        if (lstDate.Count > 0) PrimaryMessage = PrimaryMessage + Validation.zToIntVal(lstDate[0].running_balance);

                                        if (Debit_C > 0) PrimaryMessage = PrimaryMessage + "-" + Debit_C;
                                        if (Debit_D > 0) PrimaryMessage = PrimaryMessage + "+" + Debit_D;

                                        PrimaryMessage = PrimaryMessage + " =" + Validation.zToIntVal(acc.balance);
                                    }
                                    else
                                    {
                                        PrimaryMessage = PrimaryMessage + Validation.zToIntVal(acc.balance);
                                    }

                                    // The carried-in balance counts as zero when there is no
                                    // earlier transaction. balDiff adds the current balance of
                                    // each listed account.
                                    totalBankBal = totalBankBal + (lstDate.Count > 0 ? Validation.zToIntVal(lstDate[0].running_balance) : 0);
                                    Debit = Debit + Debit_D;
                                    Credit = Credit + Debit_C;
                                    balDiff = balDiff + Validation.zToIntVal(acc.balance);


                                    TotalBankBal = TotalBankBal + (lstDate.Count > 0 ? Validation.zToIntVal(lstDate[0].running_balance) : 0);
                                    TotalDebit = TotalDebit + Debit_D;
                                    TotalCredit = TotalCredit + Debit_C;
                                    TotalBalDiff = TotalBalDiff + Validation.zToIntVal(acc.balance);
                                }
                            }
                        }

                        // The BANK line follows the same pattern as the per-account lines, but
                        // uses the summed values. A zero carried-in total is simply left out.
                        PrimaryMessage = PrimaryMessage + "\n\nBANK:";
                        if (Credit > 0 || Debit > 0)
                        {
                            if (totalBankBal != 0) PrimaryMessage = PrimaryMessage + totalBankBal;

                            if (Credit > 0) PrimaryMessage = PrimaryMessage + "-" + Credit;
                            if (Debit > 0) PrimaryMessage = PrimaryMessage + "+" + Debit;

                            PrimaryMessage = PrimaryMessage + " =" + balDiff;
                        }
                        else
                        {
                            PrimaryMessage = PrimaryMessage + balDiff;
                        }

                        PrimaryMessage = PrimaryMessage + "\n";
                    }

                    double LoanTo = 0;
                    double LoanFrom = 0;
                    // The balance sheet is fetched for every client, because the receivable Due
                    // below needs it even for client 102.
                    List<AccountTransaction> lstAccountTransaction = GetList<BalanceSheetList>(new ZPara(), objOrg.OrganizationId, false, string.Empty, strAccessToken, 0, 5000).balance_sheet;

                    if (ClientId != 102)
                    {
                        // Loan accounts are found by case-insensitive name containment. The
                        // trailing space in each search text is part of the match.
                        GetTotalAmountFromBalanceSheet(lstAccountTransaction, "Loan To ", ref LoanTo);
                        GetTotalAmountFromBalanceSheet(lstAccountTransaction, "Loan From ", ref LoanFrom);

                        // Example: loans given of 5000 and taken of 2000 print "Loan:5000-2000
                        // =3000". If only one side is non-zero, only that figure is printed.
                        if (LoanTo > 0 || LoanFrom > 0)
                        {
                            PrimaryMessage = PrimaryMessage + "Loan:";
                            if (LoanTo > 0 && LoanFrom == 0)
                                PrimaryMessage = PrimaryMessage + LoanTo;
                            else if (LoanFrom > 0 && LoanTo == 0)
                                PrimaryMessage = PrimaryMessage + LoanFrom;
                            else if (LoanFrom > 0 && LoanTo > 0)
                                PrimaryMessage = PrimaryMessage + LoanTo + "-" + LoanFrom + " =" + (LoanTo - LoanFrom);

                            PrimaryMessage = PrimaryMessage + "\n";
                        }
                    }

                    // Receivables are summed for every client. Payables are summed only inside the
                    // next branch.
                    double ZBDue = 0;
                    GetTotalAmountFromBalanceSheet(lstAccountTransaction, "Accounts Receivable", ref ZBDue);
                    if (ClientId != 102)
                    {
                        double ZBDueCust = 0;
                        GetTotalAmountFromBalanceSheet(lstAccountTransaction, "Accounts Payable", ref ZBDueCust);

                        if (ZBDue > 0 || ZBDueCust > 0)
                        {
                            PrimaryMessage = PrimaryMessage + "Due:";
                            if (ZBDue > 0 && ZBDueCust == 0)
                                PrimaryMessage = PrimaryMessage + ZBDue;
                            else if (ZBDueCust > 0 && ZBDue == 0)
                                PrimaryMessage = PrimaryMessage + ZBDueCust;
                            else if (ZBDueCust > 0 && ZBDue > 0)
                                PrimaryMessage = PrimaryMessage + ZBDue + "-" + ZBDueCust + " =" + (ZBDue - ZBDueCust);

                            PrimaryMessage = PrimaryMessage + "\n";
                        }

                        // Example: bank 850, loan 5000-2000, receivable 4000 and payable 1500 give
                        // BAL:6350. The bank and loan parts are zero when they were not printed.
                        PrimaryMessage = PrimaryMessage + "BAL:" + (balDiff + LoanTo - LoanFrom + ZBDue - ZBDueCust);

                        PrimaryMessage = PrimaryMessage + "\n\n";
                    }
                    else
                    {
                        // Client 102 always gets a Due line, even when the value is zero, and no
                        // BAL line.
                        PrimaryMessage = PrimaryMessage + "Due:";
                        PrimaryMessage = PrimaryMessage + ZBDue;

                        PrimaryMessage = PrimaryMessage + "\n";
                    }


                    // Both date bounds are today, so each document list below covers today's
                    // documents only.
                    ZPara objZPara2 = new ZPara() { date_start = DateTime.Today.ToString("yyyy-MM-dd"), date_end = DateTime.Today.ToString("yyyy-MM-dd") };

                    // Each document line reads "label:amount/count", for example "Inv:12000/3".
                    // Lines with no documents are left out.
                    List<Invoice> lstInvoices = GetList<InvoicesList>(objZPara2, objOrg.OrganizationId, false, string.Empty, strAccessToken, 1, 5000).invoices;
                    if (lstInvoices.Count > 0)
                    {
                        double amount = lstInvoices.Sum(o => o.total);

                        PrimaryMessage = PrimaryMessage + "Inv:" + Validation.zToIntVal(amount) + "/" + lstInvoices.Count + "\n";
                        TotalInvoice = TotalInvoice + lstInvoices.Count;
                        TotalAmtInvoice = TotalAmtInvoice + Validation.zToIntVal(amount);
                    }
                    // Bills, payments, expenses, estimates and sales orders appear only for
                    // clients other than 102. Estimates and sales orders are printed but not added
                    // to any running total.
                    if (ClientId != 102)
                    {
                        List<Bill> lstBills = GetList<BillList>(objZPara2, objOrg.OrganizationId, false, string.Empty, strAccessToken, 1, 5000).bills;
                        if (lstBills.Count > 0)
                        {
                            double amount = lstBills.Sum(o => o.total);

                            PrimaryMessage = PrimaryMessage + "Bill:" + Validation.zToIntVal(amount) + "/" + lstBills.Count + "\n";
                            TotalBill = TotalBill + lstBills.Count;
                            TotalAmtBill = TotalAmtBill + Validation.zToIntVal(amount);
                        }

                        List<CustomerPayment> lstCustPayment = GetList<CustomerPaymentList>(objZPara2, objOrg.OrganizationId, false, string.Empty, strAccessToken, 1, 5000).customerpayments;
                        if (lstCustPayment.Count > 0)
                        {
                            double amount = lstCustPayment.Sum(o => o.amount);

                            PrimaryMessage = PrimaryMessage + "Rec:" + Validation.zToIntVal(amount) + "/" + lstCustPayment.Count + "\n";
                            TotalRecPayment = TotalRecPayment + lstCustPayment.Count;
                            TotalAmtRecPayment = TotalAmtRecPayment + Validation.zToIntVal(amount);
                        }

                        List<VendorPayment> lstVendPayment = GetList<VendorPaymentList>(objZPara2, objOrg.OrganizationId, false, string.Empty, strAccessToken, 0, 5000).vendorpayments;
                        if (lstVendPayment.Count > 0)
                        {
                            double amount = lstVendPayment.Sum(o => o.amount);

                            PrimaryMessage = PrimaryMessage + "Paid:" + Validation.zToIntVal(amount) + "/" + lstVendPayment.Count + "\n";
                            TotalBillPayment = TotalBillPayment + lstVendPayment.Count;
                            TotalAmtBillPayment = TotalAmtBillPayment + Validation.zToIntVal(amount);
                        }

                        List<Expense> lstExpense = GetList<ExpenseList>(objZPara2, objOrg.OrganizationId, false, string.Empty, strAccessToken, 0, 5000).expenses;
                        if (lstExpense.Count > 0)
                        {
                            double amount = lstExpense.Sum(o => o.total);

                            PrimaryMessage = PrimaryMessage + "Exp:" + Validation.zToIntVal(amount) + "/" + lstExpense.Count + "\n";
                            TotalBillPayment = TotalBillPayment + lstExpense.Count;
                            TotalAmtBillPayment = TotalAmtBillPayment + Validation.zToIntVal(amount);
                        }

                        List<Estimate> lstEstimate = GetList<EstimateList>(objZPara2, objOrg.OrganizationId, false, string.Empty, strAccessToken, 0, 5000).estimates;
                        if (lstEstimate.Count > 0)
                        {
                            double amount = lstEstimate.Sum(o => o.total);
                            PrimaryMessage = PrimaryMessage + "Estimate:" + Validation.zToIntVal(amount) + "/" + lstEstimate.Count + "\n";
                        }


                        List<Salesorder> lstSalesOrder = GetList<SalesorderList>(objZPara2, objOrg.OrganizationId, false, string.Empty, strAccessToken, 0, 5000).salesorders;
                        if (lstSalesOrder.Count > 0)
                        {
                            double amount = lstSalesOrder.Sum(o => o.total);
                            PrimaryMessage = PrimaryMessage + "SO:" + Validation.zToIntVal(amount) + "/" + lstSalesOrder.Count + "\n";
                        }
                    }

                    // Fetches the organization from Zoho to read its custom fields. Numbers go
                    // into a one-column table with spaces removed, and that table is what SendSMS
                    // receives.
                    if (SendSMS)
                    {
                        ZALDENO.ZOHO.Organization org = Get<ZALDENO.ZOHO.Organization>(objOrg.OrganizationId, objOrg.OrganizationId, false, string.Empty, strAccessToken);
                        // This takes the first custom field labelled "AdminMobile" and splits it
                        // on commas. If the organisation has no such field, or it has no value,
                        // no SMS is sent for this organisation.
                        CustomField cfMobile = org.custom_fields == null ? null : org.custom_fields.FirstOrDefault(o => o.label == "AdminMobile");
                        string[] puser = cfMobile == null || cfMobile.value == null || Validation.zIsNullOrEmpty(cfMobile.value.ToString()) ? new string[0] : cfMobile.value.ToString().Split(',');
                        DataTable dtnum = new DataTable(); dtnum.Columns.Add(CS.ContactText);

                        foreach (string num in puser)
                            dtnum.Rows.Add(num.Replace(" ", ""));

                        if (puser.Length > 0)
                            SMSUtilities.SendSMS(dtnum, CS.ContactText, PrimaryMessage, ClientId, eSMSTreatment.Direct);
                    }

                    // The block is added to the return value whether or not an SMS was sent.
                    Message = Message + PrimaryMessage + "\n\n---------------------------------------------\n\n";
                }

                return Message;
            }
            else
            {
                return "No Organization Found";
            }
        }

        /// <summary>
        /// Walks the balance-sheet tree depth-first. It adds the total of every node whose name
        /// contains AccNameContaint (case-insensitive) to the ref value, converting each total with
        /// zToIntVal. The method never resets the value, so the caller sets the starting amount. A
        /// matching parent and a matching child are both added.
        /// </summary>
        public static void GetTotalAmountFromBalanceSheet(List<AccountTransaction> lstAccountTransaction, string AccNameContaint, ref double LoanTo)
        {
            foreach (AccountTransaction varChild in lstAccountTransaction)
            {
                if (!Validation.zIsNullOrEmpty(varChild.name))
                    if (varChild.name.ToLower().Contains(AccNameContaint.ToLower()))
                        LoanTo = LoanTo + Validation.zToIntVal(varChild.total);

                // Child lists are searched recursively, so matches are found at any depth of the
                // balance sheet.
                if (varChild.account_transactions != null)
                    GetTotalAmountFromBalanceSheet(varChild.account_transactions, AccNameContaint, ref LoanTo);
            }
        }

        /// <summary>
        /// Opens an envelope print page in a new window through a startup script, which calls
        /// OpenNewWindow on the client. Client ids 353 and 92 get their data built here and put in
        /// the session. Every other client gets a page that is passed the ids in its query string.
        /// </summary>
        public static void PrintEnvelope(string ContactId, string OrganizationId, string Source)
        {
            if (BU.GetClientId() == 353 || BU.GetClientId() == 92)
            {
                // The contact comes from Zoho, but the organization is read from the local
                // database.
                ZALDENO.ZOHO.Contact contact = Get<ZALDENO.ZOHO.Contact>(ContactId, OrganizationId, false, Source);
                ZALDENO.ZOHO.Organization org = GetOrganizationFromLocalDB(OrganizationId, BU.GetClientId());

                // The full addresses use "</br>" as an HTML line break and are tidied by
                // SetCorrectAddress, so blank parts do not leave stray commas.
                Envelope objE = new Envelope()
                {
                    ContcatAddress1 = contact.billing_address.address,
                    ContcatAddress2 = contact.billing_address.street2,
                    City = contact.billing_address.city,
                    Pincode = contact.billing_address.zip,
                    State = contact.billing_address.state,
                    Country = contact.billing_address.country,

                    ContcatFullAddress = (contact.billing_address.address + ", " + contact.billing_address.street2 + ",</br>" + contact.billing_address.city + "-" + contact.billing_address.zip + ", " + contact.billing_address.state + ", " + contact.billing_address.country).SetCorrectAddress(),

                    ContcatPerson = contact.first_name + " " + contact.last_name,
                    ContcatName = contact.contact_name,
                    ContcatPhone = contact.phone,
                    ContactMobile = contact.mobile,
                    OrgMobile = org.phone,
                    OrgName = org.name,
                    OrgAddress = (org.address.street_address1 + ", " + org.address.street_address2 + ",</br>" + org.address.city + "-" + org.address.zip + ", " + org.address.state + ", " + org.address.country).SetCorrectAddress(),
                    OrgEmail = org.email,
                    OrgWebSite = org.website,
                };

                // The first contact person's mobile wins over the contact's own mobile. If that
                // mobile is empty, the person's phone is used instead.
                if (contact.contact_persons.Count > 0)
                    objE.ContactMobile = !Validation.zIsNullOrEmpty(contact.contact_persons[0].mobile) ? contact.contact_persons[0].mobile : contact.contact_persons[0].phone;

                // The session key "objEnvelope" is how ZBPrintEnvelopeElveTia.aspx receives the
                // data, so both names must stay in step.
                HttpContext.Current.Session["objEnvelope"] = objE;
                ScriptManager.RegisterStartupScript(HttpContext.Current.Handler as Page, typeof(Page), "OpenWindow", "OpenNewWindow('ZBPrintEnvelopeElveTia.aspx');", true);
            }
            else
            {
                string url = "ZBPrintEnvelope.aspx?ContactId=" + ContactId + "&OrganizationId=" + OrganizationId;
                // For this one organization id, the page is also told to use the primary contact,
                // through the CS.IsPrimaryContact flag.
                if (OrganizationId == 723249718.ToString())
                    url = url + "&" + CS.IsPrimaryContact + "=true";

                ScriptManager.RegisterStartupScript(HttpContext.Current.Handler as Page, typeof(Page), "OpenWindow", "OpenNewWindow('" + url + "');", true);
            }
        }

        /// <summary>
        /// Has two modes. With IsGetModuleDetail true, it adds a row to dtModuleDetail and fills it
        /// from the record. Otherwise it sets ContactId, the caption, and the bill and ship address
        /// ids used for an envelope. Only invoices and paymentsmade are handled. For other modules,
        /// the ref values keep what the caller passed in.
        /// </summary>
        public static void GetModuleWiseAddressForEnvelop(bool IsGetModuleDetail, eModule Module, string ModuleId, string OrgId, int? ClientId, ref DataTable dtModuleDetail, ref string ContactId, ref string BillAddressId, ref string ShippAddressId, ref string StrCaptionDetail, ref List<Address> lstAddress)
        {
            bool isbill = false;
            bool isship = false;
            Address objAddBill = new Address();
            Address objAddShip = new Address();

            switch (Module)
            {
                case eModule.invoices:
                    Invoice objInvPDF = Get<Invoice>(ModuleId, OrgId, false, "ZBEnvelopAddress", string.Empty, eZohoApp.ZohoBooks, true, ClientId);
                    // A record fetched with an error message changes nothing, and ContactId stays
                    // as passed. The later address lookup then runs only if the caller supplied a
                    // ContactId.
                    if (Validation.zIsNullOrEmpty(objInvPDF.ErrorMessage))
                    {
                        ContactId = objInvPDF.customer_id;
                        if (IsGetModuleDetail)
                        {
                            // A blank row is added first, and the enum description with "_"
                            // becomes the column prefix given to ObjToDatatable.
                            dtModuleDetail.Rows.Add();
                            string tags = string.Empty;
                            string Prefix = BU.GetEnumDescriptionValue(Module, 2) + "_";
                            ObjToDatatable(objInvPDF, Prefix, ref dtModuleDetail, ref tags);
                        }
                        else
                        {
                            // Invoices carry copies of the addresses rather than ids. These copies
                            // are kept so they can be matched against the contact's address list
                            // below.
                            if (objInvPDF.billing_address != null)
                            {
                                isbill = true;
                                objAddBill = objInvPDF.billing_address;
                            }

                            if (objInvPDF.shipping_address != null)
                            {
                                isship = true;
                                objAddShip = objInvPDF.shipping_address;
                            }

                            // The caption is HTML, with bold labels, and shows the party and the
                            // document number.
                            StrCaptionDetail = "<b>Customer:</b> " + objInvPDF.customer_name + ", <b>Invoice#:</b> " + objInvPDF.invoice_number;
                        }
                    }
                    break;
                case eModule.paymentsmade:
                    VendorPayment objPayBillPDF = Get<VendorPayment>(ModuleId, OrgId, false, "ZBEnvelopAddress", string.Empty, eZohoApp.ZohoBooks, true, ClientId);
                    if (Validation.zIsNullOrEmpty(objPayBillPDF.ErrorMessage))
                    {
                        ContactId = objPayBillPDF.vendor_id;
                        if (IsGetModuleDetail)
                        {
                            dtModuleDetail.Rows.Add();
                            string tags = string.Empty;
                            string Prefix = BU.GetEnumDescriptionValue(Module, 2) + "_";
                            ObjToDatatable(objPayBillPDF, Prefix, ref dtModuleDetail, ref tags);
                        }
                        else
                        {
                            // Vendor payments have no address copies, so the ids are taken
                            // directly from the vendor contact. isbill and isship stay false, and
                            // the matching below is skipped.
                            Contact con = Get<Contact>(ContactId, OrgId, false, "ZBEnvelopAddress", string.Empty, eZohoApp.ZohoBooks, true, ClientId);

                            if (con.billing_address != null)
                                if (!Validation.zIsNullOrEmpty(con.billing_address.address_id))
                                    BillAddressId = con.billing_address.address_id;

                            if (con.shipping_address != null)
                                if (!Validation.zIsNullOrEmpty(con.shipping_address.address_id))
                                    ShippAddressId = con.shipping_address.address_id;

                        StrCaptionDetail = "<b>Vendor:</b> " + objPayBillPDF.vendor_name + ", <b>Payments Made#:</b> " + objPayBillPDF.payment_number;
                        }
                    }
                    break;
            }

            // In address mode, the contact's full address list is fetched. It replaces lstAddress
            // only when the list is not empty.
            if (!IsGetModuleDetail)
                if (!Validation.zIsNullOrEmpty(ContactId))
                {
                    ContactAddresses objContAdd = Get<ContactAddresses>(ContactId, OrgId, false, "ZBEnvelopAddress", string.Empty, eZohoApp.ZohoBooks, true, ClientId);

                    if (objContAdd.addresses.Count > 0) lstAddress = objContAdd.addresses;

                    if (isbill)
                    {
                        Address objAdd = objAddBill;
                        // A match needs all nine fields to be equal exactly, with null matching
                        // only null. The first match supplies the id. When there is no match,
                        // BillAddressId keeps its earlier value.
                        List<Address> lstAdd = lstAddress.Where(o => o.attention == objAdd.attention
                                                         && o.address == objAdd.address
                                                         && o.street2 == objAdd.street2
                                                         && o.city == objAdd.city
                                                         && o.zip == objAdd.zip
                                                         && o.state == objAdd.state
                                                         && o.country == objAdd.country
                                                         && o.phone == objAdd.phone
                                                         && o.fax == objAdd.fax).ToList();
                        if (lstAdd.Count > 0) BillAddressId = lstAdd[0].address_id;
                    }

                    if (isship)
                    {
                        Address objAdd = objAddShip;
                        List<Address> lstAdd = lstAddress.Where(o => o.attention == objAdd.attention
                                                         && o.address == objAdd.address
                                                         && o.street2 == objAdd.street2
                                                         && o.city == objAdd.city
                                                         && o.zip == objAdd.zip
                                                         && o.state == objAdd.state
                                                         && o.country == objAdd.country
                                                         && o.phone == objAdd.phone
                                                         && o.fax == objAdd.fax).ToList();

                        if (lstAdd.Count > 0) ShippAddressId = lstAdd[0].address_id;
                    }
                }
        }

        /// <summary>
        /// Maps a Zoho field name to the caption constant in CS. The invoice, credit note and bill
        /// numbers share CS.Number. Any name not listed comes back unchanged, so "discount" stays
        /// "discount".
        /// </summary>
        public static string toTalreviaCaption(this string ZohoCaption)
        {
            switch (ZohoCaption)
            {
                case "customer_name": return CS.Party;
                case "invoice_number":
                case "creditnote_number":
                case "bill_number": return CS.Number;
                case "date": return CS.Date;
                case "total": return CS.Total;
                case "adjustment": return CS.Adjustment;
                case "sub_total": return CS.SubTotal;
                case "tax_total": return CS.TaxTotal;
                case "name": return CS.Item;
                case "description": return CS.Desc;
                case "rate": return CS.Rate;
                case "quantity": return CS.Qty;
                case "unit": return CS.Unit;
                case "item_total": return CS.ItemTotal;
                case "amount": return CS.Amount;
                default: return ZohoCaption;
            }
        }

        /// <summary>
        /// Returns a custom field's value as text. It looks up by label first and falls back to
        /// placeholder. Any failure, such as no match, a null value or a null list, is caught, so
        /// the result is "" rather than an exception.
        /// </summary>
        public static string GetCustomFieldValue(List<CustomField> lstCustomFields, string LabelOrPlaceholder)
        {
            string strVal = "";
            try
            {
                // The first field with this label is used. If it is missing or its value is null,
                // the exception moves the lookup to the placeholder.
                strVal = lstCustomFields.Where(o => o.label == LabelOrPlaceholder).ToList()[0].value.ToString();
            }
            catch
            {
                try
                {
                    strVal = lstCustomFields.Where(o => o.placeholder == LabelOrPlaceholder).ToList()[0].value.ToString();
                }
                catch { }
            }

            // When the raw value comes back empty, the formatted value of the first placeholder
            // match is tried. This also happens when the label match held an empty value.
            if (Validation.zIsNullOrEmpty(strVal))
            {
                try
                {
                    strVal = lstCustomFields.Where(o => o.placeholder == LabelOrPlaceholder).ToList()[0].value_formatted.ToString();
                }
                catch { }
            }

            return strVal;
        }


        /// <summary>
        /// Returns lstvalues of the first field with this label. With no match or a null list, the
        /// caught exception yields an empty list.
        /// </summary>
        public static List<string> GetCustomFildlstValue(List<CustomField> lstCustomFields, string FildName)
        {
            List<string> lststrVal;
            try
            {
                lststrVal = lstCustomFields.Where(o => o.label == FildName).ToList()[0].lstvalues;
            }
            catch { lststrVal = new List<string>(); }
            return lststrVal;
        }

        /// <summary>
        /// Updates or adds a custom field and returns the list. A null list becomes a new one,
        /// which callers must take from the return value.
        /// </summary>
        public static List<CustomField> SetCustomFieldValue(List<CustomField> lstCustomFields, string FieldName, string FieldValue)
        {
            if (lstCustomFields == null)
                lstCustomFields = new List<CustomField>();

            // A name can match either the label or the placeholder. Only the first match is
            // updated, and any later duplicates are left as they are.
            List<CustomField> lst = lstCustomFields.Where(o => o.label == FieldName || o.placeholder == FieldName).ToList();
            if (lst.Count > 0)
            {
                lst[0].value = FieldValue;
            }
            else
            {
                // A new field is stored under placeholder when its name starts with "cf_" (any
                // case), and under label otherwise. Example: "cf_region" sets the placeholder and
                // "Region" sets the label.
                lstCustomFields.Add(new CustomField() { label = FieldName.ToLower().StartsWith("cf_") ? null : FieldName, placeholder = !FieldName.ToLower().StartsWith("cf_") ? null : FieldName, value = FieldValue });
            }

            return lstCustomFields;
        }

        /// <summary>
        /// Flattens each item into its own row by calling ObjToDatatable on the same table. Tags is
        /// shared across all items. An empty list returns a table with no rows and no columns.
        /// </summary>
        public static DataTable ListToDatatable<T>(List<T> lstInput, string Prefix, ref string Tags)
        {
            DataTable dtInput = new DataTable();
            for (int i = 0; i < lstInput.Count; i++)
            {
                dtInput.Rows.Add();
                ObjToDatatable(lstInput[i], Prefix, ref dtInput, ref Tags);
            }
            return dtInput;
        }

    }
}
