/*
 * Turns Tally master data, read as an ENVELOPE of TALLYMESSAGE entries, into DataTables that
 * ExportData writes out: contacts with a chart of accounts, or a stock-item sheet. For accounts,
 * GetAccounts stores the filtered messages in lstTALLYMESSAGEAll and clears lstFullAccountName.
 * lstToDataTable then reads both fields while it walks the group tree depth first, so GetAccounts
 * must run first. For stock, an optional SKU list is cached in lstGlobalAllAPLSKU, and
 * IsSetZohoItem decides the extra columns and the item names. The voucher buttons each pass one
 * eVoucherType to SetExcelFileTallyToZB, and the organisation combo keeps OrgId current.
 */
using TU = DALTATRA.AppHelper;
using ZALDENO;
using ZALDENO.Tally;
using ZALDENO.Zoho;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Imaging;
using static DALTATRA.frmTallyToZB;

namespace DALTATRA
{
    public partial class frmTallyToZB : BasePage
    {
        /// <summary>
        /// Builds the ChartofAccounts table from one row per group or ledger found under each
        /// top-level group, with the root group's name used as the account type source for its
        /// whole subtree.
        /// </summary>
        private DataTable GetAccounts(ENVELOPE objAllMaster)
        {
            DataTable dtChartofAccount = new DataTable();
            dtChartofAccount.Columns.Add("Account Name");
            dtChartofAccount.Columns.Add("Account Code");
            dtChartofAccount.Columns.Add("Description");
            dtChartofAccount.Columns.Add("Account Type");
            dtChartofAccount.Columns.Add("Parent Account");
            dtChartofAccount.Columns.Add("Account #");
            dtChartofAccount.Columns.Add("Currency");
            dtChartofAccount.Columns.Add("Debit");
            dtChartofAccount.Columns.Add("Credit");
            dtChartofAccount.Columns.Add("Opening Balance");
            dtChartofAccount.Columns.Add("Debit or Credit");

            // A ledger passes unless its parent is Sundry Debtors or Sundry Creditors. A group
            // message is dropped only if its list is empty, if every group in it has Sundry
            // Debtors as parent, or if every one has Sundry Creditors. The result is kept in a
            // field because lstToDataTable searches it for children at every level.
            lstTALLYMESSAGEAll = objAllMaster.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE
                .Where(o => (o.LEDGER != null && o.LEDGER.PARENT != "Sundry Debtors"
                && o.LEDGER.PARENT != "Sundry Creditors")
                    || (o.lstGROUP != null && o.lstGROUP.Where(d => d.PARENT != "Sundry Debtors").ToList().Count > 0
                        && o.lstGROUP.Where(c => c.PARENT != "Sundry Creditors").ToList().Count > 0)).ToList();

            // Cleared on every call, so duplicate detection covers only this export; otherwise a
            // second click would skip every account added before.
            lstFullAccountName = new List<string>();
            // Roots are group entries with an empty PARENT. A message counts if any of its groups
            // is a root.
            List<TALLYMESSAGE> objLedger = lstTALLYMESSAGEAll.Where(o => o.lstGROUP != null
            && o.lstGROUP.Where(g => g.PARENT.zIsNullOrEmpty()).ToList().Count > 0).ToList();

            foreach (TALLYMESSAGE t in objLedger)
            {
                foreach (var objParentLedger in t.lstGROUP.Where(g => g.PARENT.zIsNullOrEmpty()).ToList())
                {
                    // Direct children of this root: any group list or ledger whose PARENT is the
                    // root's name.
                    var lst = lstTALLYMESSAGEAll.Where(o => (o.lstGROUP != null && o.lstGROUP.Where(c => c.PARENT == objParentLedger.NAME).ToList().Count > 0) ||
                (o.LEDGER != null && o.LEDGER.PARENT == objParentLedger.NAME)).ToList();

                    if (lst.Count > 0)
                    {
                        lstToDataTable(lst, objParentLedger.NAME, ref dtChartofAccount);
                    }
                }
            }
            dtChartofAccount.TableName = "ChartofAccounts";
            return dtChartofAccount;
        }

