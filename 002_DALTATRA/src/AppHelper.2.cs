/*
 * Turns one source record, fetched by id through ZALDENO.ZU.Get, into a single ZALDENO.Tally
 * voucher wrapped in an "Import Data" envelope. The record is read reflectively through
 * GetProperty and Getobject, and the voucher kind picks one of three builders: a payment builder,
 * a journal builder for journals, expenses and bank transactions, or a sales and purchase builder
 * with inventory, tax, discount, TDS/TCS, shipping and round-off entries. When IsExportToTally is
 * set, the envelope is sent with UpsertTally. On known error texts it creates the missing contact,
 * ledger or item and calls itself again, retries a duplicate bill number, or corrects a small
 * totals difference through the round-off ledger. Otherwise the message is appended to the shared
 * EnvExportToXml envelope for later export. Static settings (ZohoApp, LoginClientId, the
 * ZBtoTally* options, lstUpdateContactList) are read here and must be set before the call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Text.RegularExpressions;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using Utility;
using System.Reflection;

namespace DALTATRA
{
    public partial class AppHelper
    {
        /// <summary>
        /// Returns IsSuccess false with LINEERROR on any fetch or lookup failure. In export mode it
        /// returns the target's upsert response, possibly from a recursive rebuild. In queue mode
        /// it returns a bare success once the message is appended. objCreatedTrans is used only to
        /// look up an existing GUID for the voucher.
        /// </summary>
        public static ZALDENO.Tally.RESPONSE GetTallyVoucher(string OrgId,string AuthToken,string ZBVoucherId,ZALDENO.Tally.ENVELOPE objCreatedTrans,ZALDENO.eVoucherType VoucherType)
        {
            // Holds exactly one message, the voucher built below; it ends up either in the new
            // envelope or appended to EnvExportToXml.
            List<ZALDENO.Tally.TALLYMESSAGE> lstTALLYMESSAGE = new List<ZALDENO.Tally.TALLYMESSAGE>();
            // At most one of these flags is true. For a VoucherType outside these ten values, no
            // record is fetched and dtls stays a bare object.
            bool isCustomer = (VoucherType == ZALDENO.eVoucherType.Invoice);
            bool isVendor = (VoucherType == ZALDENO.eVoucherType.Bill);
            bool isCustomerPayment = (VoucherType == ZALDENO.eVoucherType.CustomerPayment);
            bool isVendorPayment = (VoucherType == ZALDENO.eVoucherType.VendorPayment);
            bool isCreditNote = (VoucherType == ZALDENO.eVoucherType.CreditNotes);
            bool isVendorCredit = (VoucherType == ZALDENO.eVoucherType.VendorCredit);
            bool isDebitNote = (VoucherType == ZALDENO.eVoucherType.DebitNote);
            bool isJournal = (VoucherType == ZALDENO.eVoucherType.Journal);
            bool isExpense = (VoucherType == ZALDENO.eVoucherType.Expense);
            bool isBankTransaction = (VoucherType == ZALDENO.eVoucherType.BankTransaction);
            object dtls = new object();
            // Debit notes are fetched as Invoice records. Journals, expenses and bank transactions
            // ignore the passed AuthToken and app and use the Books org token from GetOrgAuthToken
            // instead.
            if (isCustomer || isDebitNote) { dtls = ZALDENO.ZU.Get<ZALDENO.ZOHO.Invoice>(ZBVoucherId, OrgId, false, "", AuthToken, ZohoApp, true, LoginClientId); }
            else if (isVendor) { dtls = ZALDENO.ZU.Get<ZALDENO.ZOHO.Bill>(ZBVoucherId, OrgId, false, "", AuthToken, ZohoApp, true, LoginClientId); }
            else if (isCustomerPayment) { dtls = ZALDENO.ZU.Get<ZALDENO.ZOHO.CustomerPayment>(ZBVoucherId, OrgId, false, "", AuthToken, ZohoApp, true, LoginClientId); }
            else if (isVendorPayment) { dtls = ZALDENO.ZU.Get<ZALDENO.ZOHO.VendorPayment>(ZBVoucherId, OrgId, false, "", AuthToken, ZohoApp, true, LoginClientId); }
            else if (isCreditNote) { dtls = ZALDENO.ZU.Get<ZALDENO.ZOHO.CreditNote>(ZBVoucherId, OrgId, false, "", AuthToken, ZohoApp, true, LoginClientId); }
            else if (isVendorCredit) { dtls = ZALDENO.ZU.Get<ZALDENO.ZOHO.VendorCredit>(ZBVoucherId, OrgId, false, "", AuthToken, ZohoApp, true, LoginClientId); }
            else if (isJournal) { dtls = ZALDENO.ZU.Get<ZALDENO.ZOHO.Journal>(ZBVoucherId, OrgId, false, "", GetOrgAuthToken(ZALDENO.eZohoApp.Books), ZALDENO.eZohoApp.Books, true, LoginClientId); }
            else if (isExpense) { dtls = ZALDENO.ZU.Get<ZALDENO.ZOHO.Expense>(ZBVoucherId, OrgId, false, "", GetOrgAuthToken(ZALDENO.eZohoApp.Books), ZALDENO.eZohoApp.Books, true, LoginClientId); }
            else if (isBankTransaction) { dtls = ZALDENO.ZU.Get<ZALDENO.ZOHO.BankTransaction>(ZBVoucherId, OrgId, false, "", GetOrgAuthToken(ZALDENO.eZohoApp.Books), ZALDENO.eZohoApp.Books, true, LoginClientId); }
            // The fetched record reports failure through its ErrorMessage member rather than by
            // throwing. If reading that member throws, the exception text itself becomes the error
            // returned.
            object ErrorMessage = "";
            try { ErrorMessage = Getobject(dtls, "ErrorMessage"); } catch (Exception ex) { ErrorMessage = ex.Message; }
            if (!Utility.Validation.zIsNullOrEmpty(ErrorMessage)) { return new ZALDENO.Tally.RESPONSE() { IsSuccess = false, LINEERROR = ErrorMessage.ToString() }; }

            // tVType is the kind the target sees. Bank transactions become Journal. Expenses
            // become VendorPayment when ZBtoTallyExpenseAs is Payment and Journal otherwise. It
            // drives the voucher type name and the GUID lookup, while VoucherType still selects
            // the builder below.
            ZALDENO.eVoucherType tVType = VoucherType;
            if (isBankTransaction) { tVType = ZALDENO.eVoucherType.Journal; } else if (isExpense) { tVType = (ZBtoTallyExpenseAs == ZALDENO.eZBtoTallyExpenseAs.Payment ? ZALDENO.eVoucherType.VendorPayment : ZALDENO.eVoucherType.Journal); }
            string vouchertypename = ZALDENO.BU.GetDescription(tVType);
            // isdrop marks the customer side (invoice, customer payment, credit note, debit note).
            // It selects customer versus vendor fields, place versus source of supply, sales
            // versus purchase accounting, and batch out versus in quantities.
            bool isdrop = (isCustomer || isCustomerPayment || isCreditNote || isDebitNote);

            ZALDENO.Tally.VOUCHER objVOUCHER = new ZALDENO.Tally.VOUCHER();
            // The field name that holds the voucher number depends on the original VoucherType,
            // not tVType. A record without a number is rejected before anything else is built.
            objVOUCHER.VOUCHERNUMBER = GetProperty(dtls, GetVoucherNumberLable(VoucherType));
            if (Utility.Validation.zIsNullOrEmpty(objVOUCHER.VOUCHERNUMBER)) { return new ZALDENO.Tally.RESPONSE() { IsSuccess = false, LINEERROR = "Voucher Number is Empty" }; }
            // For bills the voucher number doubles as the reference. That reference keys the GUID
            // lookup below and names the bill allocation on the party entry.
            if (isVendor) { objVOUCHER.REFERENCE = objVOUCHER.VOUCHERNUMBER; }
            // Journals, expenses and bank transactions get no party ledger here, so the expense
            // branch inside this block is never reached; PARTYLEDGERNAME stays unset for those
            // kinds.
            if (!isJournal && !isExpense && !isBankTransaction)
            {
                string lbl = "";
                if (isExpense) { lbl = ZALDENO.CommonStrings.paid_through_account_name; }
                else if (isdrop) { lbl = ZALDENO.CommonStrings.customer_name; } else { lbl = ZALDENO.CommonStrings.vendor_name; }
                objVOUCHER.PARTYLEDGERNAME = GetProperty(dtls, lbl);
            }
            try
            {
                // Looks up a GUID from objCreatedTrans by party, number (the reference for bills)
                // and mapped type. Any exception is swallowed, so REMOTEID and GUID may stay unset
                // and the voucher is sent without them.
                objVOUCHER.REMOTEID = GetTallyGUID(objCreatedTrans, objVOUCHER.PARTYLEDGERNAME, isVendor ? objVOUCHER.REFERENCE : objVOUCHER.VOUCHERNUMBER, tVType,false,true );
                objVOUCHER.GUID = objVOUCHER.REMOTEID;
            }
            catch { }
            // Journals carry their date under journal_date; every other kind uses date. The second
            // argument is true only for bills and invoices. Output is yyyyMMdd, and EFFECTIVEDATE
            // copies it below.
            objVOUCHER.DATE = ConvertorGetDate_ZBToTally(GetProperty(dtls, (isJournal ? ZALDENO.CommonStrings.journal_date : ZALDENO.CommonStrings.date)), (isVendor || isCustomer), "yyyyMMdd");
            objVOUCHER.VOUCHERTYPENAME = vouchertypename;
            // Payments, journals, expenses and bank transactions use the accounting view.
            // Invoices, bills and credit or debit notes use the invoice view with inventory
            // entries.
            objVOUCHER.PERSISTEDVIEW = isCustomerPayment || isVendorPayment || isJournal || isExpense || isBankTransaction ? "Accounting Voucher View" : "Invoice Voucher View";
            objVOUCHER.EFFECTIVEDATE = objVOUCHER.DATE;
            // Only invoices carry payment terms, an order-list entry dated with the voucher date,
            // an optional e-way bill number and e-invoice data.
            if (isCustomer)
            {
                objVOUCHER.BASICDUEDATEOFPYMT = GetProperty(dtls, "payment_terms_label");
                objVOUCHER.lstINVOICEORDERLIST_LIST = new List<ZALDENO.Tally.INVOICEORDERLIST>();
                objVOUCHER.lstINVOICEORDERLIST_LIST.Add(new ZALDENO.Tally.INVOICEORDERLIST() { BASICORDERDATE = objVOUCHER.DATE, BASICPURCHASEORDERNO = GetProperty(dtls, ZALDENO.CommonStrings.reference_number) });
                string BILLNUMBER = GetProperty(dtls, "ewaybill_number");
                if (!Utility.Validation.zIsNullOrEmpty(BILLNUMBER)) objVOUCHER.EWAYBILLDETAILSLIST = new ZALDENO.Tally.EWAYBILLDETAILSLIST() { BILLNUMBER = BILLNUMBER };

                // Any failure reading einvoice_details, including a null value, is swallowed and
                // leaves the IRN fields empty.
                try
                {
                    ZALDENO.ZOHO.EinvoiceDetails einv = (ZALDENO.ZOHO.EinvoiceDetails)Getobject(dtls, "einvoice_details");
                    objVOUCHER.IRN = einv.inv_ref_num;
                    objVOUCHER.IRNACKDATE = ConvertorGetDate_ZBToTally(einv.ack_date, true, "yyyyMMdd");
                    objVOUCHER.IRNACKNO = einv.ack_number;
                }
                catch { }
            }
            objVOUCHER.lstALLINVENTORYENTRIES_LIST = new List<ZALDENO.Tally.ALLINVENTORYENTRIES>();
            double total = System.Convert.ToDouble(GetProperty(dtls, (isCustomerPayment || isVendorPayment || isBankTransaction) ? ZALDENO.CommonStrings.amount : ZALDENO.CommonStrings.total));
            string PartyId = "";
            // PartyId holds the customer or vendor id, not the name. It is used as the ledger name
            // of the party entries and as the contact exported when missing.
            try { PartyId = GetProperty(dtls, isdrop ? ZALDENO.CommonStrings.customer_id : ZALDENO.CommonStrings.vendor_id); } catch { }
            List<ZALDENO.Tally.LEDGERENTRIES> lstLEDGERENTRIES = new List<ZALDENO.Tally.LEDGERENTRIES>();
            List<ZALDENO.Tally.ALLLEDGERENTRIES> lstALLLEDGERENTRIES = new List<ZALDENO.Tally.ALLLEDGERENTRIES>();
            List<ZALDENO.ZOHO.LineItem> SalesLineItems = new List<ZALDENO.ZOHO.LineItem>();
            List<ZALDENO.ZOHO.LineItem> ConsumptionLineItems = new List<ZALDENO.ZOHO.LineItem>();
            // amountreversed marks the three note kinds, whose bill allocation points at an
            // existing reference. isDebit marks the kinds whose party entry is on the debit side;
            // line items, taxes and charges then take the opposite side (!isDebit).
            bool amountreversed = (isCreditNote || isVendorCredit || isDebitNote);
            bool isDebit = (isCustomer || isVendorCredit || isDebitNote);
            // May be null when the field is absent. Later code in the sales and purchase builder
            // reads .Value directly.
            bool? IsInclusiveTax = Validation.zToBool(GetProperty(dtls, ZALDENO.CommonStrings.is_inclusive_tax));
            double vexchangerate = 0;
            try { vexchangerate = System.Convert.ToDouble(GetProperty(dtls, ZALDENO.CommonStrings.exchange_rate)); } catch { }
            string vcurrencysymbol = "";
            try { vcurrencysymbol = GetProperty(dtls, ZALDENO.CommonStrings.currency_symbol); } catch { }
            string vcurrencycode = "";
            try { vcurrencycode = GetProperty(dtls, ZALDENO.CommonStrings.currency_code); } catch { }
            // For euro amounts the currency code replaces the symbol, so overseas amounts are
            // written with "EUR" as the prefix.
            if (vcurrencycode.ToUpper() == "EUR") { vcurrencysymbol = vcurrencycode; }
            bool isoverseastransaction = false;
            // A transaction is overseas only with a rate above 1 and a symbol. For example, rate
            // 82.5 with "$" is overseas, while rate 1 or an empty symbol is not. Every amount
            // helper below receives this flag, symbol and rate.
            if (vexchangerate > 1 && !Utility.Validation.zIsNullOrEmpty(vcurrencysymbol)) { isoverseastransaction = true; }
            // These names and percentages are set by the TDS and TCS sections and read again near
            // the end, when a missing ledger must be created under a TDS or TCS parent.
            string TDSName = "";
            string TCSName = "";
            double DodTDSPer = 0;
            double DodTCSPer = 0;
            #region "Payment"
            // Payment builder: party, optional withheld tax and bank go into ALLLEDGERENTRIES
            // rather than LEDGERENTRIES.
            if (isCustomerPayment || isVendorPayment)
            {
                objVOUCHER.NARRATION = GetProperty(dtls, ZALDENO.CommonStrings.description);
                // signage flips the sign for vendor payments. Only customer payments read
                // tax_amount_withheld; for vendor payments it stays 0.
                int signage = (isCustomerPayment ? 1 : -1);
                double tds_amount = 0;
                if (isCustomerPayment)
                {
                    tds_amount = System.Convert.ToDouble(GetProperty(dtls, ZALDENO.CommonStrings.tax_amount_withheld));
                }

                // The party is credited with the cash plus tax withheld. For example, a customer
                // payment of 1000 with 100 withheld gives 1100; a vendor payment of 1000 gives
                // -1000. The deemed-positive flags are No for customers and Yes for vendors.
                ZALDENO.Tally.ALLLEDGERENTRIES Party_LEDGERENTRIES = new ZALDENO.Tally.ALLLEDGERENTRIES() { LEDGERNAME = PartyId, AMOUNT = GetAmountinOverseasFormat(false, (total + tds_amount) * signage, isoverseastransaction, vcurrencysymbol, vexchangerate), lstBILLALLOCATIONS_LIST = new List<ZALDENO.Tally.BILLALLOCATIONS>(), ISDEEMEDPOSITIVE = (isCustomerPayment ? ZALDENO.CommonStrings.No : ZALDENO.CommonStrings.Yes), ISLASTDEEMEDPOSITIVE = (isCustomerPayment ? ZALDENO.CommonStrings.No : ZALDENO.CommonStrings.Yes) };
                if (isCustomerPayment)
                {
                    // Each applied invoice becomes an "Agst Ref" allocation named by its invoice
                    // number with its applied amount. The invoices member must be a List of
                    // Invoice, or the cast throws.
                    foreach (ZALDENO.ZOHO.Invoice i in (List<ZALDENO.ZOHO.Invoice>)Getobject(dtls, ZALDENO.CommonStrings.invoices))
                    {
                        Party_LEDGERENTRIES.lstBILLALLOCATIONS_LIST.Add(new ZALDENO.Tally.BILLALLOCATIONS() { NAME = i.invoice_number, BILLTYPE = "Agst Ref", AMOUNT = GetAmountinOverseasFormat(false, i.amount_applied, isoverseastransaction, vcurrencysymbol, vexchangerate) });
                    }
                    // Any unused amount of the payment becomes an "Advance" allocation named by
                    // this payment's own number.
                    Nullable<double> un_used_amount_received = Validation.zToDouble(GetProperty(dtls, ZALDENO.CommonStrings.unused_amount));
                    double un_used_amount_received_double = un_used_amount_received.Value;
                    if (un_used_amount_received_double != 0)
                    {
                        Party_LEDGERENTRIES.lstBILLALLOCATIONS_LIST.Add(new ZALDENO.Tally.BILLALLOCATIONS() { NAME = objVOUCHER.VOUCHERNUMBER, BILLTYPE = "Advance", AMOUNT = GetAmountinOverseasFormat(false, un_used_amount_received_double, isoverseastransaction, vcurrencysymbol, vexchangerate) });
                    }
                } else {
                    // Vendor payments mirror the customer loop with bills, pass true as the first
                    // amount argument, and take the advance from balance instead of unused_amount.
                    foreach (ZALDENO.ZOHO.Bill b in (List<ZALDENO.ZOHO.Bill>)Getobject(dtls, ZALDENO.CommonStrings.bills))
                    {
                        Party_LEDGERENTRIES.lstBILLALLOCATIONS_LIST.Add(new ZALDENO.Tally.BILLALLOCATIONS() { NAME = b.bill_number, BILLTYPE = "Agst Ref", AMOUNT = GetAmountinOverseasFormat(true, b.amount_applied, isoverseastransaction, vcurrencysymbol, vexchangerate) });
                    }
                    Nullable<double> un_used_amount_received = Validation.zToDouble(GetProperty(dtls, ZALDENO.CommonStrings.balance));
                    double un_used_amount_received_double = un_used_amount_received.Value;
                    if (un_used_amount_received_double != 0)
                    {
                        Party_LEDGERENTRIES.lstBILLALLOCATIONS_LIST.Add(new ZALDENO.Tally.BILLALLOCATIONS() { NAME = objVOUCHER.VOUCHERNUMBER, BILLTYPE = "Advance", AMOUNT = GetAmountinOverseasFormat(true, un_used_amount_received_double, isoverseastransaction, vcurrencysymbol, vexchangerate) });
                    }
                }

                // The payment mode is mapped to a transaction type. The party ledger name is used
                // for both favouring and bank party. The bank amount is the cash total only,
                // without withheld tax.
                ZALDENO.Tally.BANKALLOCATIONS_LIST objBANKALLOCATIONS_LIST = new ZALDENO.Tally.BANKALLOCATIONS_LIST() { INSTRUMENTDATE = objVOUCHER.DATE, TRANSACTIONTYPE = GetTallyTransType(GetProperty(dtls, ZALDENO.CommonStrings.payment_mode), false), BANKNAME = "", PAYMENTFAVOURING = objVOUCHER.PARTYLEDGERNAME, INSTRUMENTNUMBER = GetProperty(dtls, ZALDENO.CommonStrings.reference_number), PAYMENTMODE = "Transacted", BANKPARTYNAME = objVOUCHER.PARTYLEDGERNAME, CHEQUEPRINTED = "1", AMOUNT = GetAmountinOverseasFormat(true, total * signage, isoverseastransaction, vcurrencysymbol, vexchangerate) };
                // The bank ledger is the deposit account for customer payments and the
                // paid-through account for vendor payments, and it reuses the bank allocation's
                // formatted amount.
                ZALDENO.Tally.ALLLEDGERENTRIES Bank_LEDGERENTRIES = new ZALDENO.Tally.ALLLEDGERENTRIES() { LEDGERNAME = GetProperty(dtls, (isCustomerPayment ? ZALDENO.CommonStrings.account_name : ZALDENO.CommonStrings.paid_through_account_name)), AMOUNT = objBANKALLOCATIONS_LIST.AMOUNT, BANKALLOCATIONS_LIST = objBANKALLOCATIONS_LIST, ISDEEMEDPOSITIVE = (isCustomerPayment ? ZALDENO.CommonStrings.Yes : ZALDENO.CommonStrings.No), ISLASTDEEMEDPOSITIVE = (isCustomerPayment ? ZALDENO.CommonStrings.Yes : ZALDENO.CommonStrings.No) };
                // Entries are added as party, then withheld tax (only when non-zero), then bank.
                // The withheld tax sits on the bank's side, so bank plus tax balances the party
                // amount.
                lstALLLEDGERENTRIES.Add(Party_LEDGERENTRIES);
                if (tds_amount != 0)
                {
                    ZALDENO.Tally.ALLLEDGERENTRIES TDS_LEDGERENTRIES = new ZALDENO.Tally.ALLLEDGERENTRIES() { LEDGERNAME = GetProperty(dtls, ZALDENO.CommonStrings.tax_account_name), AMOUNT = GetAmountinOverseasFormat(true, tds_amount * signage, isoverseastransaction, vcurrencysymbol, vexchangerate), ISDEEMEDPOSITIVE = (isCustomerPayment ? ZALDENO.CommonStrings.Yes : ZALDENO.CommonStrings.No), ISLASTDEEMEDPOSITIVE = (isCustomerPayment ? ZALDENO.CommonStrings.Yes : ZALDENO.CommonStrings.No) };
                    lstALLLEDGERENTRIES.Add(TDS_LEDGERENTRIES);
                }
                
                lstALLLEDGERENTRIES.Add(Bank_LEDGERENTRIES);
            }
            #endregion
            #region "Journal"
            else if(isJournal || isExpense || isBankTransaction)
            {
                // Expenses and bank transactions take the narration from description; journals
                // take it from notes. All three are non-invoice vouchers.
                objVOUCHER.NARRATION = GetProperty(dtls, ((isExpense || isBankTransaction)?ZALDENO.CommonStrings.description:ZALDENO.CommonStrings.notes));
                objVOUCHER.REFERENCE = GetProperty(dtls, ZALDENO.CommonStrings.reference_number);
                objVOUCHER.ISINVOICE = ZALDENO.CommonStrings.No;
                if (isBankTransaction)
                {
                    // Bank transaction: the to-account is debited and the from-account credited,
                    // each with the full amount.
                    lstLEDGERENTRIES.Add(GetLEDGERENTRIES(GetProperty(dtls, ZALDENO.CommonStrings.to_account_name), true, total, null, null, isoverseastransaction, vcurrencysymbol, vexchangerate));
                    lstLEDGERENTRIES.Add(GetLEDGERENTRIES(GetProperty(dtls, ZALDENO.CommonStrings.from_account_name), false, total, null, null, isoverseastransaction, vcurrencysymbol, vexchangerate));
                } else {
                    if (isExpense)
                    {
                        // An expense credits its paid-through account with the full total, and
                        // every line item below is then debited.
                        lstLEDGERENTRIES.Add(GetLEDGERENTRIES(GetProperty(dtls, ZALDENO.CommonStrings.paid_through_account_name), false, total, null, null, isoverseastransaction, vcurrencysymbol, vexchangerate));
                    }
                    List <ZALDENO.ZOHO.LineItem> lines = (List <ZALDENO.ZOHO.LineItem>)Getobject(dtls, ZALDENO.CommonStrings.line_items);
                    foreach (ZALDENO.ZOHO.LineItem l in lines)
                    {
                        // Expense lines are always debits. Journal lines are debits when
                        // debit_or_credit contains "debit" in any case, and credits otherwise.
                        bool isdrl = (isExpense ? true : (l.debit_or_credit.ToLower().Contains("debit") ? true : false));
                        double line_amount = l.amount;
                        // With tax-inclusive pricing, the line's tax is removed so it is not
                        // counted twice with the tax entries added next. For example, amount 118
                        // with tax 18 posts 100.
                        if (IsInclusiveTax.HasValue && IsInclusiveTax.Value)
                            line_amount = l.amount - l.tax_amount;
                        lstLEDGERENTRIES.Add(GetLEDGERENTRIES(l.account_name, isdrl, line_amount, null, null, isoverseastransaction, vcurrencysymbol, vexchangerate));
                    }
                    List <ZALDENO.ZOHO.Tax> taxes = (List <ZALDENO.ZOHO.Tax>)Getobject(dtls, ZALDENO.CommonStrings.taxes);
                    foreach (ZALDENO.ZOHO.Tax t in taxes)
                    {
                        // Each tax is posted as a debit with its own amount under its tax name.
                        lstLEDGERENTRIES.Add(GetLEDGERENTRIES(t.tax_name, true, t.tax_amount, null, null, isoverseastransaction, vcurrencysymbol, vexchangerate));
                    }
                }
            }
            #endregion
            #region "Sales & Purchase"
            else
            {
                // Sales and purchase builder for invoices, bills, credit notes, vendor credits and
                // debit notes.
                objVOUCHER.NARRATION = GetProperty(dtls, ZALDENO.CommonStrings.notes);

                // Inventory entries are deemed positive ("Yes") only when the party is on the
                // credit side, that is for bills and credit notes.
                string iscreateclass = isDebit ? "No" : "Yes";
                objVOUCHER.CLASSNAME = "GST";
                objVOUCHER.ISINVOICE = ZALDENO.CommonStrings.Yes;
                ZALDENO.ZOHO.Address billing_address = new ZALDENO.ZOHO.Address();
                // The addresses are read by direct reflection. A missing property or a failed cast
                // leaves an empty Address, so the address-building code below still has an object
                // to read.
                try
                {
                    try
                    {
                        billing_address = (ZALDENO.ZOHO.Address)dtls.GetType().GetProperty(ZALDENO.CommonStrings.billing_address).GetValue(dtls);
                    } catch
                    { }
                }
                catch { }
                ZALDENO.ZOHO.Address shipping_address = new ZALDENO.ZOHO.Address();
                try
                {
                    try
                    {
                        shipping_address = (ZALDENO.ZOHO.Address)dtls.GetType().GetProperty(ZALDENO.CommonStrings.shipping_address).GetValue(dtls);
                    }
                    catch
                    { }
                }
                catch { }

                // A credit note refers to its invoice. The invoice is fetched to get its date, and
                // a fetch error aborts the whole voucher. Inside this branch isDebitNote is false,
                // so the GST reason always comes from gst_reason.
                if (isCreditNote)
                {
                    objVOUCHER.REFERENCE = GetProperty(dtls, ZALDENO.CommonStrings.invoice_number);
                    string _ID = GetProperty(dtls, ZALDENO.CommonStrings.invoice_id);
                    if (!Utility.Validation.zIsNullOrEmpty(_ID))
                    {
                        ZALDENO.ZOHO.Invoice invoive = ZALDENO.ZU.Get<ZALDENO.ZOHO.Invoice>(_ID, OrgId, false, "", AuthToken, ZohoApp, true, LoginClientId);
                        if (!Utility.Validation.zIsNullOrEmpty(invoive.ErrorMessage))
                        {
                            return new ZALDENO.Tally.RESPONSE() { IsSuccess = false, LINEERROR = invoive.ErrorMessage };
                        }
                        objVOUCHER.REFERENCEDATE = Convert.ToDateTime(invoive.date).ToString("yyyyMMdd");
                        objVOUCHER.GSTNATUREOFRETURN = GetTallyGstReason(GetProperty(dtls, isDebitNote ? ZALDENO.CommonStrings.reason_for_debit_note : ZALDENO.CommonStrings.gst_reason), false);
                    }
                } else if (isDebitNote){
                    // A debit note carries its reference invoice inline, so no fetch is needed.
                    // reference_invoice_date must parse as a date, or Convert.ToDateTime throws.
                    ZALDENO.ZOHO.ReferenceInvoice reference_invoice = (ZALDENO.ZOHO.ReferenceInvoice)Getobject(dtls, ZALDENO.CommonStrings.reference_invoice);
                    objVOUCHER.REFERENCE = reference_invoice.reference_invoice_number;
                    objVOUCHER.REFERENCEDATE = Convert.ToDateTime(reference_invoice.reference_invoice_date).ToString("yyyyMMdd");
                    objVOUCHER.GSTNATUREOFRETURN = GetTallyGstReason(GetProperty(dtls, isDebitNote ? ZALDENO.CommonStrings.reason_for_debit_note : ZALDENO.CommonStrings.gst_reason), false);
                }
                else if (isVendorCredit)
                {
                    // A vendor credit refers to its bill. The fetched bill supplies the reference
                    // date, the country of residence and the billing address used for the address
                    // list below.
                    objVOUCHER.REFERENCE = GetProperty(dtls, ZALDENO.CommonStrings.bill_number);
                    string _ID = GetProperty(dtls, ZALDENO.CommonStrings.bill_id);
                    if (!Utility.Validation.zIsNullOrEmpty(_ID))
                    {
                        ZALDENO.ZOHO.Bill billID = ZALDENO.ZU.Get<ZALDENO.ZOHO.Bill>(_ID, OrgId, false, "", AuthToken, ZohoApp, true, LoginClientId);
                        if (!Utility.Validation.zIsNullOrEmpty(billID.ErrorMessage))
                        {
                            return new ZALDENO.Tally.RESPONSE() { IsSuccess = false, LINEERROR = billID.ErrorMessage };
                        }
                        objVOUCHER.REFERENCEDATE = Convert.ToDateTime(billID.date).ToString("yyyyMMdd");
                        objVOUCHER.COUNTRYOFRESIDENCE = billID.billing_address.country;
                        billing_address = billID.billing_address;
                    }
                }
                else if (!isVendor) { objVOUCHER.REFERENCE = GetProperty(dtls, ZALDENO.CommonStrings.reference_number);  }
                // Vendor credits skip this line so the bill's country set above is kept.
                if (!isVendorCredit) { objVOUCHER.COUNTRYOFRESIDENCE = GetProperty(Getobject(dtls, ZALDENO.CommonStrings.billing_address), ZALDENO.CommonStrings.country); }
                // The customer side uses place_of_supply and the vendor side source_of_supply. A
                // result of "0" from GetGSTState is treated as no state, leaving STATENAME empty.
                String pcs = ZALDENO.BU.GetGSTState(GetProperty(dtls, (isdrop ? ZALDENO.CommonStrings.place_of_supply : ZALDENO.CommonStrings.source_of_supply)));
                objVOUCHER.STATENAME = (pcs == "0" ? "":pcs.ToString());
                objVOUCHER.GSTREGISTRATIONTYPE = GetGSTTreatmentZBtoTally(GetProperty(dtls, ZALDENO.CommonStrings.gst_treatment));
                objVOUCHER.PARTYGSTIN = GetProperty(dtls, ZALDENO.CommonStrings.gst_no);
                string tb_adrs = GetProperty(billing_address, ZALDENO.CommonStrings.address);
                string tb_adrs2 = GetProperty(billing_address, ZALDENO.CommonStrings.street2);
                string tb_adrs_city = GetProperty(billing_address, ZALDENO.CommonStrings.city);
                string tb_adrs_zip = GetProperty(billing_address, ZALDENO.CommonStrings.zip);
                string tb_adrs_state = GetProperty(billing_address, ZALDENO.CommonStrings.state);
                string tb_adrs_country = GetProperty(billing_address, ZALDENO.CommonStrings.country);
                // Builds at most four lines: street, street2, city and zip, state and country. For
                // example, city "Pune" with zip "411001" gives "Pune-411001", and a state with no
                // country gives just the state; empty parts are skipped.
                List<string> lstADDRESS = new List<string>();
                if (!Utility.Validation.zIsNullOrEmpty(tb_adrs)) lstADDRESS.Add(tb_adrs);
                if (!Utility.Validation.zIsNullOrEmpty(tb_adrs2)) lstADDRESS.Add(tb_adrs2);
                if (!Utility.Validation.zIsNullOrEmpty(tb_adrs_city) && !Utility.Validation.zIsNullOrEmpty(tb_adrs_zip)) lstADDRESS.Add(tb_adrs_city + "-" + tb_adrs_zip);
                else if (!Utility.Validation.zIsNullOrEmpty(tb_adrs_city) && Utility.Validation.zIsNullOrEmpty(tb_adrs_zip)) lstADDRESS.Add(tb_adrs_city);
                else if (Utility.Validation.zIsNullOrEmpty(tb_adrs_city) && !Utility.Validation.zIsNullOrEmpty(tb_adrs_zip)) lstADDRESS.Add(tb_adrs_zip);
                if (!Utility.Validation.zIsNullOrEmpty(tb_adrs_state) && !Utility.Validation.zIsNullOrEmpty(tb_adrs_country)) lstADDRESS.Add(tb_adrs_state + "-" + tb_adrs_country);
                else if (!Utility.Validation.zIsNullOrEmpty(tb_adrs_state) && Utility.Validation.zIsNullOrEmpty(tb_adrs_country)) lstADDRESS.Add(tb_adrs_state);
                else if (Utility.Validation.zIsNullOrEmpty(tb_adrs_state) && !Utility.Validation.zIsNullOrEmpty(tb_adrs_country)) lstADDRESS.Add(tb_adrs_country);
                objVOUCHER.ADDRESS_LIST = new ZALDENO.Tally.ADDRESS_LIST() { lstADDRESS = lstADDRESS };
                // Consignee state and country come from the shipping address, while the consignee
                // GSTIN repeats the party's gst_no.
                objVOUCHER.CONSIGNEESTATENAME = GetProperty(shipping_address, "state");
                objVOUCHER.CONSIGNEECOUNTRYNAME = GetProperty(shipping_address, ZALDENO.CommonStrings.country);
                objVOUCHER.CONSIGNEEGSTIN = GetProperty(dtls, ZALDENO.CommonStrings.gst_no);
                #region "Buyer/Consignee Address and Pin Code"
                string s_adrs = GetProperty(shipping_address, ZALDENO.CommonStrings.address);
                string s_adrs2 = GetProperty(shipping_address, ZALDENO.CommonStrings.street2);
                string s_adrs_city = GetProperty(shipping_address, ZALDENO.CommonStrings.city);
                string s_adrs_zip = GetProperty(shipping_address, ZALDENO.CommonStrings.zip);
                string s_adrs_state = GetProperty(shipping_address, ZALDENO.CommonStrings.state);
                string s_adrs_country = GetProperty(shipping_address, ZALDENO.CommonStrings.country);
                // Same line rules as the billing address, applied to the shipping address.
                List<string> s_lstADDRESS = new List<string>();
                if (!Utility.Validation.zIsNullOrEmpty(s_adrs)) s_lstADDRESS.Add(s_adrs);
                if (!Utility.Validation.zIsNullOrEmpty(s_adrs2)) s_lstADDRESS.Add(s_adrs2);
                if (!Utility.Validation.zIsNullOrEmpty(s_adrs_city) && !Utility.Validation.zIsNullOrEmpty(s_adrs_zip)) s_lstADDRESS.Add(s_adrs_city + "-" + s_adrs_zip);
                else if (!Utility.Validation.zIsNullOrEmpty(s_adrs_city) && Utility.Validation.zIsNullOrEmpty(s_adrs_zip)) s_lstADDRESS.Add(s_adrs_city);
                else if (Utility.Validation.zIsNullOrEmpty(s_adrs_city) && !Utility.Validation.zIsNullOrEmpty(s_adrs_zip)) s_lstADDRESS.Add(s_adrs_zip);
                if (!Utility.Validation.zIsNullOrEmpty(s_adrs_state) && !Utility.Validation.zIsNullOrEmpty(s_adrs_country)) s_lstADDRESS.Add(s_adrs_state + "-" + s_adrs_country);
                else if (!Utility.Validation.zIsNullOrEmpty(s_adrs_state) && Utility.Validation.zIsNullOrEmpty(s_adrs_country)) s_lstADDRESS.Add(s_adrs_state);
                else if (Utility.Validation.zIsNullOrEmpty(s_adrs_state) && !Utility.Validation.zIsNullOrEmpty(s_adrs_country)) s_lstADDRESS.Add(s_adrs_country);
                objVOUCHER.BASICBUYERADDRESS_LIST = new ZALDENO.Tally.BASICBUYERADDRESS_LIST() { lstBASICBUYERADDRESS = s_lstADDRESS };
                // The final destination is set only when the shipping zip is present.
                if (!Utility.Validation.zIsNullOrEmpty(s_adrs_zip)) objVOUCHER.BASICFINALDESTINATION = s_adrs_zip;
                #endregion
                // PARTYNAME copies the name read earlier, and the place of supply copies STATENAME
                // only when a state was found.
                objVOUCHER.PARTYNAME = objVOUCHER.PARTYLEDGERNAME;
                if (!Utility.Validation.zIsNullOrEmpty(objVOUCHER.STATENAME)) objVOUCHER.PLACEOFSUPPLY = objVOUCHER.STATENAME;
                objVOUCHER.BASICSHIPVESSELNO = GetCustomeFieldValue(dtls,"cf_vehicle_no");
                // The party entry carries the full total on the isDebit side. The line items,
                // taxes and charges added below take the opposite side and make up that total.
                ZALDENO.Tally.LEDGERENTRIES Party_LEDGERENTRIES = GetLEDGERENTRIES(PartyId, isDebit, total, null, null, isoverseastransaction, vcurrencysymbol, vexchangerate);
                // Notes and bills settle an existing reference ("Agst Ref" named by REFERENCE);
                // invoices open a new one ("New Ref" named by their voucher number). No allocation
                // is added when that name is empty.
                string billallocation_name = (amountreversed || isVendor ? objVOUCHER.REFERENCE : objVOUCHER.VOUCHERNUMBER);
                if (!Utility.Validation.zIsNullOrEmpty(billallocation_name))
                {
                    Party_LEDGERENTRIES.lstBILLALLOCATIONS_LIST.Add(new ZALDENO.Tally.BILLALLOCATIONS() { NAME = billallocation_name, BILLTYPE = (amountreversed || isVendor ? "Agst Ref" : "New Ref"), AMOUNT = GetAmountinOverseasFormat(isDebit, total, isoverseastransaction, vcurrencysymbol, vexchangerate) });
                }
                lstLEDGERENTRIES.Add(Party_LEDGERENTRIES);
                List<ZALDENO.ZOHO.LineItem> lines = (List<ZALDENO.ZOHO.LineItem>)Getobject(dtls, ZALDENO.CommonStrings.line_items);

                foreach (ZALDENO.ZOHO.LineItem l in lines)
                {
                    // A line with a name posts as a stock item identified by item_id. Without a
                    // name, it uses its description, except vendor credits, which use an empty
                    // name. An empty result makes the line a plain ledger entry instead of an
                    // inventory entry.
                    string stockitemname = "";
                    if (isVendorCredit)
                        stockitemname = (Utility.Validation.zIsNullOrEmpty(l.name) ? "" : l.item_id);
                    else
                        stockitemname = (Utility.Validation.zIsNullOrEmpty(l.name) ? l.description : l.item_id);
                    // The \x2 control character is replaced by a space so it does not appear in
                    // the stock item name.
                    if (stockitemname.Contains("\x2"))
                        stockitemname = stockitemname.Replace("\x2", " ");
                    double LINEAMOUNT;
                    // Exclusive pricing recomputes the amount as quantity × rate − discount,
                    // rounded to two places (3 × 10.25 − 0.75 = 30.00). Inclusive pricing uses
                    // item_total as given.
                    if (!IsInclusiveTax.Value)
                        LINEAMOUNT = System.Convert.ToDouble((l.quantity * l.rate - l.discount_amount).ToString("0.00"));
                    else
                        LINEAMOUNT = l.item_total;
                    double d_rate;
                    // With inclusive pricing the rate is derived back from the amount. For
                    // example, item_total 118 over quantity 4 gives 29.50.
                    if (!IsInclusiveTax.Value)
                        d_rate = l.rate;
                    else
                        d_rate = System.Convert.ToDouble((LINEAMOUNT / l.quantity).ToString("0.00"));
                    double rate = d_rate;
                    if (Utility.Validation.zIsNullOrEmpty(stockitemname))
                    {
                        // A line without a stock item is posted to its account on the side
                        // opposite the party.
                        lstLEDGERENTRIES.Add(GetLEDGERENTRIES(l.account_name, !isDebit, LINEAMOUNT, null, null, isoverseastransaction, vcurrencysymbol, vexchangerate));
                    } else {
                        // Combo expansion applies only to invoices whose line is flagged as a
                        // combo product. The composite item is fetched, and a fetch error aborts
                        // the voucher.
                        bool is_combo = (isCustomer && (l.is_combo_product.HasValue && l.is_combo_product.Value));
                        ZALDENO.Tally.VCHSHADENAME_LIST VCHSHADENAME_LIST = new ZALDENO.Tally.VCHSHADENAME_LIST();
                        ZALDENO.Tally.VCHPRODUCTNAME_LIST VCHPRODUCTNAME_LIST = new ZALDENO.Tally.VCHPRODUCTNAME_LIST();
                        if (is_combo)
                        {
                            ZALDENO.ZOHO.CompositeItem CompositeItem = ZALDENO.ZU.Get<ZALDENO.ZOHO.CompositeItem>(l.item_id, OrgId, false, "", AuthToken, ZohoApp, true, LoginClientId);
                            
                            if (!Utility.Validation.zIsNullOrEmpty(CompositeItem.ErrorMessage))
                            {
                                return new ZALDENO.Tally.RESPONSE() { IsSuccess = false, LINEERROR = CompositeItem.ErrorMessage };
                            }
                            bool IS_ASIAN_PAINT_PRODUCT = false;
                            // Expansion happens only when the composite item's custom-field flag,
                            // matched by placeholder regardless of case, is present and parses as
                            // a boolean true.
                            if (CompositeItem.custom_fields != null)
                            {
                                List<ZALDENO.ZOHO.CustomField> customfldsIS_ASIAN_PAINT_PRODUCTs = CompositeItem.custom_fields.Where(o => o.placeholder.ToLower() == "cf_is_asian_paint_product").ToList();
                                if (customfldsIS_ASIAN_PAINT_PRODUCTs.Count > 0 && !Utility.Validation.zIsNullOrEmpty(customfldsIS_ASIAN_PAINT_PRODUCTs[0].value))
                                    IS_ASIAN_PAINT_PRODUCT = System.Convert.ToBoolean(customfldsIS_ASIAN_PAINT_PRODUCTs[0].value);
                            }
                            if (IS_ASIAN_PAINT_PRODUCT)
                            {
                                bool firstline = true;
                                // Components are sorted by quantity, largest first. The first
                                // component replaces the stock item name and is recorded in
                                // SalesLineItems, and every later component is queued in
                                // ConsumptionLineItems for a separate consumption voucher after
                                // the upsert.
                                IOrderedEnumerable<ZALDENO.ZOHO.LineItem> CompositeLineItems = CompositeItem.composite_component_items.OrderByDescending(o => o.quantity);
                                foreach (ZALDENO.ZOHO.LineItem cl in CompositeLineItems)
                                {
                                    if (firstline)
                                    {
                                        stockitemname = (cl.name == "" ? cl.description : cl.item_id);
                                        SalesLineItems.Add(cl);

                                        firstline = false;
                                        // Shade and product names are filled only while the
                                        // composite has custom fields. The component is fetched to
                                        // read its cf_product_name.
                                        if (CompositeItem.custom_fields != null)
                                        {
                                            ZALDENO.ZOHO.LineItem compositeLineItem = ZALDENO.ZU.Get<ZALDENO.ZOHO.LineItem>(cl.item_id, OrgId, false, "", AuthToken, ZohoApp, true, LoginClientId);
                                            if (!Utility.Validation.zIsNullOrEmpty(compositeLineItem.ErrorMessage))
                                            {
                                                return new ZALDENO.Tally.RESPONSE() { IsSuccess = false, LINEERROR = compositeLineItem.ErrorMessage };
                                            }
                                            // The shade starts with the first four characters of
                                            // the sold line's name, which must be at least four
                                            // long. For example, name "ABCD" and cf_shades "ABCD
                                            // Blue" give "ABCD - Blue", and a shade ending in "*"
                                            // gets "2" appended.
                                            string shadee = l.name.Substring(0, 4);
                                            string VCHSHADENAME = shadee;
                                            string cf_shades = ZALDENO.ZU.GetCustomFieldValue(CompositeItem.custom_fields, "cf_shades");
                                            if (!Utility.Validation.zIsNullOrEmpty(cf_shades))
                                            {
                                                VCHSHADENAME += " - " + cf_shades.Replace(shadee, "").Trim();
                                                if (VCHSHADENAME.EndsWith("*")) VCHSHADENAME += "2";
                                            }
                                            VCHSHADENAME_LIST.VCHSHADENAME = VCHSHADENAME;
                                            VCHPRODUCTNAME_LIST.VCHPRODUCTNAME = ZALDENO.ZU.GetCustomFieldValue(compositeLineItem.custom_fields, "cf_product_name");
                                        }
                                    }
                                    else
                                    {
                                        ConsumptionLineItems.Add(cl);
                                    }
                                }
                            }
                        }
                        // The rate text is the plain rate, or for overseas deals symbol, rate and
                        // converted value. For example, "$" with rate 10 and exchange rate 82.5
                        // gives "$10 = 825.00".
                        string colamt_aslinecalc = rate.ToString();
                        if (isoverseastransaction)
                            colamt_aslinecalc = vcurrencysymbol + colamt_aslinecalc + " = " + (rate * vexchangerate).ToString("0.00");
                        ZALDENO.Tally.BASICUSERDESCRIPTION_LIST objBASICUSERDESCRIPTION_LIST = new ZALDENO.Tally.BASICUSERDESCRIPTION_LIST();
                        objBASICUSERDESCRIPTION_LIST.BASICUSERDESCRIPTION = new List<string>();
                        // Description lines are attached only for lines without an item_id, one
                        // per non-empty line of text.
                        if (!Utility.Validation.zIsNullOrEmpty(l.description) && Utility.Validation.zIsNullOrEmpty(l.item_id))
                        {
                            string[] descriptions = l.description.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string d in descriptions)
                                objBASICUSERDESCRIPTION_LIST.BASICUSERDESCRIPTION.Add(d.Replace("\x2", " "));
                        }
                        // Every multiple-discount amount is taken off the line amount before it is
                        // used for the entry, the primary batch and the accounting allocation.
                        // l.discounts is enumerated without a null check.
                        foreach (ZALDENO.ZOHO.APMultipleDiscount pd in l.discounts)
                        {
                            LINEAMOUNT = LINEAMOUNT - pd.discount_amount;
                        }
                        // Each inventory entry starts with empty batch, accounting and
                        // discount-slot lists, which the steps below fill.
                        ZALDENO.Tally.ALLINVENTORYENTRIES ALLINVENTORYENTRIES = new ZALDENO.Tally.ALLINVENTORYENTRIES() { STOCKITEMNAME = stockitemname, lstBASICUSERDESCRIPTION_LIST = objBASICUSERDESCRIPTION_LIST, ISDEEMEDPOSITIVE = iscreateclass, ISLASTDEEMEDPOSITIVE = iscreateclass, RATE = colamt_aslinecalc, ACTUALQTY = (l.quantity).ToString(), BILLEDQTY = (l.quantity).ToString(), AMOUNT = GetAmountinOverseasFormat(!isDebit, LINEAMOUNT, isoverseastransaction, vcurrencysymbol, vexchangerate), VCHSHADENAME_LIST = VCHSHADENAME_LIST, VCHPRODUCTNAME_LIST = VCHPRODUCTNAME_LIST, lstBATCHALLOCATIONS_LIST = new List<ZALDENO.Tally.BATCHALLOCATIONS>(), lstACCOUNTINGALLOCATIONS_LIST = new List<ZALDENO.Tally.ACCOUNTINGALLOCATIONS>(), UDF_ITCZOHODISRS1_LIST = new List<ZALDENO.Tally.UDF_ITCZOHODISRS1>(), UDF_ITCZOHODISRS2_LIST = new List<ZALDENO.Tally.UDF_ITCZOHODISRS2>(), UDF_ITCZOHODISRS3_LIST = new List<ZALDENO.Tally.UDF_ITCZOHODISRS3>(), UDF_ITCZOHODISPER2_LIST = new List<ZALDENO.Tally.UDF_ITCZOHODISPER2>(), UDF_ITCZOHODISPER3_LIST = new List<ZALDENO.Tally.UDF_ITCZOHODISPER3>() };
                        // A percentage discount string is copied as is. A flat discount is spread
                        // per unit; for example, 12 over quantity 4 gives 3, and with 18% tax the
                        // inclusive form becomes 3.54.
                        if (l.discount != null && l.discount.Contains("%"))
                            ALLINVENTORYENTRIES.DISCOUNT = l.discount;
                        else if (l.discount_amount > 0)
                        {
                            double rateamt = l.discount_amount / l.quantity;
                            ALLINVENTORYENTRIES.DISOUNTINRSVOL_LIST = new ZALDENO.Tally.DISOUNTINRSVOL_LIST() { DISOUNTINRSVOL = GetAmountinOverseasFormat(false, rateamt, isoverseastransaction, vcurrencysymbol, vexchangerate) };
                            ALLINVENTORYENTRIES.DISOUNTINRS_LIST = new ZALDENO.Tally.DISOUNTINRS_LIST() { DISOUNTINRS = GetAmountinOverseasFormat(false, rateamt, isoverseastransaction, vcurrencysymbol, vexchangerate) };
                            ALLINVENTORYENTRIES.DISOUNTINRSINCL_LIST = new ZALDENO.Tally.DISOUNTINRSINCL_LIST() { DISOUNTINRSINCL = GetAmountinOverseasFormat(false, rateamt + (rateamt * l.tax_percentage / 100), isoverseastransaction, vcurrencysymbol, vexchangerate) };
                        }
                        // Only the first three discounts are mapped, one slot each. In slot 1 a
                        // positive percent sets DISCOUNT and anything else a flat amount. Slots 2
                        // and 3 write percent or amount into their own user-defined lists. The
                        // loop stops once idx passes 3.
                        if (l.discounts != null && l.discounts.Count > 0)
                        {
                            int idx = 1;
                            foreach (ZALDENO.ZOHO.APMultipleDiscount d in l.discounts)
                            {
                                switch (idx)
                                {
                                    case 1:
                                        if (Validation.zToDouble(d.discount_percent.Replace("%", "")) > 0)
                                        {
                                            ALLINVENTORYENTRIES.DISCOUNT = d.discount_percent;
                                        } else {
                                            ALLINVENTORYENTRIES.UDF_ITCZOHODISRS1_LIST.Add(new ZALDENO.Tally.UDF_ITCZOHODISRS1() { Value = d.discount_amount.ToString() });
                                        }
                                        break;
                                    case 2:
                                        if (Validation.zToDouble(d.discount_percent.Replace("%", "")) > 0)
                                        {
                                            ALLINVENTORYENTRIES.UDF_ITCZOHODISPER2_LIST.Add(new ZALDENO.Tally.UDF_ITCZOHODISPER2() { Value = d.discount_percent.Replace("%", "").ToString()}) ;
                                        }
                                        else
                                        {
                                            ALLINVENTORYENTRIES.UDF_ITCZOHODISRS2_LIST.Add(new ZALDENO.Tally.UDF_ITCZOHODISRS2() { Value = d.discount_amount.ToString() });
                                        }
                                        break;
                                    case 3:
                                        if (Validation.zToDouble(d.discount_percent.Replace("%", "")) > 0)
                                        {
                                            ALLINVENTORYENTRIES.UDF_ITCZOHODISPER3_LIST.Add(new ZALDENO.Tally.UDF_ITCZOHODISPER3() { Value = d.discount_percent.Replace("%", "").ToString() });
                                        }
                                        else
                                        {
                                            ALLINVENTORYENTRIES.UDF_ITCZOHODISRS3_LIST.Add(new ZALDENO.Tally.UDF_ITCZOHODISRS3() { Value = d.discount_amount.ToString() });
                                        }
                                        break;
                                }
                                idx += 1;
                                if (idx > 3) break;
                            }
                        }
                        // Stock is allocated per batch when batches exist, else one unit per
                        // serial number, else a single "Primary Batch" holding the whole line. A
                        // line without a warehouse goes to "Main Location".
                        if (l.batches!=null && l.batches.Count>0)
                        {
                            foreach(ZALDENO.ZOHO.Batches b in l.batches)
                            {
                                double rateqty = 0;
                                // Sales use the batch's out quantity and purchases its in
                                // quantity; a missing value counts as 0.
                                if (isdrop) { rateqty = (!b.out_quantity.HasValue ? 0 : Validation.zToDouble(b.out_quantity).Value); } else { rateqty = (!b.in_quantity.HasValue ? 0 : Validation.zToDouble(b.in_quantity).Value); }
                                // Batch amount is batch quantity × rate, less this batch's
                                // quantity share of every multiple-discount amount on the line.
                                double ratewithdiscount = rateqty * rate;
                                foreach (ZALDENO.ZOHO.APMultipleDiscount d in l.discounts)
                                {
                                    ratewithdiscount = ratewithdiscount - (d.discount_amount * (rateqty / l.quantity));
                                }
                                // The expiry date is written as dd-MMM-yyyy while the manufacture
                                // date uses yyyyMMdd.
                                string expiryperiod = ConvertorGetDate_ZBToTally(b.expiry_date, true, "dd-MMM-yyyy");
                                string mfodate = ConvertorGetDate_ZBToTally(b.manufacturer_date, true, "yyyyMMdd");
                                ALLINVENTORYENTRIES.lstBATCHALLOCATIONS_LIST.Add(new ZALDENO.Tally.BATCHALLOCATIONS() { GODOWNNAME = Utility.Validation.zIsNullOrEmpty(l.warehouse_name) ? "Main Location" : l.warehouse_name, BATCHNAME = b.batch_number, AMOUNT = GetAmountinOverseasFormat(!isDebit, ratewithdiscount, isoverseastransaction, vcurrencysymbol, vexchangerate), ACTUALQTY = rateqty.ToString(), BILLEDQTY = rateqty.ToString() , INCLVATRATE = (IsInclusiveTax.Value?GetAmountinOverseasFormat(false, ratewithdiscount, isoverseastransaction, vcurrencysymbol, vexchangerate):""),EXPIRYPERIOD=expiryperiod,MFDON=mfodate });
                            }
                        } else if (l.serial_numbers != null && l.serial_numbers.Count > 0)
                        {
                            foreach (string sn in l.serial_numbers)
                            {
                                // Each serial number gets quantity 1 and the unit rate as its
                                // amount.
                                ALLINVENTORYENTRIES.lstBATCHALLOCATIONS_LIST.Add(new ZALDENO.Tally.BATCHALLOCATIONS() { GODOWNNAME = Utility.Validation.zIsNullOrEmpty(l.warehouse_name) ? "Main Location" : l.warehouse_name, BATCHNAME = sn, AMOUNT = GetAmountinOverseasFormat(!isDebit, rate, isoverseastransaction, vcurrencysymbol, vexchangerate), ACTUALQTY = "1", BILLEDQTY = "1" , INCLVATRATE = (IsInclusiveTax.Value ? GetAmountinOverseasFormat(false, rate, isoverseastransaction, vcurrencysymbol, vexchangerate) : "") });
                            }
                        }
                        else
                        {
                            // The primary batch carries the discounted line amount. For inclusive
                            // pricing it also carries an inclusive rate of quantity × rate.
                            ALLINVENTORYENTRIES.lstBATCHALLOCATIONS_LIST.Add(new ZALDENO.Tally.BATCHALLOCATIONS() { GODOWNNAME = Utility.Validation.zIsNullOrEmpty(l.warehouse_name) ? "Main Location" : l.warehouse_name, BATCHNAME = "Primary Batch", AMOUNT = GetAmountinOverseasFormat(!isDebit, LINEAMOUNT, isoverseastransaction, vcurrencysymbol, vexchangerate), ACTUALQTY = l.quantity.ToString(), BILLEDQTY = l.quantity.ToString() ,INCLVATRATE = (IsInclusiveTax.Value ? GetAmountinOverseasFormat(false, ((l.quantity * l.rate)), isoverseastransaction, vcurrencysymbol, vexchangerate) : "") });
                        }
                        string account_as = l.account_name;
                        // The sales or purchase setting decides whether taxed lines are remapped
                        // to rate-named ledgers. With Stock_N_Tax, an account containing "sales"
                        // or "purchase", or for purchases an account whose type contains cost of
                        // goods sold, stock or expense, becomes for example "Sales @ 18%" or
                        // "Purchase @ 18%".
                        ZALDENO.eZBtoTallyAccountAs tallyaccountas = (isdrop ? ZBtoTallySalesAccountAs : ZBtoTallyPurchaseAccountAs);
                        if (tallyaccountas == ZALDENO.eZBtoTallyAccountAs.Stock_N_Tax)
                        {
                            if (l.tax_percentage>0)
                            {
                                string accounttype_lower="";
                                if (!isdrop)
                                {
                                    // The account type is looked up only for purchases. Sales
                                    // decide on the account name alone.
                                    ZALDENO.ZOHO.ChartOfAccount ac = ZALDENO.ZU.GetChartOfAccount(account_as, OrgId, AuthToken, LoginClientId, true, ZohoApp);
                                    if (!Utility.Validation.zIsNullOrEmpty(ac.account_type))
                                        accounttype_lower = ac.account_type.ToLower().Replace(" ", "");
                                }
                                if (account_as.ToLower().Contains("sales") || account_as.ToLower().Contains("purchase") || (!Utility.Validation.zIsNullOrEmpty(accounttype_lower) && (accounttype_lower.Contains("costofgoodssold") || accounttype_lower.Contains("stock") || accounttype_lower.Contains("expense"))))
                                {
                                    account_as = (isdrop ? "Sales":"Purchase") + " @ " + l.tax_percentage + "%";
                                }
                            } else if (isVendor)
                            {
                                // Untaxed bill lines under Stock_N_Tax post to the plain
                                // "Purchase" ledger.
                                account_as = "Purchase";
                            }
                        }
                        // Each inventory entry gets a single accounting allocation with the same
                        // discounted amount as the entry.
                        ALLINVENTORYENTRIES.lstACCOUNTINGALLOCATIONS_LIST.Add(new ZALDENO.Tally.ACCOUNTINGALLOCATIONS() { LEDGERNAME = account_as, AMOUNT = GetAmountinOverseasFormat(!isDebit, LINEAMOUNT, isoverseastransaction, vcurrencysymbol, vexchangerate) });
                        objVOUCHER.lstALLINVENTORYENTRIES_LIST.Add(ALLINVENTORYENTRIES);
                    }
                }

                
                List<ZALDENO.ZOHO.Tax> taxes = (List<ZALDENO.ZOHO.Tax>)Getobject(dtls, ZALDENO.CommonStrings.taxes);
                foreach (ZALDENO.ZOHO.Tax t in taxes)
                {
                    // When input and output GST are kept apart, GST ledgers get an "Output "
                    // prefix on sales and "Input " on purchases. The prefix is not applied to
                    // cess.
                    string tax_prefix = (eKeepSeparateInputOutputGST == ZALDENO.eYesNo.Yes ? (isdrop ? "Output " : "Input ") : "");
                    // Taxes are matched by name: CGST, SGST or IGST post as GST, a name containing
                    // cess as CESS, and "standard rate" or "zero rate" names with their own
                    // classification. Other tax names add no entry.
                    if (t.tax_name.ToLower().Contains("sgst") || t.tax_name.ToLower().Contains("cgst") || t.tax_name.ToLower().Contains("igst"))
                        lstLEDGERENTRIES.Add(GetLEDGERENTRIES(tax_prefix + t.tax_name, !isDebit, t.tax_amount, "Normal Rounding", "GST", isoverseastransaction, vcurrencysymbol, vexchangerate));
                    else if (t.tax_name.ToLower().Contains("cess"))
                        lstLEDGERENTRIES.Add(GetLEDGERENTRIES(t.tax_name, !isDebit, t.tax_amount, "Normal Rounding", "CESS", isoverseastransaction, vcurrencysymbol, vexchangerate));
                    else if (t.tax_name.ToLower().Contains("standard rate"))
                        lstLEDGERENTRIES.Add(GetLEDGERENTRIES(tax_prefix + t.tax_name, !isDebit, t.tax_amount, "", "Standard Rate", isoverseastransaction, vcurrencysymbol, vexchangerate));
                    else if (t.tax_name.ToLower().Contains("zero rate"))
                        lstLEDGERENTRIES.Add(GetLEDGERENTRIES(tax_prefix + t.tax_name, !isDebit, t.tax_amount, "", "Zero Rated", isoverseastransaction, vcurrencysymbol, vexchangerate));
                }
                double df_amount = System.Convert.ToDouble(GetProperty(dtls, ZALDENO.CommonStrings.discount_amount));
                if (df_amount!=0)
                {
                    string ledger_as = "Discount Given";
                    if (isdrop) {
                        // Sales look up the "Discount Given" account. Failing that, they use the
                        // first income account in the local chart cache whose name contains
                        // "discount", or the literal name "Discount Given".
                        ledger_as = ZALDENO.ZU.GetChartOfAccount("Discount Given", OrgId, AuthToken, LoginClientId, false, ZohoApp).account_name;
                        if (Validation.zIsNullOrEmpty(ledger_as))
                        {
                            List<ZALDENO.ZOHO.ChartOfAccount> lstTlyCOA = ZALDENO.ZU.lstChartOfAccountLocal.Where(o => o.account_type.ToLower() == "income" && o.account_name.ToLower().Contains("discount")).ToList();
                            ledger_as = (lstTlyCOA.Count > 0 ? lstTlyCOA[0].account_name : "Discount Given");
                        }
                    } else
                    {
                        // Purchases resolve the discount ledger from the record's
                        // discount_account_id.
                        ledger_as = ZALDENO.ZU.GetChartOfAccount(GetProperty(dtls, ZALDENO.CommonStrings.discount_account_id), OrgId, AuthToken, LoginClientId, false, ZohoApp).account_name;
                    }
                    ZALDENO.Tally.LEDGERENTRIES objDiscountLedger = GetLEDGERENTRIES(ledger_as, !isDebit, df_amount * -1, "Normal Rounding", "As User Defined Value", isoverseastransaction, vcurrencysymbol, vexchangerate);
                    string discount = GetProperty(dtls, ZALDENO.CommonStrings.discount);
                    // For a percentage discount, the percent without the sign is also written as
                    // the ledger's rate.
                    if (discount.Contains("%"))
                    {
                        objDiscountLedger.BASICRATEOFINVOICETAX_LIST = new ZALDENO.Tally.BASICRATEOFINVOICETAX_LIST() { BASICRATEOFINVOICETAX = GetProperty(dtls, ZALDENO.CommonStrings.discount).Replace("%", "") };
                    }
                    lstLEDGERENTRIES.Add(objDiscountLedger);
                }
                #region "TDS"
                // TDS is posted negated. Its ledger name comes from tds_tax_name, then from the
                // tax looked up by tds_tax_id, and falls back to the receivable (invoice) or
                // payable ledger. Any failure in this section is swallowed and skips the entry.
                double tds_amount = 0;
                try
                {
                    double dd_tds_amount = System.Convert.ToDouble(GetProperty(dtls, ZALDENO.CommonStrings.tds_amount));
                    if (dd_tds_amount != 0)
                    {
                        tds_amount = dd_tds_amount * -1;
                        string TDSReceivableName = (isCustomer ? ZALDENO.CommonStrings.TDSReceivable : ZALDENO.CommonStrings.TDSPayable);
                        try
                        {
                            TDSName = GetProperty(dtls, ZALDENO.CommonStrings.tds_tax_name);
                        }
                        catch { }
                        if (Utility.Validation.zIsNullOrEmpty(TDSName))
                        {
                            try
                            {
                                TDSName = ZALDENO.ZU.GetOtherTax(GetProperty(dtls, ZALDENO.CommonStrings.tds_tax_id), OrgId, AuthToken, LoginClientId, ZohoApp).tax_name;
                            }
                            catch { }
                        }
                        if (!Utility.Validation.zIsNullOrEmpty(TDSName))
                            TDSReceivableName = TDSName;

                        lstLEDGERENTRIES.Add(GetLEDGERENTRIES(TDSReceivableName, !isDebit, tds_amount, "Normal Rounding", "As User Defined Value", isoverseastransaction, vcurrencysymbol, vexchangerate));
                        try
                        {
                            // The percentage is kept in DodTDSPer for use only if this ledger
                            // turns out to be missing and has to be created.
                            DodTDSPer = System.Convert.ToDouble(GetProperty(dtls, ZALDENO.CommonStrings.tds_percent));
                        }
                        catch { }
                    }
                }
                catch { }
                #endregion
                #region "TCS"
                try
                {
                    double dd_tcs_amount = System.Convert.ToDouble(GetProperty(dtls, ZALDENO.CommonStrings.tcs_amount));
                    if (dd_tcs_amount != 0)
                    {
                        // TCS is posted with its sign as read and reuses tds_amount. When both are
                        // present, the TCS amount replaces the TDS amount in the round-off
                        // calculation below.
                        tds_amount = dd_tcs_amount;
                        string TCSReceivableName = (isCustomer ? ZALDENO.CommonStrings.TCSReceivable : ZALDENO.CommonStrings.TCSPayable);
                        try
                        {
                            TCSName = GetProperty(dtls, ZALDENO.CommonStrings.tcs_tax_name);
                        }
                        catch { }
                        if (Utility.Validation.zIsNullOrEmpty(TCSName))
                        {
                            try
                            {
                                TCSName = ZALDENO.ZU.GetOtherTax(GetProperty(dtls, ZALDENO.CommonStrings.tcs_tax_id), OrgId, AuthToken, LoginClientId, ZohoApp).tax_name;
                            }
                            catch { }
                        }
                        if (!Utility.Validation.zIsNullOrEmpty(TCSName))
                            TCSReceivableName = TCSName;
                        lstLEDGERENTRIES.Add(GetLEDGERENTRIES(TCSReceivableName, !isDebit, tds_amount, "Normal Rounding", "As User Defined Value", isoverseastransaction, vcurrencysymbol, vexchangerate));
                        try
                        {
                            DodTCSPer = System.Convert.ToDouble(GetProperty(dtls, ZALDENO.CommonStrings.tcs_percent));
                        } catch { }
                    }
                }
                catch { }
                #endregion

                // Shipping is posted only when positive. An unreadable value counts as 0.
                double shipping_charge = 0;
                try
                {
                    shipping_charge = System.Convert.ToDouble(GetProperty(dtls, ZALDENO.CommonStrings.shipping_charge));
                }
                catch { }
                if (shipping_charge > 0)
                {
                    double shipping_charge_tax_percentage = 0;
                    try
                    {
                        shipping_charge_tax_percentage = System.Convert.ToDouble(GetProperty(dtls, ZALDENO.CommonStrings.shipping_charge_tax_percentage));
                    }
                    catch { }
                    // With inclusive pricing the tax share is removed. For example, 118 at 18%
                    // gives 118 × 100 / 118 = 100.
                    if (IsInclusiveTax.Value && shipping_charge_tax_percentage>0)
                    {
                        shipping_charge = (shipping_charge * 100) / (100 + shipping_charge_tax_percentage);
                    }
                    lstLEDGERENTRIES.Add(GetLEDGERENTRIES("Shipping Charge", !isDebit, shipping_charge, "Normal Rounding", "As User Defined Value", isoverseastransaction, vcurrencysymbol, vexchangerate));
                }
                // Purchases post the record's adjustment as round-off. Sales recompute it as total
                // − (sub_total + tax_total + tds_amount + shipping) + discount, rounded to two
                // places. For example, 1180.40 − (1000 + 180) gives 0.40.
                double adjustment = System.Convert.ToDouble(GetProperty(dtls, ZALDENO.CommonStrings.adjustment));
                double total_round = adjustment;
                if (isdrop)
                {
                    double subtotal = System.Convert.ToDouble(GetProperty(dtls, ZALDENO.CommonStrings.sub_total));
                    double taxtotal = System.Convert.ToDouble(GetProperty(dtls, ZALDENO.CommonStrings.tax_total));
                    total_round = (total - (subtotal + taxtotal + tds_amount + shipping_charge)) + df_amount;
                    total_round = System.Convert.ToDouble(total_round.ToString("0.00"));
                }
                // A round-off ledger is added only when the figure is non-zero. The
                // totals-mismatch handling at the end looks for it by the name "ROUND OFF".
                if (total_round != 0) lstLEDGERENTRIES.Add(GetLEDGERENTRIES("ROUND OFF", !isDebit, total_round, "Normal Rounding", "As Total Amount Rounding", isoverseastransaction, vcurrencysymbol, vexchangerate));

            }
            #endregion
            // The payment builder fills only the ALLLEDGERENTRIES list and the other builders only
            // the LEDGERENTRIES list; both are attached.
            objVOUCHER.lstLEDGERENTRIES_LIST = lstLEDGERENTRIES;
            objVOUCHER.lstALLLEDGERENTRIES_LIST = lstALLLEDGERENTRIES;
            lstTALLYMESSAGE.Add(new ZALDENO.Tally.TALLYMESSAGE() { VOUCHER = objVOUCHER });
            // The envelope holds the same voucher object, so later changes to objVOUCHER, such as
            // the number suffix or round-off amount, are sent by the next UpsertTally with this
            // envelope.
            ZALDENO.Tally.ENVELOPE objENVELOPE = new ZALDENO.Tally.ENVELOPE();
            objENVELOPE.HEADER = new ZALDENO.Tally.HEADER() { TALLYREQUEST = "Import Data" };
            objENVELOPE.BODY = new ZALDENO.Tally.BODY()
            {
                IMPORTDATA = new ZALDENO.Tally.IMPORTDATA() { REQUESTDATA = new ZALDENO.Tally.REQUESTDATA() { lstTALLYMESSAGE = lstTALLYMESSAGE }, REQUESTDESC = new ZALDENO.Tally.REQUESTDESC() { REPORTNAME = "All Masters" } }
            };
            if (IsExportToTally)
            {
                // The party contact is exported once per id. lstUpdateContactList remembers ids
                // already sent, and a failed export returns its response tagged with the party id.
                if (!Utility.Validation.zIsNullOrEmpty(PartyId) && !lstUpdateContactList.Contains(PartyId))
                {
                    ZALDENO.Tally.RESPONSE r = ExportContact(PartyId, isdrop, AuthToken, OrgId);
                    if (!r.IsSuccess || r.ERRORS == "1")
                    {
                        r.LINEERROR = r.LINEERROR + " | Creating Contact: " + PartyId;
                        return r;
                    }
                    else
                    {
                        lstUpdateContactList.Add(PartyId);
                    }
                }
                ZALDENO.Tally.RESPONSE result = UpsertTally(objENVELOPE, true);
                // A bill whose number already exists is resent once with the current minutes and
                // seconds appended. For example, "B-7" becomes "B-7-4512".
                if (Regex.Match(result.LINEERROR.ToLower(), @".*voucher number .* already exists!").Success && isVendor)
                {
                    objVOUCHER.VOUCHERNUMBER = objVOUCHER.VOUCHERNUMBER + "-" + DateTime.Now.ToString("mmss");
                    result = UpsertTally(objENVELOPE, true);
                }
                bool rebuilt = false;
                // When the target reports a missing ledger named after the party, the contact is
                // exported and the whole voucher rebuilt by calling this method again.
                if (Regex.Match(result.LINEERROR.ToLower(), @".*ledger .* does not exist!").Success)
                {
                    if (!Utility.Validation.zIsNullOrEmpty(PartyId) && result.LINEERROR.Contains(PartyId))
                    {
                        ZALDENO.Tally.RESPONSE r = ExportContact(PartyId, isdrop, AuthToken, OrgId);
                        if (r.IsSuccess && r.ERRORS != "1") { result = GetTallyVoucher(OrgId, AuthToken, ZBVoucherId, objCreatedTrans, VoucherType); rebuilt = true; }
                        else return r;
                    }
                    else
                    {
                        string ledgername = "";
                        try
                        {
                            // Otherwise the ledger name is taken between the first and last
                            // apostrophe of the error. For example, "Ledger 'Sales @ 18%' does not
                            // exist!" gives "Sales @ 18%"; no name found returns the error
                            // unchanged.
                            string s = result.LINEERROR; int q = s.IndexOf("'") + 1;
                            ledgername = s.Substring(q, s.LastIndexOf("'") - q);
                        }
                        catch { }
                        if (Utility.Validation.zIsNullOrEmpty(ledgername)) return result;
                        string tdsledgerparent = "";
                        string tdsledgername = "";
                        double tdspercentage = 0;
                        // If this voucher had a TDS (or else a TCS) ledger, its name, parent and
                        // percentage are passed along so the missing ledger can be created under
                        // the right parent.
                        if (!Utility.Validation.zIsNullOrEmpty(TDSName))
                        {
                            tdsledgerparent = (isCustomer ? ZALDENO.CommonStrings.TDSReceivable : ZALDENO.CommonStrings.TDSPayable);
                            tdsledgername = TDSName;
                            tdspercentage = DodTDSPer;
                        } else if (!Utility.Validation.zIsNullOrEmpty(TCSName))
                        {
                            tdsledgerparent = (isCustomer ? ZALDENO.CommonStrings.TCSReceivable : ZALDENO.CommonStrings.TCSPayable);
                            tdsledgername = TCSName;
                            tdspercentage = DodTCSPer;
                        }
                        ZALDENO.Tally.RESPONSE tdsaccount = ExportChartofAccount(ledgername, AuthToken, OrgId, true, ref tdsledgerparent, !isJournal, tdsledgername, tdspercentage);
                        // A successful ledger creation leads to a full rebuild and resend by
                        // recursion; a failure returns that creation's response.
                        if (tdsaccount.IsSuccess && tdsaccount.ERRORS != "1") { result = GetTallyVoucher(OrgId, AuthToken, ZBVoucherId, objCreatedTrans, VoucherType); rebuilt = true; }
                        else return tdsaccount;
                    }
                }
                // For a missing stock item, the quoted name is stripped of its prefix, suffix and
                // all spaces. For example, "ERRORS | Stock Item 'AB 12' does not exist!" gives
                // "AB12".
                if (Regex.Match(result.LINEERROR.ToLower(), @".*stock item .* does not exist!").Success)
                {
                    string ItemId = result.LINEERROR.Replace("ERRORS | Stock Item '", "").Replace("' does not exist!", "").Replace(" ", "");
                    List<ZALDENO.ZOHO.LineItem> l_lines = new List<ZALDENO.ZOHO.LineItem>();
                    // Combo first components are searched first. Lines match when item_id and the
                    // name contain one another, or, without an item_id, when the space-free
                    // description does.
                    if (SalesLineItems.Count > 0) l_lines = SalesLineItems;
                    else l_lines = (List<ZALDENO.ZOHO.LineItem>)Getobject(dtls, ZALDENO.CommonStrings.line_items);
                    List<ZALDENO.ZOHO.LineItem> lines = l_lines.Where(
                                        o => (!Utility.Validation.zIsNullOrEmpty(o.item_id) && (o.item_id.Contains(ItemId) || ItemId.Contains(o.item_id)))
                                            || (Utility.Validation.zIsNullOrEmpty(o.item_id) && (o.description.Replace("\n", "").Replace(" ", "").Replace("\x2", "").Contains(ItemId) || ItemId.Contains(o.description.Replace("\n", "").Replace(" ", ""))))
                                        ).ToList();
                    // If no combo component matches, the search falls back to the record's own
                    // line items.
                    if (lines.Count == 0 && SalesLineItems.Count>0)
                    {
                        l_lines = (List<ZALDENO.ZOHO.LineItem>)Getobject(dtls, ZALDENO.CommonStrings.line_items);
                        lines = l_lines.Where(o => (!Utility.Validation.zIsNullOrEmpty(o.item_id) && (o.item_id.Contains(ItemId) || ItemId.Contains(o.item_id)))
                                            || (Utility.Validation.zIsNullOrEmpty(o.item_id) && (o.description.Replace("\n", "").Replace(" ", "").Contains(ItemId) || ItemId.Contains(o.description.Replace("\n", "").Replace(" ", ""))))
                                        ).ToList();
                    }
                    bool haserror = false;
                    ZALDENO.Tally.RESPONSE w = new ZALDENO.Tally.RESPONSE();
                    // Every matching line is exported as an item. On any failure, the response of
                    // the last export attempted is returned, or the upsert result when that
                    // response has no error text.
                    foreach (ZALDENO.ZOHO.LineItem l in lines)
                    {
                        w = ExportItem(l, AuthToken, OrgId);
                        if (!w.IsSuccess || w.ERRORS == "1")
                            haserror = true;
                    }
                    if (haserror)
                    {
                        return Utility.Validation.zIsNullOrEmpty(w.LINEERROR) ? result : w;
                    }
                    else
                    {
                        result = GetTallyVoucher(OrgId, AuthToken, ZBVoucherId, objCreatedTrans, VoucherType);
                        rebuilt = true;
                    }
                }
                // Consumption for combo components is exported only when this call did not
                // rebuild, because the recursive rebuild builds its own queue. A missing
                // "Consumption" voucher type is reported as created.
                if (ConsumptionLineItems.Count > 0 && !rebuilt)
                {
                    ZALDENO.Tally.RESPONSE _r = ExportConsumption(ConsumptionLineItems, dtls, AuthToken, OrgId);
                    if (!_r.IsSuccess || _r.ERRORS == "1")
                    {
                        if (_r.LINEERROR == "ERRORS | Voucher Type 'Consumption' does not exist!")
                        {
                            return new ZALDENO.Tally.RESPONSE() { LINEERROR = ZALDENO.CommonStrings.CREATED, IsSuccess = true };
                        }
                        else return _r;
                    }
                }
                #region "Voucher Totals do not Match"
                // Only totals differences under 1 are absorbed. The text after "Diff:" is read,
                // and a Dr suffix makes it negative. For example, "Diff: 0.02 Dr" gives -0.02.
                if (Regex.Match(result.LINEERROR.ToLower(), @".*voucher totals do not match!.*diff:.*").Success)
                {
                    int diffpos = result.LINEERROR.IndexOf("Diff: ") + 5;
                    string diffrmk = result.LINEERROR.Substring(diffpos, result.LINEERROR.Length - diffpos).Trim();
                    string nosidediff = diffrmk.Replace("Cr", "").Replace("Dr", "").Trim();
                    // When the figure holds spaces, only its last token is kept as the number.
                    if (nosidediff.Contains(" ")) nosidediff = nosidediff.Substring(nosidediff.LastIndexOf(" "), nosidediff.Length - nosidediff.LastIndexOf(" ")).Trim();
                    double diff = System.Convert.ToDouble(nosidediff) * (diffrmk.EndsWith("Dr") ? -1 : 1);
                    if (diff > (-1) && diff < 1)
                    {
                        // For overseas deals the difference is converted back to foreign units.
                        // For example, 0.83 at rate 83 becomes 0.01.
                        if(isoverseastransaction) diff = diff / vexchangerate;
                        List<ZALDENO.Tally.LEDGERENTRIES> lstroundoff = objVOUCHER.lstLEDGERENTRIES_LIST.Where(o => o.LEDGERNAME == "ROUND OFF").ToList();
                        // An existing round-off entry is parsed and adjusted: plus the difference
                        // when the party is on the debit side, minus otherwise, rounded to two
                        // places.
                        if (lstroundoff.Count > 0)
                        {
                            double roundvalue = 0;
                            try { roundvalue = System.Convert.ToDouble(GetAmountFromOverseasFormat(lstroundoff[0].AMOUNT, ref vexchangerate, ref vcurrencysymbol)); }
                            catch { }
                            if (isDebit) roundvalue += diff;
                            else roundvalue -= diff;
                            roundvalue = System.Convert.ToDouble(roundvalue.ToString("0.00"));
                            lstroundoff[0].AMOUNT = GetAmountinOverseasFormat(false, roundvalue, isoverseastransaction, vcurrencysymbol, vexchangerate);
                        }
                        else
                        {
                            // Without a round-off entry one is added carrying the difference. For
                            // overseas deals whose converted difference rounds to 0.00, it is
                            // added with 0 instead.
                            if (isoverseastransaction && Validation.zToDouble(diff.ToString("0.00")) == 0)
                                objVOUCHER.lstLEDGERENTRIES_LIST.Add(GetLEDGERENTRIES("ROUND OFF", !isDebit, 0, "Normal Rounding", "As Total Amount Rounding", isoverseastransaction, vcurrencysymbol, vexchangerate));
                            else
                                objVOUCHER.lstLEDGERENTRIES_LIST.Add(GetLEDGERENTRIES("ROUND OFF", !isDebit, diff, "Normal Rounding", "As Total Amount Rounding", isoverseastransaction, vcurrencysymbol, vexchangerate));
                        }
                        // In that overseas case the local-currency part after "=" is corrected
                        // instead. The raw difference is subtracted for a Cr suffix and added
                        // otherwise.
                        if (isoverseastransaction && Validation.zToDouble(diff.ToString("0.00")) == 0)
                        {
                            lstroundoff = objVOUCHER.lstLEDGERENTRIES_LIST.Where(o => o.LEDGERNAME == "ROUND OFF").ToList();
                            string round_total = lstroundoff[0].AMOUNT.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries)[1];
                            Nullable<double> round_total_N = Validation.zToDouble(round_total);
                            if (diffrmk.ToLower().EndsWith("cr"))
                                round_total_N = (round_total_N - Validation.zToDouble(nosidediff));
                            else
                                round_total_N = (round_total_N + Validation.zToDouble(nosidediff));
                            lstroundoff[0].AMOUNT = lstroundoff[0].AMOUNT.Replace(round_total, round_total_N.Value.ToString("0.00"));
                        }
                        // The corrected envelope is resent once, and that response is returned.
                        result = UpsertTally(objENVELOPE, true);
                    }
                }

                #endregion
                return result;
            } else
            {
                // In queue mode the message is appended to the shared EnvExportToXml when it
                // already holds messages; otherwise this envelope becomes the shared one. No send
                // happens here.
                if (EnvExportToXml != null && EnvExportToXml.BODY!=null && EnvExportToXml.BODY.IMPORTDATA != null 
                    && EnvExportToXml.BODY.IMPORTDATA.REQUESTDATA != null && EnvExportToXml.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE != null
                    && EnvExportToXml.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE.Count > 0)
                {
                    EnvExportToXml.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE.AddRange(lstTALLYMESSAGE);
                }
                else
                {
                    EnvExportToXml = objENVELOPE;
                }
                return new ZALDENO.Tally.RESPONSE() { IsSuccess=true };
            }

        }
    }
}
