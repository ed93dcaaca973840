/*
 * Builds a spreadsheet-style DataTable from Tally vouchers in a date range, one table per call,
 * and hands it to ExportData for upload to Zoho Books. SetExcelFileTallyToZB loads the voucher
 * envelope, and loads Zoho contacts, a Tally account list or SKU data only when the voucher type
 * needs them. It then walks each voucher once and sends it down one branch by type:
 * receipt/payment, journal, expense, stock journal, consumption, or the item-based branch used by
 * sales, purchase and note vouchers. Stock item lookups are shared across vouchers through two
 * lists filled lazily within the call. Any early failure shows a message box and stops before
 * export.
 */
using TU = DALTATRA.AppHelper;
using XU = ZALDENO.XmlUtility;
using ZALDENO;
using ZALDENO.Tally;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Utility;
namespace DALTATRA
{
    public partial class frmTallyToZB : BasePage
    {
        private void SetExcelFileTallyToZB(eVoucherType VoucherType)
        {
            // The wait cursor is set first, so every early exit below has to put it back to
            // Cursors.Default itself.
            this.Cursor = Cursors.WaitCursor;
            DateTime fromDate = dtpFromDate.Value;
            DateTime toDate = dtpToDate.Value;
            // TxnProcessed is a form-level counter reset per run; the loop increments it for every
            // voucher message, including those later skipped.
            TxnProcessed = 0;

            // The voucher kind fetched from Tally can differ from the kind being exported: with
            // chkFromJournal ticked every type is read from journal vouchers, and an Expense
            // export is read from Payment vouchers. The rows written later still follow
            // VoucherType, not fetchVoucherType.
            eVoucherType fetchVoucherType = VoucherType;
            if (chkFromJournal.Checked)
                fetchVoucherType = eVoucherType.Journal;
            else if (VoucherType == eVoucherType.Expense)
                fetchVoucherType = eVoucherType.Payment;

            string caption = "";
            string errorMessage = "";
            // GetEnvelopeData gets the source choice (rbtnFromTally), the fetch type's description
            // and name, the report name and the date range, and reports problems through the ref
            // caption and errorMessage instead of throwing to this method.
            ENVELOPE objEnvelope = GetEnvelopeData(rbtnFromTally.Checked, BU.GetDescription(fetchVoucherType), fetchVoucherType.ToString(), "Voucher Register", fromDate, toDate, ref caption, ref errorMessage);
            // Any non-empty error text aborts the run before anything else is loaded, so later
            // code can assume objEnvelope came back without a reported error.
            if (!Validation.zIsNullOrEmpty(errorMessage))
            {
                MessageBox.Show(errorMessage, caption, MessageBoxButtons.OK);
                this.Cursor = Cursors.Default;
                return;
            }

            // IsSetZohoItem is cleared on every run before GetAllAPLSKUData is called; it is read
            // further down to decide whether the "Tally Item Name" and "IsAPProduct" columns exist
            // and whether the item-name column carries the Zoho item name.
            IsSetZohoItem = false;
            // Only the item-bearing voucher types load SKU data; a false result ends the method at
            // once, and this exit leaves the wait cursor in place.
            if (VoucherType == eVoucherType.Sales || VoucherType == eVoucherType.SalesOrder || VoucherType == eVoucherType.Purchase
                || VoucherType == eVoucherType.CreditNote || VoucherType == eVoucherType.VendorCredit)
            {
                if (!GetAllAPLSKUData())
                    return;
            }

            // GetModuleWiseFieldColumn supplies the module's own column layout; the columns added
            // after it are extra working columns that every row branch below may write to.
            DataTable dtExport = GetModuleWiseFieldColumn(VoucherType);
            // Credit notes and vendor credits are the two note types; they get a ContactType
            // column and, further down, a contacts table rather than an accounts table.
            bool isNoteVoucher = VoucherType == eVoucherType.CreditNote || VoucherType == eVoucherType.VendorCredit;
            if (isNoteVoucher)
                dtExport.Columns.Add(CS.ContactType, typeof(string));
            // Consumption rows never write TotalAmount, round-off, discount-account or Action
            // values, so those four columns are added for every other type only.
            if (VoucherType != eVoucherType.Consumption)
            {
                dtExport.Columns.Add(CS.TotalAmount);
                dtExport.Columns.Add("ZohoRoundoffAmt");
                dtExport.Columns.Add("TallyDiscountAccount");
                dtExport.Columns.Add("Action");
            }
            // The two Zoho item columns exist only when IsSetZohoItem was turned on during this
            // run; the row writer checks the same flag before filling them.
            if (IsSetZohoItem)
            {
                dtExport.Columns.Add("Tally Item Name", typeof(string));
                dtExport.Columns.Add("IsAPProduct", typeof(bool));
            }

            // Starts empty so that, outside journal mode or for types other than sales, receipt,
            // purchase and payment, the per-voucher contact match below is never reached with
            // unloaded data.
            List<ZALDENO.ZOHO.Contact> lstZohoContact = new List<ZALDENO.ZOHO.Contact>();
            // In journal mode each non-journal voucher must match a Zoho contact, so the contact
            // list is fetched once here and not per voucher.
            if (chkFromJournal.Checked && VoucherType != eVoucherType.Journal)
            {
                // Refreshes TU.ZohoApp from the stored system value; a missing or non-numeric
                // value is ignored and the earlier TU.ZohoApp is kept.
                try
                {
                    TU.ZohoApp = (eZohoApp)Convert.ToInt32(TU.GetSysValue(CS.SysZohoApp));
                }
                catch
                {
                }
                // Sales and receipts match against Zoho customers, purchases and payments against
                // Zoho vendors; other types leave lstZohoContact empty, which later makes every
                // one of their vouchers skip the contact match and be dropped.
                if (VoucherType == eVoucherType.Sales || VoucherType == eVoucherType.Receipt)
                {
                    ZALDENO.ZOHO.ContactList objCustomerList = ZU.GetList<ZALDENO.ZOHO.ContactList>(new ZALDENO.ZOHO.ZPara() { contact_type = eContactType.customer.ToString() }, OrgId, false, "", TU.ZAuthToken, 0, 5000, TU.ZohoApp, true, TU.LoginClientId);
                    // A non-empty ErrorMessage on the returned list is treated as failure: the
                    // user sees it and nothing is exported.
                    if (Validation.zIsNullOrEmpty(objCustomerList.ErrorMessage))
                        lstZohoContact = objCustomerList.contacts;
                    else
                    {
                        MessageBox.Show(objCustomerList.ErrorMessage, "Get Customer From Zoho Books", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        this.Cursor = Cursors.Default;
                        return;
                    }
                }
                else if (VoucherType == eVoucherType.Purchase || VoucherType == eVoucherType.Payment)
                {
                    ZALDENO.ZOHO.ContactList objVendorList = ZU.GetList<ZALDENO.ZOHO.ContactList>(new ZALDENO.ZOHO.ZPara() { contact_type = eContactType.vendor.ToString() }, OrgId, false, "", TU.ZAuthToken, 0, 5000, TU.ZohoApp, true, TU.LoginClientId);
                    if (Validation.zIsNullOrEmpty(objVendorList.ErrorMessage))
                        lstZohoContact = objVendorList.contacts;
                    else
                    {
                        MessageBox.Show(objVendorList.ErrorMessage, "Get Vendor From Zoho Books", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        this.Cursor = Cursors.Default;
                        return;
                    }
                }
            }

            // dtAccounts stays an empty table unless the block below fills it; the later lookups
            // test Rows.Count before using it, so an empty table switches them to their fallback
            // rules.
            DataTable dtAccounts = new DataTable();
            // Receipts, payments and expenses need the account list to find bank ledgers and to
            // split expenses from payments; note vouchers need it as a contact list to find the
            // party's parent group.
            bool isPaymentVoucher = VoucherType == eVoucherType.Expense || VoucherType == eVoucherType.Receipt || VoucherType == eVoucherType.Payment;
            if (isPaymentVoucher | isNoteVoucher)
            {
                ENVELOPE objAccountEnvelope = new ENVELOPE();
                // The newest XML file, by creation time, anywhere under the XML/AccountFolderName
                // folder is reused as a cached account list, so Tally is asked directly only when
                // no such file exists.
                List<string> lstAccountFiles = Directory.GetFiles(TU.GetExecutablePath() + "/XML/" + AccountFolderName, "*.xml", SearchOption.AllDirectories)
                    .OrderByDescending(d => new FileInfo(d).CreationTime).ToList();
                if (lstAccountFiles.Count == 0)
                {
                    try
                    {
                        // With no cached file the "List of Accounts" report is requested from
                        // Tally; any exception is taken to mean no usable company is open and ends
                        // the run.
                        objAccountEnvelope = TU.GetTallyVoucher("", null, null, false, "List of Accounts", true, AccountFolderName);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Please Select Valid Company in your Tally Account", "Get Accounts", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        this.Cursor = Cursors.Default;
                        return;
                    }
                }
                else
                {
                    // The cached file is read whole as UTF-8 and passed through
                    // TU.ReplaceTallyResposne before deserializing; a deserialize failure is
                    // swallowed, leaving an empty envelope that fails the null checks below and so
                    // leaves dtAccounts empty.
                    StreamReader myReader = new StreamReader(lstAccountFiles[0], Encoding.UTF8);
                    string accountXml = myReader.ReadToEnd();
                    myReader.Close();
                    try
                    {
                        objAccountEnvelope = XU.zDeserializeXML<ENVELOPE>(TU.ReplaceTallyResposne(accountXml));
                    }
                    catch
                    {
                    }
                }
                // Every level down to lstTALLYMESSAGE must be present; if any is null, dtAccounts
                // stays empty and the bank, expense and contact lookups fall back to their
                // no-table behaviour.
                if (objAccountEnvelope.BODY != null && objAccountEnvelope.BODY.IMPORTDATA != null && objAccountEnvelope.BODY.IMPORTDATA.REQUESTDATA != null && objAccountEnvelope.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE != null)
                {
                    if (isNoteVoucher)
                    {
                        dtAccounts = GetContacts(objAccountEnvelope);
                    }
                    else
                    {
                        // GetAccounts' columns are renamed so the filters below can use
                        // CS.AccountName and the "[Account Type]" column; after the rename "Parent
                        // Account" is reachable only as ParentName.
                        dtAccounts = GetAccounts(objAccountEnvelope);
                        dtAccounts.Columns["Account Name"].ColumnName = CS.AccountName;
                        dtAccounts.Columns["Parent Account"].ColumnName = "ParentName";
                    }
                }
            }

            // Both lists live across the whole voucher loop: lstStockItem is filled once on first
            // need from GetItemsFromXML, and lstItemCache holds one resolved entry per item name
            // so later vouchers reuse SKU, HSN, tax and Zoho item details without new lookups.
            List<STOCKITEM> lstStockItem = new List<STOCKITEM>();
            List<VoucherItemDetail> lstItemCache = new List<VoucherItemDetail>();
            // Only messages carrying a VOUCHER are processed; other message kinds in the same
            // envelope are ignored.
            List<TALLYMESSAGE> lstVoucherMessage = objEnvelope.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE.Where(o => o.VOUCHER != null).ToList();
            foreach (TALLYMESSAGE objMessage in lstVoucherMessage)
            {
                TxnProcessed++;
                VOUCHER objVOUCHER = objMessage.VOUCHER;
                // DATE is read as yyyyMMdd text: the first four characters give the year, the next
                // two the month and the next two the day. A voucher with no date is skipped.
                if (Validation.zIsNullOrEmpty(objVOUCHER.DATE))
                    continue;

                string year = objVOUCHER.DATE.Substring(0, 4);
                string month = objVOUCHER.DATE.Substring(4, 2);
                string day = objVOUCHER.DATE.Substring(6, 2);
                DateTime voucherDate = new DateTime(Validation.zToIntVal(year), Validation.zToIntVal(month), Validation.zToIntVal(day));
                // GST treatment and place of supply are worked out once per voucher and copied
                // onto every row it produces; in journal mode the treatment may be replaced by the
                // matched contact's value.
                string gstTreatment = TU.GetGSTTreatmentTallytoZB(objVOUCHER.GSTREGISTRATIONTYPE, objVOUCHER.PARTYGSTIN);
                string placeOfSupply = BU.GetEnumValueFromDescription<eGSTState>(objVOUCHER.PLACEOFSUPPLY);

                // In journal mode a non-journal voucher is kept only when its party ledger name
                // equals a Zoho contact name, ignoring case; vouchers with no party or no match
                // are dropped without a message.
                if (chkFromJournal.Checked && VoucherType != eVoucherType.Journal)
                {
                    if (Validation.zIsNullOrEmpty(objVOUCHER.PARTYLEDGERNAME))
                        continue;
                    List<ZALDENO.ZOHO.Contact> lstMatchedContact = lstZohoContact.Where(o => o.contact_name.ToLower() == objVOUCHER.PARTYLEDGERNAME.ToLower()).ToList();
                    if (lstMatchedContact.Count == 0)
                        continue;
                    gstTreatment = lstMatchedContact[0].gst_treatment;
                }

                // Defaults are reset for each voucher and passed by ref into
                // TU.GetAmountFromOverseasFormat, so a foreign-currency amount read from one
                // ledger entry can change the rate and currency used for the rest of that
                // voucher's rows.
                double exchangeRate = 1d;
                string currencyCode = "INR";

                // Receipt and payment vouchers produce one row per bill allocation of each party
                // entry; a voucher with no party ledger name yields nothing.
                if (VoucherType == eVoucherType.Receipt || VoucherType == eVoucherType.Payment)
                {
                    if (Validation.zIsNullOrEmpty(objVOUCHER.PARTYLEDGERNAME))
                        continue;
                    // IsMultiCustomer is added on first need, so the column exists only when at
                    // least one receipt or payment voucher reaches this point.
                    if (!dtExport.Columns.Contains("IsMultiCustomer"))
                        dtExport.Columns.Add("IsMultiCustomer");

                    bool isValidVoucher = true;
                    string bankLedgerName = "";
                    string referenceNumber = "";
                    string paymentMode = "";
                    List<ALLLEDGERENTRIES> lstPartyEntries = new List<ALLLEDGERENTRIES>();
                    // First pass finds the bank side. An entry with a bank allocation party name
                    // is taken as the bank ledger, and a later one overwrites an earlier one.
                    // While none is found, an entry whose ledger is a Cash, Bank or Long Term
                    // Liability account is taken; with no account table, the first named entry is
                    // taken outright.
                    foreach (ALLLEDGERENTRIES objEntry in objVOUCHER.lstALLLEDGERENTRIES_LIST)
                    {
                        if (Validation.zIsNullOrEmpty(objEntry.LEDGERNAME))
                            continue;
                        if (objEntry.BANKALLOCATIONS_LIST != null && !Validation.zIsNullOrEmpty(objEntry.BANKALLOCATIONS_LIST.BANKPARTYNAME))
                            bankLedgerName = objEntry.LEDGERNAME;
                        if (Validation.zIsNullOrEmpty(bankLedgerName))
                        {
                            if (dtAccounts != null && dtAccounts.Rows.Count > 0)
                            {
                                // BU.ReplaceSCForDataTableSearch prepares the ledger name for the
                                // DataTable filter expression before it is quoted inside the
                                // Select string.
                                DataRow[] drBankAccount = dtAccounts.Select(CS.AccountName + " = '" + BU.ReplaceSCForDataTableSearch(objEntry.LEDGERNAME) + "' AND [Account Type] IN ('Cash','Bank','Long Term Liability')");
                                if (drBankAccount.Length != 0)
                                    bankLedgerName = objEntry.LEDGERNAME;
                            }
                            else
                                bankLedgerName = objEntry.LEDGERNAME;
                        }
                    }

                    // Second pass splits entries: the bank ledger supplies the instrument number
                    // and payment mode, and every other entry that has bill allocations becomes a
                    // party entry. Because bankLedgerName is compared by exact text, every entry
                    // with that ledger name is treated as the bank side.
                    foreach (ALLLEDGERENTRIES objEntry in objVOUCHER.lstALLLEDGERENTRIES_LIST)
                    {
                        if (objEntry.LEDGERNAME == bankLedgerName)
                        {
                            if (objEntry.BANKALLOCATIONS_LIST != null)
                            {
                                if (!Validation.zIsNullOrEmpty(objEntry.BANKALLOCATIONS_LIST.INSTRUMENTNUMBER))
                                    referenceNumber = objEntry.BANKALLOCATIONS_LIST.INSTRUMENTNUMBER;
                                if (!Validation.zIsNullOrEmpty(objEntry.BANKALLOCATIONS_LIST.TRANSACTIONTYPE))
                                    paymentMode = TU.GetTallyTransType(objEntry.BANKALLOCATIONS_LIST.TRANSACTIONTYPE, true);
                            }
                        }
                        else
                        {
                            if (objEntry.lstBILLALLOCATIONS_LIST != null)
                                lstPartyEntries.Add(objEntry);
                            // In journal mode the direction of each non-bank entry is checked: a
                            // receipt whose other side is deemed positive, or a payment whose
                            // other side is not, does not fit the voucher kind, and the whole
                            // voucher is dropped.
                            if (chkFromJournal.Checked)
                            {
                                if ((VoucherType == eVoucherType.Receipt && objEntry.ISDEEMEDPOSITIVE.ToLower() == "yes")
                                    || (VoucherType == eVoucherType.Payment && objEntry.ISDEEMEDPOSITIVE.ToLower() == "no"))
                                {
                                    isValidVoucher = false;
                                    break;
                                }
                            }
                        }
                    }
                    if (!isValidVoucher)
                        continue;

                    // Each party entry's amount is parsed once and shared by all its bill rows, so
                    // a party entry with two bills gives two rows with the same Amount but
                    // different bill names and bill amounts.
                    foreach (ALLLEDGERENTRIES objPartyEntry in lstPartyEntries)
                    {
                        double amount = 0d;
                        if (!Validation.zIsNullOrEmpty(objPartyEntry.AMOUNT))
                        {
                            string amountText = TU.GetAmountFromOverseasFormat(objPartyEntry.AMOUNT, ref exchangeRate, ref currencyCode);
                            amount = TU.GetAmountFromString(ref amountText);
                            bool hasMinus = objPartyEntry.AMOUNT.Contains("-");
                            bool hasRupee = objPartyEntry.AMOUNT.Contains("₹");
                            string deemedPositive = objPartyEntry.ISDEEMEDPOSITIVE.ToLower();
                            // The sign is flipped in four cases that mix the minus sign, the
                            // deemed-positive flag, the voucher kind and whether the text has a
                            // rupee sign. Example: a receipt entry "-500" with deemed positive
                            // "yes" and no rupee sign matches the third case, so the parsed amount
                            // is negated.
                            if ((hasMinus && deemedPositive == "no" && VoucherType == eVoucherType.Receipt && hasRupee)
                                || (!hasMinus && deemedPositive == "yes" && VoucherType == eVoucherType.Payment && hasRupee)
                                || (hasMinus && deemedPositive == "yes" && VoucherType == eVoucherType.Receipt && !hasRupee)
                                || (!hasMinus && deemedPositive == "no" && VoucherType == eVoucherType.Payment && !hasRupee))
                            {
                                amount = -1d * amount;
                            }
                        }
                        foreach (BILLALLOCATIONS objBill in objPartyEntry.lstBILLALLOCATIONS_LIST)
                        {
                            DataRow drPayment = dtExport.NewRow();
                            // Column names come from GetExcelColumnName for the voucher type, so
                            // the same Tally field can land in a differently named column for
                            // receipts and payments.
                            drPayment[GetExcelColumnName(VoucherType, "DATE")] = voucherDate.ToString(CS.yyyyMMdd);
                            drPayment[GetExcelColumnName(VoucherType, "VOUCHERNUMBER")] = objVOUCHER.VOUCHERNUMBER;
                            drPayment[GetExcelColumnName(VoucherType, "PARTYLEDGERNAME")] = objPartyEntry.LEDGERNAME;
                            drPayment[GetExcelColumnName(VoucherType, "Amount")] = amount;
                            drPayment[GetExcelColumnName(VoucherType, "NARRATION")] = objVOUCHER.NARRATION;
                            drPayment[GetExcelColumnName(VoucherType, "ExchangeRate")] = exchangeRate;
                            drPayment[GetExcelColumnName(VoucherType, "PlaceofSupply")] = placeOfSupply;
                            drPayment[GetExcelColumnName(VoucherType, "GSTTreatment")] = gstTreatment;
                            drPayment[GetExcelColumnName(VoucherType, "PARTYGSTIN")] = objVOUCHER.PARTYGSTIN;
                            drPayment[GetExcelColumnName(VoucherType, "Reference")] = referenceNumber;
                            drPayment[GetExcelColumnName(VoucherType, "Mode")] = paymentMode;
                            drPayment[GetExcelColumnName(VoucherType, "ToAccountName")] = bankLedgerName;
                            drPayment[GetExcelColumnName(VoucherType, "BILLALLOCATIONSNAME")] = objBill.NAME;
                            // A zero or blank bill amount leaves the bill-amount cell empty;
                            // otherwise every character except digits and dots is stripped first,
                            // which also removes any minus sign, so the stored bill amount is
                            // never negative.
                            if (!Validation.zIsNullOrEmpty(objBill.AMOUNT) && Validation.zToDouble(objBill.AMOUNT) != 0d)
                            {
                                objBill.AMOUNT = Regex.Replace(objBill.AMOUNT, "[^0-9.]", "");
                                drPayment[GetExcelColumnName(VoucherType, "BILLALLOCATIONSAMOUNT")] = Validation.zToDouble(objBill.AMOUNT);
                            }
                            // "Yes" marks a voucher that pays or receives against more than one
                            // party entry, counting party entries rather than bills.
                            drPayment["IsMultiCustomer"] = lstPartyEntries.Count > 1 ? "Yes" : "No";
                            drPayment["Action"] = objVOUCHER.ACTION;
                            dtExport.Rows.Add(drPayment);
                        }
                    }
                }
                else if (VoucherType == eVoucherType.Journal)
                {
                    // A journal voucher gives one row per ledger entry, with the amount in Debit
                    // when the entry is deemed positive and in Credit otherwise; an entry with no
                    // amount fills neither column.
                    foreach (ALLLEDGERENTRIES objEntry in objVOUCHER.lstALLLEDGERENTRIES_LIST)
                    {
                        DataRow drJournal = dtExport.NewRow();
                        if (!Validation.zIsNullOrEmpty(objVOUCHER.VOUCHERNUMBER))
                        {
                            // Prefix and suffix are filled through Validation.zStringToLetter and
                            // zStringToDigit only when a voucher number exists; otherwise both
                            // stay empty.
                            drJournal["Journal Number Prefix"] = Validation.zStringToLetter(objVOUCHER.VOUCHERNUMBER);
                            drJournal["Journal Number Suffix"] = Validation.zStringToDigit(objVOUCHER.VOUCHERNUMBER);
                        }
                        if (!Validation.zIsNullOrEmpty(objEntry.AMOUNT))
                        {
                            string amountText = TU.GetAmountFromOverseasFormat(objEntry.AMOUNT, ref exchangeRate, ref currencyCode);
                            double amount = TU.GetAmountFromString(ref amountText);
                            if (objEntry.ISDEEMEDPOSITIVE.ToLower() == "yes")
                                drJournal["Debit"] = amount;
                            else
                                drJournal["Credit"] = amount;
                        }
                        drJournal["Journal Date"] = voucherDate.ToString(CS.yyyyMMdd);
                        // An empty narration is written as "-" so the Notes cell is never blank.
                        drJournal["Notes"] = Validation.zIsNullOrEmpty(objVOUCHER.NARRATION) ? "-" : objVOUCHER.NARRATION;
                        // Every journal row is created as a "Draft" of type "Journal", and
                        // Currency and Exchange Rate reflect whatever the amount parsing so far
                        // has set.
                        drJournal["Status"] = "Draft";
                        drJournal["Journal Type"] = "Journal";
                        drJournal["Currency"] = currencyCode;
                        drJournal["Exchange Rate"] = exchangeRate;
                        drJournal["Account"] = objEntry.LEDGERNAME;
                        drJournal["Action"] = objVOUCHER.ACTION;
                        dtExport.Rows.Add(drJournal);
                    }
                }
                else if (VoucherType == eVoucherType.Expense)
                {
                    // Expense exports were read from payment vouchers, and TransType records how
                    // each one is treated. A party ledger not found in the account list is marked
                    // "Payment", one found there is marked "Expense", and with no account table
                    // the value stays empty.
                    if (!dtExport.Columns.Contains("TransType"))
                        dtExport.Columns.Add("TransType");
                    string transType = "";
                    if (dtAccounts != null && dtAccounts.Rows.Count > 0)
                    {
                        // Single quotes in the party name are doubled so the name can sit inside
                        // the quoted DataTable filter.
                        DataRow[] drPartyAccount = dtAccounts.Select(CS.AccountName + " = '" + objVOUCHER.PARTYLEDGERNAME.Replace("'", "''") + "'");
                        if (drPartyAccount.Length == 0)
                            transType = "Payment";
                        else
                            transType = "Expense";
                    }

                    double totalTax = 0d;
                    double partyAmount = 0d;
                    double igstAmount = 0d;
                    int taxLedgerCount = 0;
                    // First pass over the entries: the party ledger's amount, matched without
                    // regard to case, is the gross paid, and SGST, CGST, cess and IGST ledgers are
                    // summed as tax while their count is kept. IGST is also remembered separately
                    // so the tax name can switch to IGST.
                    foreach (ALLLEDGERENTRIES objEntry in objVOUCHER.lstALLLEDGERENTRIES_LIST)
                    {
                        if (Validation.zIsNullOrEmpty(objEntry.LEDGERNAME) || Validation.zIsNullOrEmpty(objEntry.AMOUNT))
                            continue;
                        string amountText = TU.GetAmountFromOverseasFormat(objEntry.AMOUNT, ref exchangeRate, ref currencyCode);
                        double amount = TU.GetAmountFromString(ref amountText);
                        if (objEntry.LEDGERNAME.ToLower() == objVOUCHER.PARTYLEDGERNAME.ToLower())
                            partyAmount = amount;
                        else if (IsTaxLeadger(objEntry.LEDGERNAME, "sgst") || IsTaxLeadger(objEntry.LEDGERNAME, "cgst") || IsTaxLeadger(objEntry.LEDGERNAME, "cess"))
                        {
                            totalTax += amount;
                            taxLedgerCount++;
                        }
                        else if (IsTaxLeadger(objEntry.LEDGERNAME, "igst"))
                        {
                            totalTax += amount;
                            igstAmount = amount;
                            taxLedgerCount++;
                        }
                    }

                    bool isTaxRateUnknown = false;
                    double taxRate = 0d;
                    // The rate is tax divided by the pre-tax amount, rounded to a whole percent
                    // with Math.Round's default to-even rule. Example: party 1180 with tax 180
                    // gives net 1000 and rate 18. A net of zero or less marks the rate as unknown
                    // instead.
                    if (totalTax > 0d && partyAmount > 0d)
                    {
                        double netAmount = partyAmount - totalTax;
                        if (netAmount > 0d)
                            taxRate = Math.Round(100d * totalTax / netAmount);
                        else
                            isTaxRateUnknown = true;
                    }

                    string taxType = "";
                    string taxName = "";
                    // Because the rate is whole, ToString("0.00") always ends in ".00", and
                    // removing it gives names such as "IGST18" or "GST18". Several CGST/SGST/cess
                    // ledgers make a "Tax Group", a single one a "Single" tax.
                    if (igstAmount > 0d)
                    {
                        taxType = "ItemAmount";
                        taxName = "IGST" + taxRate.ToString("0.00").Replace(".00", "");
                    }
                    else
                    {
                        taxType = taxLedgerCount > 1 ? "Tax Group" : "Single";
                        taxName = "GST" + taxRate.ToString("0.00").Replace(".00", "");
                    }

                    // Second pass writes one expense row per non-party ledger. Tax ledgers are
                    // skipped when the rate is known, because their amount is already carried by
                    // TaxPercentage; when the rate is unknown they are written as ordinary expense
                    // lines.
                    foreach (ALLLEDGERENTRIES objEntry in objVOUCHER.lstALLLEDGERENTRIES_LIST)
                    {
                        // The party-ledger skip here compares exact text, unlike the
                        // case-insensitive match of the first pass.
                        if (Validation.zIsNullOrEmpty(objEntry.LEDGERNAME) || objEntry.LEDGERNAME == objVOUCHER.PARTYLEDGERNAME)
                            continue;
                        if ((IsTaxLeadger(objEntry.LEDGERNAME, "sgst") || IsTaxLeadger(objEntry.LEDGERNAME, "cgst") || IsTaxLeadger(objEntry.LEDGERNAME, "cess") || IsTaxLeadger(objEntry.LEDGERNAME, "igst")) && !isTaxRateUnknown)
                            continue;

                        DataRow drExpense = dtExport.NewRow();
                        drExpense[BU.GetDescription(eModuleExpenseField.ExpenseNumber)] = objVOUCHER.VOUCHERNUMBER;
                        drExpense[BU.GetDescription(eModuleExpenseField.ExpenseDate)] = voucherDate.ToString(CS.yyyyMMdd);
                        drExpense[BU.GetDescription(eModuleExpenseField.PaidThrough)] = objVOUCHER.PARTYLEDGERNAME;
                        // Vendor, customer, project and HSN are written empty, and the type,
                        // billable, item type, inclusive-tax and ITC values are fixed for every
                        // expense row.
                        drExpense[BU.GetDescription(eModuleExpenseField.Vendor)] = "";
                        drExpense[BU.GetDescription(eModuleExpenseField.CustomerName)] = "";
                        drExpense[BU.GetDescription(eModuleExpenseField.GSTTreatment)] = gstTreatment;
                        drExpense[BU.GetDescription(eModuleExpenseField.GSTIN)] = objVOUCHER.PARTYGSTIN;
                        drExpense[BU.GetDescription(eModuleExpenseField.CurrencyCode)] = currencyCode;
                        drExpense[BU.GetDescription(eModuleExpenseField.ExchangeRate)] = exchangeRate;
                        drExpense[BU.GetDescription(eModuleExpenseField.ExpenseType)] = "NonMileage";
                        drExpense[BU.GetDescription(eModuleExpenseField.IsBillable)] = "false";
                        if (objEntry.BANKALLOCATIONS_LIST != null)
                        {
                            if (!Validation.zIsNullOrEmpty(objEntry.BANKALLOCATIONS_LIST.INSTRUMENTNUMBER))
                                drExpense[BU.GetDescription(eModuleExpenseField.ReferenceNumber)] = objEntry.BANKALLOCATIONS_LIST.INSTRUMENTNUMBER;
                        }
                        drExpense[BU.GetDescription(eModuleExpenseField.ExpenseAccount)] = objEntry.LEDGERNAME;
                        drExpense[BU.GetDescription(eModuleExpenseField.ExpenseDescription)] = objVOUCHER.NARRATION;
                        // Each entry's own amount is parsed again here and stored as text, and the
                        // parse can again update exchangeRate and currencyCode through the ref
                        // arguments.
                        string amountText = TU.GetAmountFromOverseasFormat(objEntry.AMOUNT, ref exchangeRate, ref currencyCode);
                        double amount = TU.GetAmountFromString(ref amountText);
                        drExpense[BU.GetDescription(eModuleExpenseField.ExpenseAmount)] = amount.ToString();
                        drExpense[BU.GetDescription(eModuleExpenseField.ProjectName)] = "";
                        drExpense[BU.GetDescription(eModuleExpenseField.ItemType)] = "goods";
                        drExpense[BU.GetDescription(eModuleExpenseField.PlaceOfSupply)] = placeOfSupply;
                        drExpense[BU.GetDescription(eModuleExpenseField.HSN)] = "";
                        drExpense[BU.GetDescription(eModuleExpenseField.IsInclusiveTax)] = "false";
                        // Tax columns are filled only for a positive rate; a zero or unknown rate
                        // leaves them empty on every row of the voucher.
                        if (taxRate > 0d)
                        {
                            drExpense[BU.GetDescription(eModuleExpenseField.TaxName)] = taxName;
                            drExpense[BU.GetDescription(eModuleExpenseField.TaxPercentage)] = taxRate;
                            drExpense[BU.GetDescription(eModuleExpenseField.TaxType)] = taxType;
                        }
                        drExpense[BU.GetDescription(eModuleExpenseField.ITCEligibility)] = "eligible";
                        drExpense["Action"] = objVOUCHER.ACTION;
                        drExpense["TransType"] = transType;
                        dtExport.Rows.Add(drExpense);
                    }
                }
                else if (VoucherType == eVoucherType.StockJournal)
                {
                    // Outward entries are queued before inward ones, so a stock journal's source
                    // rows come before its destination rows. Each named entry becomes its own row.
                    List<ALLINVENTORYENTRIES> lstInventoryEntries = new List<ALLINVENTORYENTRIES>();
                    if (objVOUCHER.lstINVENTORYENTRIESOUT_LIST != null && objVOUCHER.lstINVENTORYENTRIESOUT_LIST.Count > 0)
                        lstInventoryEntries.AddRange(objVOUCHER.lstINVENTORYENTRIESOUT_LIST);
                    if (objVOUCHER.lstINVENTORYENTRIESIN_LIST != null && objVOUCHER.lstINVENTORYENTRIESIN_LIST.Count > 0)
                        lstInventoryEntries.AddRange(objVOUCHER.lstINVENTORYENTRIESIN_LIST);
                    foreach (ALLINVENTORYENTRIES objInventory in lstInventoryEntries)
                    {
                        if (Validation.zIsNullOrEmpty(objInventory.STOCKITEMNAME))
                            continue;
                        DataRow drStock = dtExport.NewRow();
                        drStock[BU.GetDescription(eModuleStockJournalField.ReferenceNumber)] = objVOUCHER.VOUCHERNUMBER;
                        drStock[BU.GetDescription(eModuleStockJournalField.Date)] = voucherDate.ToString(CS.yyyyMMdd);
                        string unit = "";
                        double quantity = 1d;
                        double rate = 0d;
                        if (!Validation.zIsNullOrEmpty(objInventory.RATE))
                        {
                            // RATE is split at its last slash: the text after it is the unit and
                            // the text before it the price. Example: "500.00/Nos" gives unit "Nos"
                            // and rate 500. With no slash the whole RATE text becomes the unit.
                            int unitStart = objInventory.RATE.LastIndexOf("/") + 1;
                            if (unitStart > 0)
                                unit = objInventory.RATE.Substring(unitStart, objInventory.RATE.Length - unitStart);
                            else
                                unit = objInventory.RATE;
                            try
                            {
                                // A rate containing "=" is cut at its last "=" and the currency
                                // code removed before parsing; any parse failure, including a null
                                // result from zToDouble, leaves the rate at 0.
                                if (objInventory.RATE.Contains("="))
                                {
                                    int equalIndex = objInventory.RATE.LastIndexOf("=");
                                    rate = Validation.zToDouble(objInventory.RATE.Substring(0, equalIndex).Replace(currencyCode, "").Trim()).Value;
                                }
                                else
                                {
                                    rate = Validation.zToDouble(objInventory.RATE.Replace("/" + unit, "").Trim()).Value;
                                }
                            }
                            catch
                            {
                                rate = 0d;
                            }
                        }
                        try
                        {
                            string qtyText = objInventory.ACTUALQTY.Trim();
                            // Quantity is the ACTUALQTY text before the last occurrence of the
                            // unit, so "2 Nos" with unit "Nos" gives 2. If the unit is not found
                            // or parsing fails, the quantity falls back to 1.
                            quantity = Validation.zToDouble(qtyText.Substring(0, qtyText.LastIndexOf(unit)).Trim()).Value;
                        }
                        catch
                        {
                            quantity = 1d;
                        }
                        string godownName = "";
                        string batchName = "";
                        // Only the first batch allocation's godown and batch name are used, even
                        // when an entry has several.
                        if (objInventory.lstBATCHALLOCATIONS_LIST != null && objInventory.lstBATCHALLOCATIONS_LIST.Count > 0)
                        {
                            godownName = objInventory.lstBATCHALLOCATIONS_LIST[0].GODOWNNAME;
                            batchName = objInventory.lstBATCHALLOCATIONS_LIST[0].BATCHNAME;
                        }
                        // Deemed-positive entries fill the destination columns and the others fill
                        // the source columns, so each row carries one side only.
                        if (objInventory.ISDEEMEDPOSITIVE.ToLower() == "yes")
                        {
                            drStock[BU.GetDescription(eModuleStockJournalField.DestinationItemName)] = objInventory.STOCKITEMNAME;
                            drStock[BU.GetDescription(eModuleStockJournalField.DestinationQuantity)] = quantity;
                            drStock[BU.GetDescription(eModuleStockJournalField.DestinationRate)] = rate;
                            drStock[BU.GetDescription(eModuleStockJournalField.DestinationUnit)] = unit;
                            drStock[BU.GetDescription(eModuleStockJournalField.DestinationBatch)] = batchName;
                            drStock[BU.GetDescription(eModuleStockJournalField.DestinationWarehouse)] = godownName;
                        }
                        else
                        {
                            drStock[BU.GetDescription(eModuleStockJournalField.SourceItemName)] = objInventory.STOCKITEMNAME;
                            drStock[BU.GetDescription(eModuleStockJournalField.SourceQuantity)] = quantity;
                            drStock[BU.GetDescription(eModuleStockJournalField.SourceRate)] = rate;
                            drStock[BU.GetDescription(eModuleStockJournalField.SourceUnit)] = unit;
                            drStock[BU.GetDescription(eModuleStockJournalField.SourceBatch)] = batchName;
                            drStock[BU.GetDescription(eModuleStockJournalField.SourceWarehouse)] = godownName;
                        }
                        drStock["Action"] = objVOUCHER.ACTION;
                        dtExport.Rows.Add(drStock);
                    }
                }
                else if (VoucherType == eVoucherType.Consumption)
                {
                    // Consumption reads outward entries only and writes one row per distinct item
                    // name, summing the quantities of all entries for that item.
                    if (objVOUCHER.lstINVENTORYENTRIESOUT_LIST != null && objVOUCHER.lstINVENTORYENTRIESOUT_LIST.Count > 0)
                    {
                        List<ALLINVENTORYENTRIES> lstOutwardEntries = objVOUCHER.lstINVENTORYENTRIESOUT_LIST;
                        List<string> lstItemNames = lstOutwardEntries.Select(p => p.STOCKITEMNAME).Distinct().ToList();
                        foreach (string StrItemName in lstItemNames)
                        {
                            if (Validation.zIsNullOrEmpty(StrItemName))
                                continue;
                            double totalQuantity = 0d;
                            double alternateQuantity = 0d;
                            double baseQuantity = 0d;
                            List<ALLINVENTORYENTRIES> lstItemEntries = lstOutwardEntries.Where(o => o.STOCKITEMNAME == StrItemName).ToList();
                            foreach (ALLINVENTORYENTRIES objInventory in lstItemEntries)
                            {
                                string unit = "";
                                if (!Validation.zIsNullOrEmpty(objInventory.RATE))
                                {
                                    int unitStart = objInventory.RATE.LastIndexOf("/") + 1;
                                    if (unitStart > 0)
                                        unit = objInventory.RATE.Substring(unitStart, objInventory.RATE.Length - unitStart);
                                    else
                                        unit = objInventory.RATE;
                                }
                                try
                                {
                                    // ReplaceBaseUnit returns the entry's quantity and, through
                                    // the ref arguments, alternate and base quantities that are
                                    // shared across all entries of the item. A null result throws
                                    // on .Value and is swallowed, so that entry adds nothing to
                                    // the total.
                                    totalQuantity += ReplaceBaseUnit(unit, objInventory.ACTUALQTY, ref alternateQuantity, ref baseQuantity).Value;
                                }
                                catch
                                {
                                }
                            }
                            DataRow drConsumption = dtExport.NewRow();
                            drConsumption[BU.GetDescription(eModuleConsumptionField.ReferenceNumber)] = objVOUCHER.VOUCHERNUMBER;
                            drConsumption[BU.GetDescription(eModuleConsumptionField.Date)] = voucherDate.ToString(CS.yyyyMMdd);
                            drConsumption[BU.GetDescription(eModuleConsumptionField.Description)] = objVOUCHER.VOUCHERNUMBER;
                            drConsumption[BU.GetDescription(eModuleConsumptionField.AdjustmentType)] = "quantity";
                            drConsumption[BU.GetDescription(eModuleConsumptionField.Reason)] = "Consumption";
                            drConsumption[BU.GetDescription(eModuleConsumptionField.ItemName)] = StrItemName;
                            drConsumption[BU.GetDescription(eModuleConsumptionField.Account)] = "Cost of Goods Sold";
                            drConsumption[BU.GetDescription(eModuleConsumptionField.InventoryAccount)] = "Inventory Asset";
                            // The adjustment is written as a negative quantity, so 3 units
                            // consumed become -3, against the fixed "Cost of Goods Sold" and
                            // "Inventory Asset" accounts. The voucher number is used as both
                            // reference and description.
                            drConsumption[BU.GetDescription(eModuleConsumptionField.QuantityAdjusted)] = totalQuantity * -1d;
                            drConsumption[BU.GetDescription(eModuleConsumptionField.AlternateQuantity)] = alternateQuantity;
                            drConsumption[BU.GetDescription(eModuleConsumptionField.BaseQuantity)] = baseQuantity;
                            dtExport.Rows.Add(drConsumption);
                        }
                    }
                }
                else
                {
                    // Item-based branch for every remaining type. LEDGERENTRIES_LIST is preferred;
                    // otherwise ALLLEDGERENTRIES are copied over with name and amount only, so
                    // ISDEEMEDPOSITIVE stays unset on the copies.
                    List<LEDGERENTRIES> lstLedgerEntries = new List<LEDGERENTRIES>();
                    if (objVOUCHER.lstLEDGERENTRIES_LIST != null && objVOUCHER.lstLEDGERENTRIES_LIST.Count > 0)
                        lstLedgerEntries = objVOUCHER.lstLEDGERENTRIES_LIST;
                    else if (objVOUCHER.lstALLLEDGERENTRIES_LIST != null && objVOUCHER.lstALLLEDGERENTRIES_LIST.Count > 0)
                    {
                        foreach (ALLLEDGERENTRIES objEntry in objVOUCHER.lstALLLEDGERENTRIES_LIST)
                        {
                            lstLedgerEntries.Add(new LEDGERENTRIES() { LEDGERNAME = objEntry.LEDGERNAME, AMOUNT = objEntry.AMOUNT });
                        }
                    }

                    double totalTax = 0d;
                    double partyAmount = 0d;
                    double TotalIGST = 0d;
                    double discountPercent = 0d;
                    double discountAmount = 0d;
                    double roundOffAmount = 0d;
                    double tdsAmount = 0d;
                    double tcsAmount = 0d;
                    string discountLedgerName = "";
                    string tdsLedgerName = "";
                    string tcsLedgerName = "";
                    List<VoucherItemDetail> lstLedgerItems = new List<VoucherItemDetail>();
                    // Each ledger falls into the first matching group, in this order: party,
                    // SGST/CGST/cess, IGST, round-off, discount, TDS, TCS, or item ledger. A name
                    // such as "discount round off" is therefore treated as round-off, not
                    // discount.
                    foreach (LEDGERENTRIES objLedger in lstLedgerEntries)
                    {
                        if (Validation.zIsNullOrEmpty(objLedger.LEDGERNAME) || Validation.zIsNullOrEmpty(objLedger.AMOUNT))
                            continue;
                        string amountText = TU.GetAmountFromOverseasFormat(objLedger.AMOUNT, ref exchangeRate, ref currencyCode);
                        double amount = TU.GetAmountFromString(ref amountText);
                        string ledgerName = objLedger.LEDGERNAME.ToLower();
                        if (!Validation.zIsNullOrEmpty(objVOUCHER.PARTYLEDGERNAME) && ledgerName == objVOUCHER.PARTYLEDGERNAME.ToLower())
                            partyAmount = amount;
                        else if (IsTaxLeadger(objLedger.LEDGERNAME, "sgst") || IsTaxLeadger(objLedger.LEDGERNAME, "cgst") || IsTaxLeadger(objLedger.LEDGERNAME, "cess")
                            || ledgerName.Contains("cgst") || ledgerName.Contains("sgst"))
                        {
                            totalTax += amount;
                        }
                        else if (IsTaxLeadger(objLedger.LEDGERNAME, "igst"))
                        {
                            totalTax += amount;
                            TotalIGST = amount;
                        }
                        else if (ledgerName.Contains("off") && ledgerName.Contains("round"))
                        {
                            // The round-off sign is worked out from the raw text and the
                            // deemed-positive flag, with a different rule for purchases. For
                            // ledgers copied from ALLLEDGERENTRIES the flag is null, so the
                            // multiplier is always 1 and the parsed sign is kept.
                            if (VoucherType == eVoucherType.Purchase)
                                roundOffAmount = Validation.zToDouble(amountText).Value * ((!objLedger.AMOUNT.Contains("-") && objLedger.ISDEEMEDPOSITIVE != null && objLedger.ISDEEMEDPOSITIVE.ToLower() == "yes") ? -1 : 1);
                            else
                                roundOffAmount = Validation.zToDouble(amountText).Value * ((objLedger.AMOUNT.Contains("-") && objLedger.ISDEEMEDPOSITIVE != null && objLedger.ISDEEMEDPOSITIVE.ToLower() == "no") ? -1 : 1);
                        }
                        else if (ledgerName.Contains("discount"))
                        {
                            // Several discount ledgers add up in discountAmount, but only the last
                            // one's name and stated rate are kept.
                            discountLedgerName = objLedger.LEDGERNAME;
                            discountAmount += amount;
                            if (objLedger.BASICRATEOFINVOICETAX_LIST != null && !Validation.zIsNullOrEmpty(objLedger.BASICRATEOFINVOICETAX_LIST.BASICRATEOFINVOICETAX))
                                discountPercent = Validation.zToDouble(objLedger.BASICRATEOFINVOICETAX_LIST.BASICRATEOFINVOICETAX).Value;
                        }
                        else if (ledgerName.Contains("tds"))
                        {
                            tdsLedgerName = objLedger.LEDGERNAME;
                            tdsAmount = amount;
                        }
                        else if (ledgerName.Contains("tcs"))
                        {
                            tcsLedgerName = objLedger.LEDGERNAME;
                            tcsAmount = amount;
                        }
                        else
                        {
                            // Any other ledger becomes an item line priced at its amount. Its IGST
                            // rate detail, if there is one, gives a per-line tax name and
                            // percentage; a failure while filtering the details leaves the line
                            // without one.
                            List<RATEDETAILS> lstIgstRate = new List<RATEDETAILS>();
                            try
                            {
                                if (objLedger.lstRATEDETAILS_LIST != null)
                                    lstIgstRate = objLedger.lstRATEDETAILS_LIST.Where(o => o.GSTRATEDUTYHEAD.ToLower() == "igst").ToList();
                            }
                            catch
                            {
                            }
                            VoucherItemDetail objLedgerItem = new VoucherItemDetail() { ItemName = objLedger.LEDGERNAME, Rate = amount };
                            objLedgerItem.TaxName = (lstIgstRate.Count > 0 && !Validation.zIsNullOrEmpty(lstIgstRate[0].GSTRATE)) ? lstIgstRate[0].GSTRATEDUTYHEAD : "";
                            objLedgerItem.TaxPercentage = lstIgstRate.Count > 0 ? Validation.zToDouble(lstIgstRate[0].GSTRATE).Value : 0d;
                            lstLedgerItems.Add(objLedgerItem);
                        }
                    }

                    double taxRate = 0d;
                    double zohoRoundOffAmount = 0d;
                    // TDS and TCS are added back before the tax rate is taken, because they reduce
                    // the party amount. Example: party 1080, TDS 100 and tax 180 give net 1000 and
                    // a rate of 18.
                    if (totalTax > 0d && partyAmount > 0d)
                    {
                        // For a purchase with round-off and TDS or TCS, the fractional part of
                        // (round-off minus TDS and TCS) is turned into the nearest-whole
                        // adjustment. Example: TDS 100 and round-off 0.4 give -99.6; its fraction
                        // .6 is above 0.5, so the adjustment is 1 - 0.6 = 0.4. A fraction of .3
                        // would give -0.3.
                        if (VoucherType == eVoucherType.Purchase && roundOffAmount != 0d && (tdsAmount > 0d || tcsAmount > 0d))
                        {
                            double adjustedAmount = (tdsAmount + tcsAmount) * -1d + roundOffAmount;
                            if (adjustedAmount.ToString().Contains("."))
                            {
                                string adjustedText = adjustedAmount.ToString();
                                int dotIndex = adjustedText.LastIndexOf(".");
                                zohoRoundOffAmount = Validation.zToDouble(adjustedText.Substring(dotIndex, adjustedText.Length - dotIndex)).Value;
                                if (zohoRoundOffAmount > 0.5)
                                    zohoRoundOffAmount = 1d - zohoRoundOffAmount;
                                else
                                    zohoRoundOffAmount *= -1d;
                            }
                        }
                        double netAmount = partyAmount + (tdsAmount + tcsAmount) - totalTax;
                        taxRate = Math.Round(100d * totalTax / netAmount);
                    }
                    // When no such adjustment was computed, including when the fraction was
                    // exactly zero, Zoho's round-off simply repeats Tally's round-off amount.
                    if (zohoRoundOffAmount == 0d)
                        zohoRoundOffAmount = roundOffAmount;

                    string defaultTaxName = "";
                    if (TotalIGST > 0d)
                        defaultTaxName = "IGST" + taxRate.ToString("0.00").Replace(".00", "");
                    else
                        defaultTaxName = "GST" + taxRate.ToString("0.00").Replace(".00", "");
                    // Any discount ledger amount or rate makes the discount apply to the whole
                    // voucher; otherwise discounts stay per line.
                    string discountType = (discountPercent > 0d || discountAmount > 0d) ? "entity_level" : "item_level";

                    List<VoucherItemDetail> lstItems = new List<VoucherItemDetail>();
                    // In journal mode only the ledger item lines are exported. Each line uses the
                    // ledger name as its account, and a line without its own IGST detail gets no
                    // tax.
                    if (chkFromJournal.Checked)
                    {
                        foreach (VoucherItemDetail objLedgerItem in lstLedgerItems)
                        {
                            // A line's own rate takes priority; otherwise the voucher-wide rate is
                            // used. The tax name is rebuilt from whichever rate applies, so "IGST"
                            // or "GST" follows the voucher's IGST total, not the line.
                            double itemTaxRate = objLedgerItem.TaxPercentage != 0d ? objLedgerItem.TaxPercentage : Validation.zToDouble(taxRate).Value;
                            string itemTaxName = objLedgerItem.TaxName == "" ? "" : (TotalIGST > 0d ? "IGST" : "GST") + itemTaxRate.ToString("0.00").Replace(".00", "");
                            lstItems.Add(new VoucherItemDetail()
                            {
                                ItemName = objLedgerItem.ItemName,
                                AccountName = objLedgerItem.ItemName,
                                Qty = 1d,
                                Unit = "",
                                Rate = objLedgerItem.Rate,
                                Discount = 0d,
                                TaxPercentage = itemTaxName == "" ? 0d : itemTaxRate,
                                TaxName = itemTaxName,
                                TaxType = TotalIGST > 0d ? "Single" : "Tax Group"
                            });
                        }
                    }
                    else
                    {
                        // Outside journal mode, ledger lines are marked "Without Item" and fall
                        // back to the voucher-wide tax name; the stock items that follow are
                        // marked "With Item".
                        foreach (VoucherItemDetail objLedgerItem in lstLedgerItems)
                        {
                            double itemTaxRate = objLedgerItem.TaxPercentage != 0d ? objLedgerItem.TaxPercentage : Validation.zToDouble(taxRate).Value;
                            string itemTaxName = objLedgerItem.TaxName == "" ? defaultTaxName : (TotalIGST > 0d ? "IGST" : "GST") + itemTaxRate.ToString("0.00").Replace(".00", "");
                            lstItems.Add(new VoucherItemDetail()
                            {
                                MigrationNote = "Without Item",
                                ItemName = objLedgerItem.ItemName,
                                AccountName = objLedgerItem.AccountName,
                                Qty = 1d,
                                Unit = "",
                                Rate = objLedgerItem.Rate,
                                Discount = 0d,
                                TaxPercentage = itemTaxName == "" ? 0d : itemTaxRate,
                                TaxName = itemTaxName,
                                TaxType = TotalIGST > 0d ? "Single" : "Tax Group"
                            });
                        }

                        // Each named inventory entry becomes one "With Item" line. Rate and unit
                        // are parsed as in the stock-journal branch, and quantity has an extra
                        // fallback for amounts given with "=".
                        foreach (ALLINVENTORYENTRIES objInventory in objVOUCHER.lstALLINVENTORYENTRIES_LIST)
                        {
                            if (Validation.zIsNullOrEmpty(objInventory.STOCKITEMNAME))
                                continue;
                            string unit = "";
                            double quantity = 1d;
                            double rate = 0d;
                            double discount = 0d;
                            if (!Validation.zIsNullOrEmpty(objInventory.RATE))
                            {
                                int unitStart = objInventory.RATE.LastIndexOf("/") + 1;
                                if (unitStart > 0)
                                    unit = objInventory.RATE.Substring(unitStart, objInventory.RATE.Length - unitStart);
                                else
                                    unit = objInventory.RATE;
                                try
                                {
                                    if (objInventory.RATE.Contains("="))
                                    {
                                        int equalIndex = objInventory.RATE.LastIndexOf("=");
                                        rate = Validation.zToDouble(objInventory.RATE.Substring(0, equalIndex).Replace(currencyCode, "").Trim()).Value;
                                    }
                                    else
                                    {
                                        rate = Validation.zToDouble(objInventory.RATE.Replace("/" + unit, "").Trim()).Value;
                                    }
                                }
                                catch
                                {
                                    rate = 0d;
                                }
                            }
                            try
                            {
                                string qtyText = objInventory.ACTUALQTY.Trim();
                                quantity = Validation.zToDouble(qtyText.Substring(0, qtyText.LastIndexOf(unit)).Trim()).Value;
                            }
                            catch
                            {
                                try
                                {
                                    // When the rate gave no unit, the unit is taken from the
                                    // quantity text before "=", after its first space. Example:
                                    // "10 Box = 100 Nos" gives unit "Box", and the quantity before
                                    // "Box" is 10. If that also fails, the quantity becomes 1.
                                    if (Validation.zIsNullOrEmpty(unit))
                                    {
                                        int equalIndex = objInventory.ACTUALQTY.LastIndexOf("=");
                                        if (equalIndex > 0)
                                        {
                                            unit = objInventory.ACTUALQTY.Trim().Substring(0, equalIndex - 1);
                                            unit = unit.Substring(unit.IndexOf(" ") + 1).Trim();
                                        }
                                    }
                                    string qtyText = objInventory.ACTUALQTY.Trim();
                                    quantity = Validation.zToDouble(qtyText.Substring(0, qtyText.LastIndexOf(unit)).Trim()).Value;
                                }
                                catch
                                {
                                    quantity = 1d;
                                }
                            }
                            try
                            {
                                // DISCOUNT is read through the same amount parsers as money
                                // values, so its text can again update exchangeRate and
                                // currencyCode; any failure leaves no discount.
                                string discountText = TU.GetAmountFromOverseasFormat(objInventory.DISCOUNT, ref exchangeRate, ref currencyCode);
                                discount = Validation.zToDouble(TU.GetAmountFromString(ref discountText)).Value;
                            }
                            catch
                            {
                                discount = 0d;
                            }
                            double itemAmount = 0d;
                            string itemAmountText = TU.GetAmountFromOverseasFormat(objInventory.AMOUNT, ref exchangeRate, ref currencyCode);
                            try
                            {
                                itemAmount = Math.Abs(Validation.zToDouble(TU.GetAmountFromString(ref itemAmountText)).Value);
                            }
                            catch
                            {
                            }
                            // The unit rate is grossed up from the discounted line amount.
                            // Example: amount 900 after a 10 percent discount on 2 units gives 900
                            // × 100 / 90 / 2 = 500. The amount's sign is dropped first with
                            // Math.Abs.
                            double unitRate = itemAmount * 100d / (100d - discount) / quantity;
                            VoucherItemDetail objVoucherItemDetail = new VoucherItemDetail()
                            {
                                MigrationNote = "With Item",
                                ItemName = Validation.zIsNullOrEmpty(objInventory.STOCKITEMNAME) ? "" : objInventory.STOCKITEMNAME.Replace("\t", " "),
                                Qty = quantity,
                                Unit = unit,
                                Rate = unitRate,
                                Discount = discount
                            };

                            if (VoucherType == eVoucherType.Purchase)
                            {
                                // For a discounted purchase line with a known rate, the
                                // entity-level percent is reset so the discount is carried as an
                                // amount. DISOUNTINRS is taken as a per-unit figure and multiplied
                                // by quantity, and the line's discount value is added to
                                // discountAmount. Example: 500 × 2 at 10 percent adds 100.
                                if (discount > 0d && rate > 0d)
                                {
                                    discountPercent = 0d;
                                    double lineAmount = unitRate * quantity;
                                    double itemDiscountAmount = 0d;
                                    try
                                    {
                                        string itemDiscountText = TU.GetAmountFromOverseasFormat(objInventory.DISOUNTINRS_LIST.DISOUNTINRS, ref exchangeRate, ref currencyCode);
                                        itemDiscountAmount = Validation.zToDouble(TU.GetAmountFromString(ref itemDiscountText)).Value * quantity;
                                    }
                                    catch
                                    {
                                    }
                                    objVoucherItemDetail.DiscountAmount = itemDiscountAmount;
                                    discountAmount += lineAmount * discount / 100d;
                                }
                            }

                            if (VoucherType == eVoucherType.Sales || VoucherType == eVoucherType.Purchase || VoucherType == eVoucherType.CreditNote || VoucherType == eVoucherType.VendorCredit)
                            {
                                // For sales, purchases and both note types, the item's account is
                                // the first accounting allocation's ledger; otherwise AccountName
                                // stays unset.
                                if (objInventory.lstACCOUNTINGALLOCATIONS_LIST != null && objInventory.lstACCOUNTINGALLOCATIONS_LIST.Count > 0)
                                    objVoucherItemDetail.AccountName = objInventory.lstACCOUNTINGALLOCATIONS_LIST[0].LEDGERNAME;
                            }

                            if (!Validation.zIsNullOrEmpty(objVoucherItemDetail.ItemName))
                            {
                                // The first time an item name appears in this run its details are
                                // resolved and stored in lstItemCache; later lines with the same
                                // name copy the stored SKU, HSN, Zoho name and any positive tax
                                // rate instead.
                                List<VoucherItemDetail> lstCachedItem = lstItemCache.Where(o => o.ItemName == objVoucherItemDetail.ItemName).ToList();
                                if (lstCachedItem.Count == 0)
                                {
                                    List<TALLYMESSAGE> lstItemMessage = new List<TALLYMESSAGE>();
                                    // GetItemsFromXML is called only while lstStockItem is still
                                    // empty; GetItemTax runs on those messages before the named
                                    // items are kept. If that load reports an error the list stays
                                    // empty, so the load is tried again for the next uncached
                                    // item.
                                    if (lstStockItem.Count == 0)
                                    {
                                        string itemCaption = "";
                                        string itemError = "";
                                        ENVELOPE objItemEnvelope = GetItemsFromXML(ref itemCaption, ref itemError);
                                        if (Validation.zIsNullOrEmpty(itemError))
                                        {
                                            lstItemMessage = objItemEnvelope.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE.Where(o => o.STOCKITEM != null).ToList();
                                            GetItemTax(lstItemMessage);
                                            foreach (TALLYMESSAGE objItemMessage in lstItemMessage)
                                            {
                                                if (!Validation.zIsNullOrEmpty(objItemMessage.STOCKITEM.NAME))
                                                    lstStockItem.Add(objItemMessage.STOCKITEM);
                                            }
                                        }
                                    }

                                    STOCKITEM objStockItem = new STOCKITEM();
                                    List<STOCKITEM> lstMatchedStockItem = lstStockItem.Where(o => o.NAME == objVoucherItemDetail.ItemName).ToList();
                                    if (lstMatchedStockItem.Count > 0)
                                        objStockItem = lstMatchedStockItem[0];
                                    else
                                    {
                                        // An item missing from the loaded list is queried from
                                        // Tally by name or alias. An exception or a RESPONSE
                                        // element aborts the whole export with a message, and an
                                        // empty collection leaves a blank STOCKITEM.
                                        STATICVARIABLES objStaticVariables = new STATICVARIABLES() { ItemName = objInventory.STOCKITEMNAME };
                                        string filter = "$Name = $$String:##ItemName or $$alias = $$String:##ItemName";
                                        ENVELOPE objStockEnvelope = new ENVELOPE();
                                        try
                                        {
                                            objStockEnvelope = TU.GetTallyData("StockItem", objStaticVariables, new List<string>() { "*" }, filter, false);
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageBox.Show("Please Select Proper Company In Your Tally Software\n\n" + ex.Message, "Get Item", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                            this.Cursor = Cursors.Default;
                                            return;
                                        }
                                        if (objStockEnvelope.RESPONSE != null)
                                        {
                                            MessageBox.Show("Error while fetching Item '" + objInventory.STOCKITEMNAME + "' From Tally\n\n" + objStockEnvelope.RESPONSE.LINEERROR, "Get Item", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                            this.Cursor = Cursors.Default;
                                            return;
                                        }
                                        if (objStockEnvelope.BODY.DATA.COLLECTION.lstSTOCKITEM.Count > 0)
                                            objStockItem = objStockEnvelope.BODY.DATA.COLLECTION.lstSTOCKITEM[0];
                                    }

                                    // The first mailing name, when there is one, is used as the
                                    // SKU.
                                    if (objStockItem.MAILINGNAME_LIST != null && objStockItem.MAILINGNAME_LIST.MAILINGNAME != null)
                                        objVoucherItemDetail.SKU = objStockItem.MAILINGNAME_LIST.MAILINGNAME[0];
                                    if (objStockItem.lstGSTDETAILS != null)
                                    {
                                        GSTDETAILS_LIST latestGstDetail = new GSTDETAILS_LIST();
                                        // The GST detail with the greatest APPLICABLEFROM wins;
                                        // the value is compared as a whole number through
                                        // Convert.ToInt32, so it must be numeric text. A detail
                                        // list without dates leaves no HSN or item tax.
                                        foreach (GSTDETAILS_LIST objGstDetail in objStockItem.lstGSTDETAILS)
                                        {
                                            if (latestGstDetail.APPLICABLEFROM == null || Convert.ToInt32(latestGstDetail.APPLICABLEFROM) < Convert.ToInt32(objGstDetail.APPLICABLEFROM))
                                                latestGstDetail = objGstDetail;
                                        }
                                        if (latestGstDetail.APPLICABLEFROM != null)
                                        {
                                            objVoucherItemDetail.HSNCode = latestGstDetail.HSNCODE;
                                            if (Validation.zIsNullOrEmpty(objVoucherItemDetail.HSNCode))
                                            {
                                                HSNDETAILS_LIST latestHsnDetail = new HSNDETAILS_LIST();
                                                // When the latest GST detail has no HSN code, the
                                                // HSN details are scanned and the code is taken from
                                                // the one with the latest APPLICABLEFROM.
                                                foreach (HSNDETAILS_LIST objHsnDetail in objStockItem.lstHSNDETAILS)
                                                {
                                                    if (Validation.zIsNullOrEmpty(objVoucherItemDetail.HSNCode) || Convert.ToInt32(latestHsnDetail.APPLICABLEFROM) < Convert.ToInt32(objHsnDetail.APPLICABLEFROM))
                                                    {
                                                        objVoucherItemDetail.HSNCode = objHsnDetail.HSNCODE;
                                                        latestHsnDetail = objHsnDetail;
                                                    }
                                                }
                                            }
                                            // IGST-type heads are wanted when the voucher carries
                                            // IGST, and state/central heads otherwise.
                                            List<RATEDETAILS_LIST> lstRateDetail = latestGstDetail.STATEWISEDETAILS_LIST.RATEDETAILS_LIST.Where(o => o.GSTRATEDUTYHEAD != null
                                                && ((TotalIGST > 0d && (o.GSTRATEDUTYHEAD.ToLower().Contains("igst") || o.GSTRATEDUTYHEAD.ToLower().Contains("integrated tax")))
                                                    || (TotalIGST == 0d && (o.GSTRATEDUTYHEAD.ToLower().Contains("state tax") || o.GSTRATEDUTYHEAD.ToLower().Contains("central tax") || o.GSTRATEDUTYHEAD.ToLower().Contains("cgst") || o.GSTRATEDUTYHEAD.ToLower().Contains("sgst"))))).ToList();
                                            if (lstRateDetail.Count > 0 && lstRateDetail[0].GSTRATE != null && Validation.zIsDouble(lstRateDetail[0].GSTRATE.Trim(), false))
                                            {
                                                // A state or central head holds one half of
                                                // intra-state GST, so its rate is doubled. Example:
                                                // a central tax rate of 9 gives 18 and the name
                                                // "GST18". An IGST rate is used as it is.
                                                double rateMultiplier = TotalIGST > 0d ? 1 : 2;
                                                objVoucherItemDetail.TaxPercentage = rateMultiplier * Validation.zToDouble(lstRateDetail[0].GSTRATE.Trim()).Value;
                                                objVoucherItemDetail.TaxName = (TotalIGST > 0d ? "IGST" : "GST") + objVoucherItemDetail.TaxPercentage.ToString("0.00").Replace(".00", "");
                                                objVoucherItemDetail.TaxType = TotalIGST > 0d ? "Single" : "Tax Group";
                                            }
                                        }
                                    }
                                    bool isAPProduct = false;
                                    // GetZohoItemNameFromFile maps the SKU and Tally name to a
                                    // Zoho item name and reports through the out argument whether
                                    // it is an AP product; both are cached with the item.
                                    objVoucherItemDetail.ZohoItemName = GetZohoItemNameFromFile(objVoucherItemDetail.SKU, objVoucherItemDetail.ItemName, out isAPProduct);
                                    objVoucherItemDetail.IsAPProduct = isAPProduct;
                                    lstItemCache.Add(objVoucherItemDetail);
                                }
                                else
                                {
                                    objVoucherItemDetail.ZohoItemName = lstCachedItem[0].ZohoItemName;
                                    objVoucherItemDetail.IsAPProduct = lstCachedItem[0].IsAPProduct;
                                    objVoucherItemDetail.SKU = lstCachedItem[0].SKU;
                                    objVoucherItemDetail.HSNCode = lstCachedItem[0].HSNCode;
                                    // Only a positive cached rate is copied, so a cached item
                                    // without tax keeps the rate this line got from its own ledger
                                    // fallback.
                                    if (lstCachedItem[0].TaxPercentage > 0d)
                                    {
                                        objVoucherItemDetail.TaxPercentage = lstCachedItem[0].TaxPercentage;
                                        objVoucherItemDetail.TaxName = (TotalIGST > 0d ? "IGST" : "GST") + lstCachedItem[0].TaxPercentage.ToString("0.00").Replace(".00", "");
                                        objVoucherItemDetail.TaxType = TotalIGST > 0d ? "Single" : "Tax Group";
                                    }
                                }
                            }

                            List<ZALDENO.ZOHO.CustomField> lstCustomField = new List<ZALDENO.ZOHO.CustomField>();
                            // Optional start and end dates, read as yyyyMMdd like the voucher
                            // date, become custom fields that the row writer turns into columns.
                            if (objInventory.IDVSTDT_LIST != null && objInventory.IDVSTDT_LIST.Count > 0 && !Validation.zIsNullOrEmpty(objInventory.IDVSTDT_LIST[0].IDVStDt))
                            {
                                string startDateText = objInventory.IDVSTDT_LIST[0].IDVStDt;
                                DateTime startDate = new DateTime(Validation.zToIntVal(startDateText.Substring(0, 4)), Validation.zToIntVal(startDateText.Substring(4, 2)), Validation.zToIntVal(startDateText.Substring(6, 2)));
                                lstCustomField.Add(new ZALDENO.ZOHO.CustomField() { label = "Start Date", value = startDate.ToString(CS.yyyyMMdd) });
                            }
                            if (objInventory.IDVENDDT_LIST != null && objInventory.IDVENDDT_LIST.Count > 0 && !Validation.zIsNullOrEmpty(objInventory.IDVENDDT_LIST[0].IDVEndDt))
                            {
                                string endDateText = objInventory.IDVENDDT_LIST[0].IDVEndDt;
                                DateTime endDate = new DateTime(Validation.zToIntVal(endDateText.Substring(0, 4)), Validation.zToIntVal(endDateText.Substring(4, 2)), Validation.zToIntVal(endDateText.Substring(6, 2)));
                                lstCustomField.Add(new ZALDENO.ZOHO.CustomField() { label = "End Date", value = endDate.ToString(CS.yyyyMMdd) });
                            }
                            objVoucherItemDetail.lstCustomField = lstCustomField;
                            if (objInventory.lstBATCHALLOCATIONS_LIST != null && objInventory.lstBATCHALLOCATIONS_LIST.Count > 0)
                                objVoucherItemDetail.lstBatchDetails = objInventory.lstBATCHALLOCATIONS_LIST;
                            lstItems.Add(objVoucherItemDetail);
                        }
                    }

                    string contactType = "";
                    // For note vouchers the party is looked up by Display Name in the contacts
                    // table. A parent of "Sundry Debtors", compared lowercased with spaces
                    // removed, makes it a Customer; any other parent makes it a Vendor, and with
                    // no match the contact type stays empty.
                    if (!Validation.zIsNullOrEmpty(objVOUCHER.PARTYLEDGERNAME) & isNoteVoucher)
                    {
                        if (dtAccounts != null && dtAccounts.Rows.Count > 0)
                        {
                            DataRow[] drContact = dtAccounts.Select("[Display Name] = '" + BU.ReplaceSCForDataTableSearch(objVOUCHER.PARTYLEDGERNAME) + "'");
                            if (drContact.Length != 0 && !Validation.zIsNullOrEmpty(drContact[0]["Parent"]))
                                contactType = drContact[0]["Parent"].ToString().ToLower().Replace(" ", "") == "sundrydebtors" ? "Customer" : "Vendor";
                        }
                    }

                    // Each item line is written once per batch allocation, or once with an
                    // empty-godown batch when it has none, so a line split over three batches
                    // gives three rows with the same item values.
                    foreach (VoucherItemDetail objItemDetail in lstItems)
                    {
                        List<BATCHALLOCATIONS> lstBatch = new List<BATCHALLOCATIONS>();
                        if (objItemDetail.lstBatchDetails.Count > 0)
                            lstBatch = objItemDetail.lstBatchDetails;
                        else
                            lstBatch.Add(new BATCHALLOCATIONS() { GODOWNNAME = "" });
                        foreach (BATCHALLOCATIONS objBatch in lstBatch)
                        {
                            DataRow drItem = dtExport.NewRow();
                            drItem[GetExcelColumnName(VoucherType, "DATE")] = voucherDate.ToString(CS.yyyyMMdd);
                            // For credit notes the Tally voucher number goes into an added
                            // "Voucher Number" column, while the module's voucher-number column
                            // gets VATPARTYTRANSRETURNNUMBER.
                            if (VoucherType == eVoucherType.CreditNote)
                            {
                                if (!dtExport.Columns.Contains("Voucher Number"))
                                    dtExport.Columns.Add("Voucher Number");
                                drItem["Voucher Number"] = objVOUCHER.VOUCHERNUMBER;
                                drItem[GetExcelColumnName(VoucherType, "VOUCHERNUMBER")] = objVOUCHER.VATPARTYTRANSRETURNNUMBER;
                            }
                            else
                            {
                                drItem[GetExcelColumnName(VoucherType, "VOUCHERNUMBER")] = objVOUCHER.VOUCHERNUMBER;
                            }
                            if (dtExport.Columns.Contains("Cost Centre"))
                                drItem["Cost Centre"] = objVOUCHER.COSTCENTRENAME;
                            drItem[GetExcelColumnName(VoucherType, "REFERENCE")] = objVOUCHER.REFERENCE;
                            drItem[GetExcelColumnName(VoucherType, "PARTYLEDGERNAME")] = objVOUCHER.PARTYLEDGERNAME;
                            if (isNoteVoucher)
                                drItem[CS.ContactType] = contactType;
                            drItem[GetExcelColumnName(VoucherType, "PARTYGSTIN")] = objVOUCHER.PARTYGSTIN;
                            drItem[GetExcelColumnName(VoucherType, "GSTTreatment")] = gstTreatment;
                            drItem[GetExcelColumnName(VoucherType, "PlaceofSupply")] = placeOfSupply;
                            drItem[GetExcelColumnName(VoucherType, "NARRATION")] = objVOUCHER.NARRATION;
                            // Voucher-level values such as party, GST, discount, currency and
                            // round-off are repeated on every item row of the voucher.
                            drItem[GetExcelColumnName(VoucherType, "IsDiscountBeforeTax")] = "true";
                            drItem[GetExcelColumnName(VoucherType, "EntityDiscountPercent")] = discountPercent;
                            drItem[GetExcelColumnName(VoucherType, "EntityDiscountAmount")] = discountAmount;
                            // A DataRow indexer throws for a column the table lacks, so the
                            // wrapped assignments skip columns that this voucher type's layout
                            // does not define.
                            try
                            {
                                // The discount account is the fixed "DISCOUNT RECEIVED" whenever a
                                // discount amount exists; the Tally discount ledger name is kept
                                // separately in TallyDiscountAccount.
                                drItem[GetExcelColumnName(VoucherType, "DiscountAccount")] = discountAmount > 0d ? "DISCOUNT RECEIVED" : "";
                            }
                            catch
                            {
                            }
                            drItem["TallyDiscountAccount"] = discountLedgerName;
                            drItem[GetExcelColumnName(VoucherType, "IsInclusiveTax")] = "false";
                            drItem[GetExcelColumnName(VoucherType, "CurrencyCode")] = currencyCode;
                            drItem[GetExcelColumnName(VoucherType, "ExchangeRate")] = exchangeRate;
                            if (roundOffAmount != 0d)
                                drItem[GetExcelColumnName(VoucherType, "RoundOffAmount")] = roundOffAmount;
                            if (zohoRoundOffAmount != 0d)
                                drItem[GetExcelColumnName(VoucherType, "ZohoRoundoffAmt")] = zohoRoundOffAmount;
                            try
                            {
                                drItem[GetExcelColumnName(VoucherType, "DiscountType")] = discountType;
                            }
                            catch
                            {
                            }
                            drItem[GetExcelColumnName(VoucherType, "STOCKITEMNAME")] = objItemDetail.ItemName;
                            if (IsSetZohoItem)
                            {
                                drItem["Tally Item Name"] = objItemDetail.ItemName;
                                drItem["IsAPProduct"] = objItemDetail.IsAPProduct;
                                // With Zoho item mapping on, the item-name column is given the
                                // Zoho name and the Tally name moves to "Tally Item Name".
                                drItem[GetExcelColumnName(VoucherType, "STOCKITEMNAME")] = objItemDetail.ZohoItemName;
                            }
                            drItem[GetExcelColumnName(VoucherType, "ACTUALQTY")] = objItemDetail.Qty.ToString();
                            // The rate is written as text with any "Rs." removed; a zero discount
                            // or discount amount is written as an empty cell.
                            drItem[GetExcelColumnName(VoucherType, "RATE")] = objItemDetail.Rate.ToString().Replace("Rs.", "");
                            try
                            {
                                drItem[GetExcelColumnName(VoucherType, "DISCOUNT")] = objItemDetail.Discount == 0d ? "" : objItemDetail.Discount.ToString();
                            }
                            catch
                            {
                            }
                            try
                            {
                                drItem[GetExcelColumnName(VoucherType, "DISCOUNTAMOUNT")] = objItemDetail.DiscountAmount == 0d ? "" : objItemDetail.DiscountAmount.ToString();
                            }
                            catch
                            {
                            }
                            try
                            {
                                drItem[GetExcelColumnName(VoucherType, "Usageunit")] = objItemDetail.Unit;
                            }
                            catch
                            {
                            }
                            // Tax columns are filled only when the line has a positive percentage,
                            // so untaxed lines leave them empty.
                            if (objItemDetail.TaxPercentage > 0d)
                            {
                                drItem[GetExcelColumnName(VoucherType, "TaxName")] = objItemDetail.TaxName;
                                drItem[GetExcelColumnName(VoucherType, "TaxPercentage")] = objItemDetail.TaxPercentage;
                                drItem[GetExcelColumnName(VoucherType, "TaxType")] = objItemDetail.TaxType;
                            }
                            try
                            {
                                // A non-empty SKU is written with a leading apostrophe, the usual
                                // spreadsheet mark for text.
                                drItem[GetExcelColumnName(VoucherType, "SKU")] = Validation.zIsNullOrEmpty(objItemDetail.SKU) ? "" : "'" + objItemDetail.SKU;
                            }
                            catch
                            {
                            }
                            try
                            {
                                drItem[GetExcelColumnName(VoucherType, "HSN")] = objItemDetail.HSNCode;
                            }
                            catch
                            {
                            }
                            // The account column for each item-bearing type is filled from the
                            // line's AccountName; credit notes also get a reason from the GST
                            // nature of return, and vendor credits are set to "Draft".
                            if (VoucherType == eVoucherType.Purchase)
                            {
                                drItem[BU.GetDescription(eModuleBillField.Account)] = objItemDetail.AccountName;
                            }
                            else if (VoucherType == eVoucherType.CreditNote)
                            {
                                drItem[BU.GetDescription(eModuleBillField.Account)] = objItemDetail.AccountName;
                                drItem[BU.GetDescription(eModuleCreditNoteField.Reason)] = TU.GetTallyGstReason(objVOUCHER.GSTNATUREOFRETURN, true);
                            }
                            else if (VoucherType == eVoucherType.VendorCredit)
                            {
                                drItem[BU.GetDescription(eModuleBillField.Account)] = objItemDetail.AccountName;
                                drItem[BU.GetDescription(eModuleVendorCreditField.Status)] = "Draft";
                            }
                            else if (VoucherType == eVoucherType.Sales)
                            {
                                drItem[BU.GetDescription(eModuleInvoiceField.Account)] = objItemDetail.AccountName;
                            }
                            // TDS and TCS names are written whenever the ledger exists, but their
                            // amounts only when positive.
                            if (!Validation.zIsNullOrEmpty(tdsLedgerName))
                            {
                                try
                                {
                                    drItem[GetExcelColumnName(VoucherType, "TDSName")] = tdsLedgerName;
                                }
                                catch
                                {
                                }
                                if (tdsAmount > 0d)
                                {
                                    try
                                    {
                                        drItem[GetExcelColumnName(VoucherType, "TDSAmount")] = tdsAmount;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            if (!Validation.zIsNullOrEmpty(tcsLedgerName))
                            {
                                try
                                {
                                    drItem[GetExcelColumnName(VoucherType, "TCSName")] = tcsLedgerName;
                                }
                                catch
                                {
                                }
                                if (tcsAmount > 0d)
                                {
                                    try
                                    {
                                        drItem[GetExcelColumnName(VoucherType, "TCSAmount")] = tcsAmount;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            // Custom-field columns are added the first time a label appears, so
                            // rows written earlier in the run have those cells empty.
                            foreach (ZALDENO.ZOHO.CustomField objCustomField in objItemDetail.lstCustomField)
                            {
                                if (!dtExport.Columns.Contains(objCustomField.label))
                                    dtExport.Columns.Add(objCustomField.label);
                                drItem[objCustomField.label] = objCustomField.value.ToString();
                            }
                            if (!Validation.zIsNullOrEmpty(objItemDetail.MigrationNote))
                            {
                                if (!dtExport.Columns.Contains("MigrationNote"))
                                    dtExport.Columns.Add("MigrationNote");
                                drItem["MigrationNote"] = objItemDetail.MigrationNote;
                            }
                            // TotalAmount is the party ledger amount of the whole voucher,
                            // repeated on every row and not a per-line total.
                            drItem[CS.TotalAmount] = partyAmount;
                            drItem["Action"] = objVOUCHER.ACTION;
                            // Warehouse and batch columns are filled only for real batch
                            // allocations with a godown; the placeholder batch added for
                            // batch-less lines skips this block.
                            if (!Validation.zIsNullOrEmpty(objBatch.GODOWNNAME))
                            {
                                string manufacturedDate = "";
                                if (!Validation.zIsNullOrEmpty(objBatch.MFDON))
                                {
                                    // MFDON is read as yyyyMMdd like the voucher date; an empty
                                    // value leaves the manufactured date blank.
                                    string mfgYear = objBatch.MFDON.Substring(0, 4);
                                    string mfgMonth = objBatch.MFDON.Substring(4, 2);
                                    string mfgDay = objBatch.MFDON.Substring(6, 2);
                                    manufacturedDate = new DateTime(Validation.zToIntVal(mfgYear), Validation.zToIntVal(mfgMonth), Validation.zToIntVal(mfgDay)).ToString(CS.yyyyMMdd);
                                }
                                try
                                {
                                    drItem[GetExcelColumnName(VoucherType, "WarehouseName")] = Validation.zIsNullOrEmpty(objBatch.GODOWNNAME) ? "" : objBatch.GODOWNNAME;
                                }
                                catch
                                {
                                }
                                try
                                {
                                    drItem[GetExcelColumnName(VoucherType, "BatchReference")] = Validation.zIsNullOrEmpty(objBatch.BATCHNAME) ? "" : objBatch.BATCHNAME;
                                }
                                catch
                                {
                                }
                                try
                                {
                                    drItem[GetExcelColumnName(VoucherType, "ManufacturerBatch")] = "";
                                }
                                catch
                                {
                                }
                                try
                                {
                                    drItem[GetExcelColumnName(VoucherType, "ManufacturedDate")] = manufacturedDate;
                                }
                                catch
                                {
                                }
                                try
                                {
                                    // EXPIRYPERIOD is parsed with Convert.ToDateTime; a parse
                                    // failure is swallowed and the expiry cell stays empty.
                                    drItem[GetExcelColumnName(VoucherType, "ExpiryDate")] = Validation.zIsNullOrEmpty(objBatch.EXPIRYPERIOD) ? "" : Convert.ToDateTime(objBatch.EXPIRYPERIOD).ToString(CS.yyyyMMdd);
                                }
                                catch
                                {
                                }
                                try
                                {
                                    // Batch quantity is written without its unit text, so "5 Nos"
                                    // with unit "Nos" becomes "5".
                                    drItem[GetExcelColumnName(VoucherType, "QuantityIn")] = Validation.zIsNullOrEmpty(objBatch.ACTUALQTY) ? "" : objBatch.ACTUALQTY.Replace(objItemDetail.Unit, "").Trim();
                                }
                                catch
                                {
                                }
                            }
                            dtExport.Rows.Add(drItem);
                        }
                    }
                }
            }

            // An empty table ends the run with a message only; rows from any voucher lead to
            // export.
            if (dtExport.Rows.Count == 0)
            {
                MessageBox.Show("There is No Data Found.", "No Data", MessageBoxButtons.OK);
                this.Cursor = Cursors.Default;
            }
            else
            {
                // The table is named after the voucher type and passed to ExportData as a
                // one-element list, after which the form is disposed.
                dtExport.TableName = VoucherType.ToString();
                List<DataTable> lstExportTable = new List<DataTable>();
                lstExportTable.Add(dtExport);
                ExportData(lstExportTable, "");
                Dispose();
                this.Cursor = Cursors.Default;
            }
        }
    }
}