        /// <summary>
        /// Adds rows for every entry in lstAccount and then recurses into each new row's children
        /// before moving on. When a child is reached through its parent, the parent's row is
        /// already in the table for the lookup below. AccountType never changes down the recursion.
        /// </summary>
        private void lstToDataTable(List<TALLYMESSAGE> lstAccount, string AccountType, ref DataTable dtChartofAccount)
        {
            foreach (TALLYMESSAGE objTALLYMESSAGE in lstAccount)
            {
                List<LEDGER> lst = new List<LEDGER>();
                // A message carries either one LEDGER or a group list typed as LEDGER. Every group
                // in the list gets a row, not only the one that matched the parent name.
                if (objTALLYMESSAGE.LEDGER != null)//single
                    lst.Add(objTALLYMESSAGE.LEDGER);
                else//List
                    lst = objTALLYMESSAGE.lstGROUP;

                foreach (var objLedger in lst)
                {
                    DataRow dr = dtChartofAccount.NewRow();
                    dr["Account Name"] = objLedger.NAME;
                    dr["Account Code"] = objLedger.NAME.zStringToAlphaNumeric();
                    dr["Parent Account"] = objLedger.PARENT;
                    // First guess at the type, from TU.GetAccountType with the root name, parent
                    // and name; the parent lookup below may replace it.
                    dr["Account Type"] = TU.GetAccountType(AccountType, objLedger.PARENT, objLedger.NAME, true);

                    if (!dr["Parent Account"].zIsNullOrEmpty())
                    {
                        // Select takes a filter expression, so single quotes in the name are
                        // doubled; for example Owner's Capital becomes 'Owner''s Capital'. Only
                        // rows already added can be found.
                        var drr = dtChartofAccount.Select("[Account Name] = '" + dr["Parent Account"].ToString().Replace("'", "''") + "'");
                        if (drr.Length > 0)
                        {
                            // A parent that has its own parent passes its type down, so nested
                            // accounts share their branch's type and keep the parent link.
                            if (!drr[0]["Parent Account"].zIsNullOrEmpty())
                                dr["Account Type"] = drr[0]["Account Type"];
                            // Types can differ here only when the parent row has no parent itself.
                            // The link is then cleared, and the account is exported without a
                            // parent.
                            if (drr[0]["Account Type"].ToString() != dr["Account Type"].ToString())
                                dr["Parent Account"] = "";
                        }
                    }

                    // Dedupe key built before the balance is filled: name, code, parent and type
                    // joined. The same account reached again with the same parent and type is
                    // skipped. A different parent or type gives a second row.
                    string accountValidate = dr["Account Name"].ToString() + dr["Account Code"].ToString() + dr["Parent Account"].ToString() + dr["Account Type"].ToString();
                    if (!objLedger.OPENINGBALANCE.zIsNullOrEmpty())
                    {
                        double exchangeRate = 1;
                        string CurrencyName = "";
                        // Gets the opening balance as amount text, then drops the Rs. prefix.
                        string tampAmount = TU.GetAmountFromOverseasFormat(objLedger.OPENINGBALANCE, ref exchangeRate, ref CurrencyName);
                        tampAmount = tampAmount.Replace("Rs.", "");
                        string amount = "";
                        try
                        {
                            // The minus sign is found in the text, and the number parsed from the
                            // zStringToNonLetter form is negated. Any exception while parsing
                            // keeps the raw text as the amount.
                            double tamount = tampAmount.Contains("-") ? tampAmount.zStringToNonLetter().zToDouble().Value * -1 : tampAmount.zStringToNonLetter().zToDouble().Value;
                            amount = tamount.ToString();
                        }
                        catch
                        {
                            amount = tampAmount;
                        }

                        dr["Opening Balance"] = amount;

                        // The sign picks the side from the text, so fallback text is sorted the
                        // same way. For example, -2500 gives Opening Balance -2500, Debit 2500 and
                        // Debit or Credit Debit. Anything without a minus goes to Credit
                        // unchanged.
                        if (tampAmount.Contains("-"))
                        {
                            dr["Debit"] = amount.Replace("-", "");
                            dr["Debit or Credit"] = "Debit";
                        }
                        else
                        {
                            dr["Credit"] = amount;
                            dr["Debit or Credit"] = "Credit";
                        }
                    }

                    // Only a new key gets a row and has its children searched. A repeated key
                    // skips the whole subtree, which also stops the walk from revisiting nodes.
                    if (!lstFullAccountName.Contains(accountValidate))
                    {
                        dtChartofAccount.Rows.Add(dr);
                        lstFullAccountName.Add(accountValidate);

                        // Children are any group list or ledger whose PARENT equals this account's
                        // name. They are walked with the same AccountType.
                        var lst1 = lstTALLYMESSAGEAll.Where(o => (o.lstGROUP != null && o.lstGROUP.Where(g => g.PARENT == objLedger.NAME).ToList().Count > 0) ||
                   (o.LEDGER != null && o.LEDGER.PARENT == objLedger.NAME)).ToList();

                        if (lst1.Count > 0)
                        {
                            lstToDataTable(lst1, AccountType, ref dtChartofAccount);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the accounts data, from Tally or from the folder depending on rbtnFromTally. It
        /// shows any error and resets the cursor; otherwise it exports contacts and accounts
        /// together in one ExportData call, contacts first.
        /// </summary>
        private void btnContactAndCOAccount_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            string Title = ""; string ErrorMsg = "";
            var objAllMaster = GetEnvelopeData(rbtnFromTally.Checked, "", AccountFolderName, "List of Accounts", null, null, ref Title, ref ErrorMsg);
            if (!ErrorMsg.zIsNullOrEmpty())
            {
                MessageBox.Show(ErrorMsg, Title, MessageBoxButtons.OK);
                this.Cursor = Cursors.Default;
            }
            else
            {
                DataTable dtCOntact = GetContacts(objAllMaster);
                DataTable dtAccouns = GetAccounts(objAllMaster);

                List<DataTable> lst = new List<DataTable>();
                lst.Add(dtCOntact);
                lst.Add(dtAccouns);

                ExportData(lst, "");
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Exports stock items as one row per item batch. Tax, HSN and opening figures come from
        /// each item, and batch fields come from its allocations.
        /// </summary>
        private void btnStockItems_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            string Title = ""; string ErrorMsg = "";
            var objAllMaster = GetItemsFromXML(ref Title, ref ErrorMsg);
            if (!ErrorMsg.zIsNullOrEmpty())
            {
                MessageBox.Show(ErrorMsg, Title, MessageBoxButtons.OK);
                this.Cursor = Cursors.Default;
            }
            else
            {
                // GetAllAPLSKUData resets the cursor itself on every false return, so a plain
                // return is enough here.
                if (!GetAllAPLSKUData()) return;

                DataTable dt = new DataTable();

                // These two columns exist only when a SKU list is loaded; rows fill them under the
                // same flag.
                if (IsSetZohoItem)
                {
                    dt.Columns.Add("IsAPProduct", typeof(bool));
                    dt.Columns.Add("Tally Item Name", typeof(string));
                }
                dt.Columns.Add("Item Name", typeof(string));
                dt.Columns.Add("SKU", typeof(string));
                dt.Columns.Add("HSN/SAC", typeof(string));
                dt.Columns.Add("Description", typeof(string));
                dt.Columns.Add("Rate");
                dt.Columns.Add("Account", typeof(string));
                dt.Columns.Add("Taxable");
                dt.Columns.Add("Product Type");
                dt.Columns.Add("Group Name", typeof(string));
                dt.Columns.Add("Category Name", typeof(string));
                dt.Columns.Add("Intra State Tax Name", typeof(string));
                dt.Columns.Add("Intra State Tax Rate");
                dt.Columns.Add("Intra State Tax Type", typeof(string));
                dt.Columns.Add("Inter State Tax Name", typeof(string));
                dt.Columns.Add("Inter State Tax Rate");
                dt.Columns.Add("Inter State Tax Type", typeof(string));
                dt.Columns.Add("Usage Unit", typeof(string));
                dt.Columns.Add("Purchase Rate");
                dt.Columns.Add("Purchase Account", typeof(string));
                dt.Columns.Add("Purchase Description", typeof(string));
                dt.Columns.Add("Inventory Account", typeof(string));
                dt.Columns.Add("Reorder Point");
                dt.Columns.Add("Vendor", typeof(string));
                dt.Columns.Add("Tally Initial Stock");
                dt.Columns.Add("Initial Stock");
                dt.Columns.Add("Initial Stock Rate");
                dt.Columns.Add("Tally Opening Balance");
                dt.Columns.Add("Item Type", typeof(string));
                dt.Columns.Add("TrackSerialNumber", typeof(bool));
                dt.Columns.Add("Track Batches", typeof(bool));
                dt.Columns.Add("Warehouse Name", typeof(string));
                dt.Columns.Add("Batch Reference#", typeof(string));
                dt.Columns.Add("Manufacturer Batch#", typeof(string));
                dt.Columns.Add("Manufactured Date");
                dt.Columns.Add("Expiry Date");
                dt.Columns.Add("Quantity In");
                dt.Columns.Add("Serial Numbers");

                // Only STOCKITEM messages become rows, and GetItemTax runs on that list before the
                // loop.
                var lstTALLYMESSAGE = objAllMaster.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE.Where(o => o.STOCKITEM != null).ToList();
                
                GetItemTax(lstTALLYMESSAGE);

                var lstGroup = objAllMaster.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE.Where(o => o.STOCKGROUP != null).ToList();

                foreach (TALLYMESSAGE t in lstTALLYMESSAGE)
                {
                    var objStockItem = t.STOCKITEM;
                    List<BATCHALLOCATIONS> lstBATCH = new List<BATCHALLOCATIONS>();

                    // An item with no batches gets one blank placeholder batch, so it still gives
                    // one row. Batched items repeat the item fields on each batch row.
                    if (objStockItem.lstBATCHALLOCATIONS_LIST != null && objStockItem.lstBATCHALLOCATIONS_LIST.Count > 0)
                        lstBATCH = objStockItem.lstBATCHALLOCATIONS_LIST;
                    else
                        lstBATCH.Add(new BATCHALLOCATIONS { BATCHNAME = "", OPENINGBALANCE = "" });

                    double openingbalance = 0;
                    double openingbalanceForBatch = 0;
                    if (!objStockItem.OPENINGBALANCE.zIsNullOrEmpty())
                    {
                        try
                        {
                            // Both figures start as the item's total; a parse failure leaves them
                            // at 0.
                            openingbalance = openingbalanceForBatch = ReplaceBaseUnit(objStockItem.BASEUNITS, objStockItem.OPENINGBALANCE).Value;
                        }
                        catch { }
                    }

                    // If any batch balance has a minus, Initial Stock becomes the sum of the batch
                    // balances rather than the item total. For example, batches 10 Nos and -2 Nos
                    // give 8. Blank or unparsable batches add nothing.
                    if (lstBATCH.Where(o => o.OPENINGBALANCE != null && o.OPENINGBALANCE.Contains("-")).ToList().Count > 0)
                    {
                        openingbalanceForBatch = 0;
                        foreach (var BATCHALLOCATIONS in lstBATCH)
                        {
                            if (BATCHALLOCATIONS.OPENINGBALANCE.zIsNullOrEmpty()) continue;
                            try
                            {
                                openingbalanceForBatch = openingbalanceForBatch + ReplaceBaseUnit(objStockItem.BASEUNITS, BATCHALLOCATIONS.OPENINGBALANCE).Value;
                            }
                            catch { }
                        }
                    }

                    string Name = objStockItem.NAME;
                    string SKU = "";
                    if (objStockItem.MAILINGNAME_LIST != null && objStockItem.MAILINGNAME_LIST.MAILINGNAME != null)
                        SKU = objStockItem.MAILINGNAME_LIST.MAILINGNAME[0];

                    bool IsAPProduct = false;
                    // Empty when no SKU list is loaded or nothing matches; IsAPProduct reports
                    // whether any entry matched.
                    string ZohoItemName = GetZohoItemNameFromFile(SKU, Name, out IsAPProduct);

                    string HSNCode = "";
                    string taxable = "";
                    string taxrate = "";
                    GSTDETAILS_LIST objGST = new GSTDETAILS_LIST();

                    // Keeps the GST entry with the largest APPLICABLEFROM, compared as Int32. The
                    // fresh object's null date makes the first entry win first, and a non-numeric
                    // date makes Convert throw.
                    foreach (var g in objStockItem.lstGSTDETAILS)
                    {
                        if (objGST.APPLICABLEFROM == null || Convert.ToInt32(objGST.APPLICABLEFROM) < Convert.ToInt32(g.APPLICABLEFROM))
                            objGST = g;
                    }

                    // With no GST entries, HSN, taxable and rate stay empty, and their cells are
                    // never set.
                    if (objGST.APPLICABLEFROM != null)
                    {
                        HSNCode = objGST.HSNCODE;
                        // Falls back to the item's HSN details list when the chosen GST entry has
                        // no HSN code.
                        if (HSNCode.zIsNullOrEmpty())
                        {
                            HSNDETAILS_LIST objHSN = new HSNDETAILS_LIST();
                            foreach (var h in t.STOCKITEM.lstHSNDETAILS)
                            {
                                if (HSNCode.zIsNullOrEmpty()
                                    || Convert.ToInt32(objHSN.APPLICABLEFROM) < Convert.ToInt32(h.APPLICABLEFROM))
                                    HSNCode = h.HSNCODE;
                            }
                        }
                        // TRUE only when TAXABILITY equals taxable in any case; empty or any other
                        // value gives FALSE.
                        taxable = string.IsNullOrEmpty(objGST.TAXABILITY) || objGST.TAXABILITY.ToLower() != "taxable" ? "FALSE" : "TRUE";
                        if (objGST.STATEWISEDETAILS_LIST != null && objGST.STATEWISEDETAILS_LIST.RATEDETAILS_LIST != null)
                        {
                            // The rate comes from the first duty head that is exactly Integrated
                            // Tax, or igst in any case, trimmed.
                            var lstRATEDETAILS = objGST.STATEWISEDETAILS_LIST.RATEDETAILS_LIST.Where(o =>
                            !o.GSTRATEDUTYHEAD.zIsNullOrEmpty() && (o.GSTRATEDUTYHEAD == "Integrated Tax" || o.GSTRATEDUTYHEAD.ToLower() == "igst")).ToList();

                            if (lstRATEDETAILS.Count > 0 && !lstRATEDETAILS[0].GSTRATE.zIsNullOrEmpty())
                            {
                                taxrate = lstRATEDETAILS[0].GSTRATE.Trim();
                            }
                        }
                    }

                    foreach (var BATCHALLOCATIONS in lstBATCH)
                    {
                        DataRow dr = dt.NewRow();
                        dr["Item Name"] = Name;
                        if (IsSetZohoItem)
                        {
                            dr["IsAPProduct"] = IsAPProduct;
                            dr["Tally Item Name"] = Name;
                            dr["Item Name"] = ZohoItemName;
                        }
                        // A present SKU is prefixed with a single quote; an empty one stays empty.
                        dr["SKU"] = SKU.zIsNullOrEmpty() ? "" : "'" + SKU;
                        dr["Description"] = objStockItem.DESCRIPTION;
                        dr["Account"] = "Sales";
                        dr["Product Type"] = objStockItem.GSTTYPEOFSUPPLY;
                        dr["Group Name"] = objStockItem.PARENT;
                        dr["Category Name"] = objStockItem.CATEGORY;
                        dr["Usage Unit"] = objStockItem.BASEUNITS;
                        dr["Purchase Account"] = "Cost of Goods Sold";

                        if (!HSNCode.zIsNullOrEmpty()) dr["HSN/SAC"] = HSNCode;
                        if (!taxable.zIsNullOrEmpty()) dr["Taxable"] = taxable;

                        // One rate feeds both tax pairs. For example, 18 gives Intra State GST18,
                        // rate 18, type Group, and Inter State IGST18, rate 18, type Simple.
                        if (!taxrate.zIsNullOrEmpty())
                        {
                            dr["Intra State Tax Name"] = "GST" + taxrate;
                            dr["Intra State Tax Rate"] = taxrate;
                            dr["Intra State Tax Type"] = "Group";
                            dr["Inter State Tax Name"] = "IGST" + taxrate;
                            dr["Inter State Tax Rate"] = taxrate;
                            dr["Inter State Tax Type"] = "Simple";
                        }

                        // Zero or negative figures leave these stock cells empty.
                        if (openingbalance > 0) dr["Tally Initial Stock"] = openingbalance.ToString();
                        if (openingbalanceForBatch > 0) dr["Initial Stock"] = openingbalanceForBatch.ToString();

                        if (!objStockItem.OPENINGRATE.zIsNullOrEmpty())
                        {
                            // OPENINGRATE has the form "amount/unit", and only the part before the
                            // last slash is kept. A value with no slash is kept whole.
                            int index = objStockItem.OPENINGRATE.LastIndexOf("/");
                            string opRate = index < 0 ? objStockItem.OPENINGRATE : objStockItem.OPENINGRATE.Substring(0, index);
                            // Rate gets the zStringToNonLetter form, while Initial Stock Rate
                            // keeps the text after the Rs. prefix is removed.
                            opRate = opRate.Replace("Rs.", "");
                            dr["Rate"] = opRate.zStringToNonLetter();
                            dr["Initial Stock Rate"] = opRate;
                        }
                        dr["Tally Opening Balance"] = objStockItem.OPENINGBALANCE;
                        dr["TrackSerialNumber"] = false;
                        // True only when ISBATCHWISEON is yes in any case.
                        dr["Track Batches"] = objStockItem.ISBATCHWISEON.zIsNullOrEmpty() || objStockItem.ISBATCHWISEON.ToLower() != "yes" ? false : true;

                        string Manufactured_Date = "";
                        if (!BATCHALLOCATIONS.MFDON.zIsNullOrEmpty())
                        {
                            // MFDON is read as eight digits: characters 0 to 3 are the year, 4 to
                            // 5 the month and 6 to 7 the day. A shorter string or an invalid date
                            // throws here, uncaught.
                            string year = BATCHALLOCATIONS.MFDON.Substring(0, 4);
                            string month = BATCHALLOCATIONS.MFDON.Substring(4, 2);
                            string day = BATCHALLOCATIONS.MFDON.Substring(6, 2);

                            Manufactured_Date = new DateTime(year.zToIntVal(), month.zToIntVal(), day.zToIntVal()).ToString(ZALDENO.CS.yyyyMMdd);
                        }

                        dr["Warehouse Name"] = BATCHALLOCATIONS.GODOWNNAME.zIsNullOrEmpty() ? "" : BATCHALLOCATIONS.GODOWNNAME;
                        dr["Batch Reference#"] = BATCHALLOCATIONS.BATCHNAME.zIsNullOrEmpty() ? "" : BATCHALLOCATIONS.BATCHNAME;
                        dr["Manufacturer Batch#"] = "";
                        dr["Manufactured Date"] = Manufactured_Date;
                        // Expiry text is parsed by Convert.ToDateTime with the current culture and
                        // written in the same ZALDENO.CS.yyyyMMdd format.
                        dr["Expiry Date"] = BATCHALLOCATIONS.EXPIRYPERIOD.zIsNullOrEmpty() ? "" : Convert.ToDateTime(BATCHALLOCATIONS.EXPIRYPERIOD).ToString(ZALDENO.CS.yyyyMMdd);

                        try
                        {
                            // The placeholder batch's blank balance gives an empty cell. A balance
                            // ReplaceBaseUnit cannot parse throws on .Value, and the catch leaves
                            // the cell unset.
                            dr["Quantity In"] = BATCHALLOCATIONS.OPENINGBALANCE.zIsNullOrEmpty()
                                ? "" : ReplaceBaseUnit(objStockItem.BASEUNITS, BATCHALLOCATIONS.OPENINGBALANCE).Value.ToString();
                        }
                        catch { }
                        dt.Rows.Add(dr);
                    }
                }

                // Added after the rows, so it is the sheet's last column.
                DataColumn isComboProduct = new DataColumn("Is Combo Product", typeof(bool));
                isComboProduct.DefaultValue = false;
                dt.Columns.Add(isComboProduct);

                dt.TableName = "StockItems";
                List<DataTable> lst = new List<DataTable>();
                lst.Add(dt);

                ExportData(lst, "");
                this.Cursor = Cursors.Default;
            }
        }

        private ENVELOPE GetItemsFromXML(ref string Title, ref string ErrorMsg)
        {
            // Passes false where the accounts button passes the From Tally radio state, and reads
            // from ItemFolderName with an empty report name.
            return GetEnvelopeData(false, "", ItemFolderName, "", null, null, ref Title, ref ErrorMsg);
        }

        /// <summary>
        /// Loads the SKU-to-item-name list into lstGlobalAllAPLSKU and sets IsSetZohoItem. It
        /// returns false, after a message and a cursor reset, when the file exists but cannot be
        /// used.
        /// </summary>
        private bool GetAllAPLSKUData()
        {
            IsSetZohoItem = false;

            // The cached list is reused across clicks and loaded again only while it is null or
            // empty.
            if (lstGlobalAllAPLSKU == null || lstGlobalAllAPLSKU.Count == 0)
            {
                lstGlobalAllAPLSKU = new List<ZBItems>();
                string path = TU.GetExecutablePath() + "/AP/All_APL_SKU.txt";

                // A missing file is not an error: the list stays empty, the flag stays false, and
                // the export runs without the extra columns.
                if (File.Exists(path))
                {
                    IsSetZohoItem = true;
                    try
                    {
                        string json_string = File.ReadAllText(path);

                        // Null values are ignored in the JSON. A null result or null ZBItem makes
                        // the Count check throw, which the catch reports.
                        lstGlobalAllAPLSKU = JsonConvert.DeserializeObject<ZBItemsList>(json_string, new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        }).ZBItem;

                        if (lstGlobalAllAPLSKU.Count == 0)
                        {
                            MessageBox.Show("File must have SKU and Item Name", "Invalid json File", MessageBoxButtons.OK);
                            this.Cursor = Cursors.Default;
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed load leaves the cache null or empty, so the next click reads
                        // the file again.
                        MessageBox.Show(ex.Message, "Get All APL SKU", MessageBoxButtons.OK);
                        this.Cursor = Cursors.Default;
                        return false;
                    }
                }
            }
            else
                IsSetZohoItem = true;


            return true;
        }

        /// <summary>
        /// Matches on equal SKU or equal Tally name. IsAPProduct is true if any entry matches, even
        /// one without a Name, and the first match that has a Name gives the result.
        /// </summary>
        private string GetZohoItemNameFromFile(string SKU, string TallyItemName, out bool IsAPProduct)
        {
            IsAPProduct = false;
            if (IsSetZohoItem && (!SKU.zIsNullOrEmpty() || !TallyItemName.zIsNullOrEmpty()))
            {
                if (lstGlobalAllAPLSKU != null && lstGlobalAllAPLSKU.Count > 0)
                {
                    var lst = lstGlobalAllAPLSKU.Where(o => o.SKU == SKU || o.Name == TallyItemName).ToList();
                    IsAPProduct = lst.Count > 0;
                    lst = lst.Where(o => o.Name != null).ToList();
                    if (lst.Count > 0)
                        return lst[0].Name;
                }
            }
            return "";
        }

        /// <summary>
        /// Same conversion, with the base and child unit totals thrown away.
        /// </summary>
        private double? ReplaceBaseUnit(string BaseUnit, string input)
        {
            double BaseUnitQty = 0;
            double ChildUnitQty = 0;
            return ReplaceBaseUnit(BaseUnit, input, ref BaseUnitQty, ref ChildUnitQty);
        }

        /// <summary>
        /// Splits on spaces and reads only even-index tokens as numbers; odd tokens are unit names.
        /// For example, 2 kg 500 g gives 2 + 500/1000 = 2.5, adds 2 to BaseUnitQty and 500 to
        /// ChildUnitQty. Later numbers are always divided by 1000. Empty input gives 0; null input
        /// or any bad number gives null.
        /// </summary>
        private double? ReplaceBaseUnit(string BaseUnit, string input, ref double BaseUnitQty, ref double ChildUnitQty)
        {
            try
            {
                double ReplacedQty = 0;
                string[] val = input.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < val.Length; i++)
                {
                    if (i % 2 != 0)
                        continue;

                    double qty = Convert.ToDouble(val[i].Trim());

                    if (i == 0)
                    {
                        BaseUnitQty = BaseUnitQty + qty;
                        ReplacedQty = qty;
                    }
                    else
                    {
                        ChildUnitQty = ChildUnitQty + qty;
                        ReplacedQty = ReplacedQty + (qty / 1000);
                    }
                }
                return ReplacedQty;
            }
            catch { }

            return null;
        }

        private void LoadOrg()
        {
            // Binds the organisation list and sets OrgId from the first selection, so OrgId has a
            // value before any change event.
            cmbOrg.DataSource = TU.objOrgAuth.lstZohoOrganization;
            cmbOrg.ValueMember = ZALDENO.CS.OrganizationId;
            cmbOrg.DisplayMember = ZALDENO.CS.OrganizationName;
            OrgId = cmbOrg.SelectedValue.ToString();
        }

        private void cmbOrg_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps OrgId in step with the chosen organisation.
            OrgId = cmbOrg.SelectedValue.ToString();
        }

        private void btnInvoice_Click(object sender, EventArgs e)
        {
            // Each voucher button only chooses the eVoucherType; the export itself is done by
            // SetExcelFileTallyToZB.
            SetExcelFileTallyToZB(ZALDENO.eVoucherType.Sales);
        }

        private void btnReceipt_Click(object sender, EventArgs e)
        {
            SetExcelFileTallyToZB(ZALDENO.eVoucherType.Receipt);
        }

        private void btnCreditNote_Click(object sender, EventArgs e)
        {
            SetExcelFileTallyToZB(ZALDENO.eVoucherType.CreditNote);
        }

        private void btnBill_Click(object sender, EventArgs e)
        {
            SetExcelFileTallyToZB(ZALDENO.eVoucherType.Purchase);
        }

        private void btnPayment_Click(object sender, EventArgs e)
        {
            SetExcelFileTallyToZB(ZALDENO.eVoucherType.Payment);
        }

        private void btnVendorCredit_Click(object sender, EventArgs e)
        {
            SetExcelFileTallyToZB(ZALDENO.eVoucherType.VendorCredit);
        }

        private void btnJournal_Click(object sender, EventArgs e)
        {
            SetExcelFileTallyToZB(ZALDENO.eVoucherType.Journal);
        }

        private void btnExpense_Click(object sender, EventArgs e)
        {
            SetExcelFileTallyToZB(ZALDENO.eVoucherType.Expense);
        }

        private void btnStockJournal_Click(object sender, EventArgs e)
        {
            SetExcelFileTallyToZB(ZALDENO.eVoucherType.StockJournal);
        }

        private void btnConsumption_Click(object sender, EventArgs e)
        {
            SetExcelFileTallyToZB(ZALDENO.eVoucherType.Consumption);
        }
    }
}
