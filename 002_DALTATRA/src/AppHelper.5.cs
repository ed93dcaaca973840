/*
 * Creates missing accounts, tax ledgers and groups in the target books from the source chart of
 * accounts, and provides the mapping helpers that translate account types, GST treatments and
 * credit-note reasons between the two systems. ExportChartofAccount sorts each account into one of
 * four kinds by its name and the IsCheckTaxAcc flag. For an ordinary account it recurses up the
 * parent chain and calls ExportAccountGroup to build that chain as groups. Every write goes
 * through an "Import Data" envelope to UpsertTally, and lookups use GetTallyData with a
 * name-or-alias filter. The remaining helpers are stateless lookups and builders for voucher
 * ledger entries.
 */
using DataTableConverter = ZALDENO.ZU;
using ZALDENO;
using ZALDENO.Tally;
using ZALDENO.ZOHO;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utility;
namespace DALTATRA
{
    public partial class AppHelper
    {
        /// <summary>
        /// Returns the result of the last upsert, or a failed RESPONSE with LINEERROR set.
        /// ParentAccName is two-way: branch one reads it as the group to file the tax ledger under,
        /// and the last branch clears it and then sets it to this account's name, so a recursive
        /// caller learns what to use as its PARENT. The branches are checked in order: a TDS/TCS
        /// name match first, then GST tax names, then "Sales @"/"Purchase @" names, and otherwise a
        /// plain source account.
        /// </summary>
        private static RESPONSE ExportChartofAccount(string AccountNameOrId, string AuthToken, string OrgId, bool IsSearchByName, ref string ParentAccName, bool IsCheckTaxAcc, string TDSOrTCSTaxName = "", double TDSOrTCSTaxPercentage = 0)
        {
            RESPONSE response = new RESPONSE();
            if (IsCheckTaxAcc && AccountNameOrId == TDSOrTCSTaxName)
            {
                // Keeps a copy of the group name so the ledger below gets the name the caller
                // passed in as its parent.
                string _ParentAccType = ParentAccName;
                STATICVARIABLES sTATICVARIABLES = new STATICVARIABLES();
                sTATICVARIABLES.AccountName = ParentAccName;
                // The ## variables are filled from sTATICVARIABLES, so this matches a group whose
                // name or alias equals ParentAccName.
                string Filters = "$Name = $$String:##AccountName or $$alias = $$String:##AccountName";
                ENVELOPE gETRequestXml = GetTallyData("GROUP", sTATICVARIABLES, new List<string>() { "*" }, Filters, false);
                if (gETRequestXml.BODY.DATA.COLLECTION.lstGROUP.Count == 0)
                {
                    // The new group is sent through lstGROUP, using a LEDGER object for its
                    // fields, and is always filed under "Duties & Taxes".
                    LEDGER lEDGER = new LEDGER() { LANGUAGENAME_LIST = new LANGUAGENAME_LIST { NAME_LIST = new NAME_LIST { NAME = new List<string>() { ParentAccName } } }, MAILINGNAME_LIST = new MAILINGNAME_LIST() { MAILINGNAME = new List<string>() { ParentAccName } }, PARENT = "Duties & Taxes" };
                    ENVELOPE eNVELOPE = new ENVELOPE()
                    {
                        HEADER = new HEADER() { TALLYREQUEST = "Import Data" },
                        BODY = new BODY()
                        {
                            IMPORTDATA = new IMPORTDATA
                            {
                                REQUESTDESC = new REQUESTDESC { REPORTNAME = "All Masters" },
                                REQUESTDATA = new REQUESTDATA { lstTALLYMESSAGE = new List<TALLYMESSAGE>() { new TALLYMESSAGE { lstGROUP = new List<LEDGER>() { lEDGER } } } }
                            }
                        }
                    };
                    response = UpsertTally(eNVELOPE, false);
                    // Stops before creating the ledger if its parent group could not be created,
                    // because the ledger would refer to a group that does not exist.
                    if (!response.IsSuccess || response.ERRORS == "1") return response;
                }
                // The TDS/TCS ledger is sent without checking whether it already exists, so a
                // repeat call sends it again through UpsertTally.
                LEDGER lEDGER1 = new LEDGER()
                {
                    LANGUAGENAME_LIST = new LANGUAGENAME_LIST { NAME_LIST = new NAME_LIST { NAME = new List<string>() { AccountNameOrId } } },
                    MAILINGNAME_LIST = new MAILINGNAME_LIST() { MAILINGNAME = new List<string>() { AccountNameOrId } },
                    PARENT = _ParentAccType,
                    TAXTYPE = "Others",
                    RATEOFTAXCALCULATION = TDSOrTCSTaxPercentage.ToString()
                };
                ENVELOPE eNVELOPE1 = new ENVELOPE()
                {
                    HEADER = new HEADER() { TALLYREQUEST = "Import Data" },
                    BODY = new BODY()
                    {
                        IMPORTDATA = new IMPORTDATA
                        {
                            REQUESTDESC = new REQUESTDESC { REPORTNAME = "All Masters" },
                            REQUESTDATA = new REQUESTDATA { lstTALLYMESSAGE = new List<TALLYMESSAGE>() { new TALLYMESSAGE { LEDGER = lEDGER1 } } }
                        }
                    }
                };
                response = UpsertTally(eNVELOPE1, false);
            }
            else if (IsCheckTaxAcc && (
                AccountNameOrId.ToLower().Contains("sgst") ||
                AccountNameOrId.ToLower().Contains("cgst") ||
                AccountNameOrId.ToLower().Contains("igst") ||
                AccountNameOrId.ToLower().Contains(" cess") ||
                AccountNameOrId.ToLower().StartsWith("cess")
                ))
            {
                // The percentage comes from the source tax record when one is found by name, and
                // otherwise is parsed out of the account name by GetTaxPercentage.
                double TaxPercentage = 0;
                Tax tax = DataTableConverter.GetTaxIdFromName(AccountNameOrId, OrgId, AuthToken, LoginClientId, ZohoApp);
                if (Validation.zIsNullOrEmpty(tax.tax_name))
                {
                    bool IsFoundPerc = false;
                    GetTaxPercentage(AccountNameOrId, ref TaxPercentage, ref IsFoundPerc);
                    // Fails only when neither the source tax lookup nor the name parsing gives a
                    // rate.
                    if (!IsFoundPerc)
                    {
                        response.IsSuccess = false;
                        response.LINEERROR = AccountNameOrId + " Tax does not exist in Zoho.";
                        return response;
                    }
                }
                else
                    TaxPercentage = tax.tax_percentage;

                List<string> AccName = new List<string>() { AccountNameOrId };
                // Central Tax is the default, which covers "cgst" names. The tests run in order,
                // so a name such as "CGST Cess" contains "cess" but not "sgst" or "igst", and ends
                // up as Cess.
                string _DutyHead = "Central Tax";
                if (AccountNameOrId.ToLower().Contains("sgst"))
                    _DutyHead = "State Tax";
                else if (AccountNameOrId.ToLower().Contains("igst"))
                    _DutyHead = "Integrated Tax";
                else if (AccountNameOrId.ToLower().Contains("cess"))
                    _DutyHead = "Cess";

                // GST tax ledgers are always placed under "Duties & Taxes" with TAXTYPE "GST" and
                // the rate worked out above.
                LEDGER LEDGER = new LEDGER() { LANGUAGENAME_LIST = new LANGUAGENAME_LIST { NAME_LIST = new NAME_LIST { NAME = AccName } }, MAILINGNAME_LIST = new MAILINGNAME_LIST() { MAILINGNAME = new List<string>() { AccountNameOrId } }, PARENT = "Duties & Taxes", TAXTYPE = "GST", GSTDUTYHEAD = _DutyHead, RATEOFTAXCALCULATION = TaxPercentage.ToString() };
                ENVELOPE eNVELOPE = new ENVELOPE()
                {
                    HEADER = new HEADER() { TALLYREQUEST = "Import Data" },
                    BODY = new BODY()
                    {
                        IMPORTDATA = new IMPORTDATA
                        {
                            REQUESTDESC = new REQUESTDESC { REPORTNAME = "All Masters" },
                            REQUESTDATA = new REQUESTDATA { lstTALLYMESSAGE = new List<TALLYMESSAGE>() { new TALLYMESSAGE { LEDGER = LEDGER } } }
                        }
                    }
                };
                response = UpsertTally(eNVELOPE, false);
            }                
            else if (
                AccountNameOrId.Contains("Sales @") ||
                    AccountNameOrId.Contains("Purchase @"))
            {
                List<string> AccName = new List<string>() { AccountNameOrId };
                string typeofsupply = "Sales Accounts";
                if (AccountNameOrId.Contains("Purchase @"))
                    typeofsupply = "Purchase Accounts";

                LEDGER LEDGER = new LEDGER()
                {
                    LANGUAGENAME_LIST = new LANGUAGENAME_LIST { NAME_LIST = new NAME_LIST { NAME = AccName } },
                    MAILINGNAME_LIST = new MAILINGNAME_LIST() { MAILINGNAME = new List<string>() { AccountNameOrId } },
                    PARENT = typeofsupply,
                    GSTAPPLICABLE = "&#4; Applicable",
                    GSTTYPEOFSUPPLY = "Goods",
                    AFFECTSSTOCK = "Yes"

                };
                int _Lindex = AccountNameOrId.LastIndexOf("@") + 1;
                string TaxStr = AccountNameOrId.Substring(_Lindex, AccountNameOrId.Length - _Lindex);
                double TaxRate = Convert.ToDouble(TaxStr.Replace("%", "").Trim());

                //RATEDETAILS_LIST
                STATEWISEDETAILS_LIST lstSTATEWISEDETAILS_LIST = new STATEWISEDETAILS_LIST();
                lstSTATEWISEDETAILS_LIST.STATENAME = "&#4; Any";
                lstSTATEWISEDETAILS_LIST.RATEDETAILS_LIST = new List<RATEDETAILS_LIST>();
                // Writes one rate row per duty head. Integrated Tax gets the full rate and Central
                // and State Tax each get half, so 18 becomes 18, 9 and 9.
                lstSTATEWISEDETAILS_LIST.RATEDETAILS_LIST.Add(new RATEDETAILS_LIST { GSTRATE = TaxRate.ToString(), GSTRATEVALUATIONTYPE = "Based on Value", GSTRATEDUTYHEAD = "Integrated Tax" });
                lstSTATEWISEDETAILS_LIST.RATEDETAILS_LIST.Add(new RATEDETAILS_LIST { GSTRATE = (TaxRate / 2).ToString(), GSTRATEVALUATIONTYPE = "Based on Value", GSTRATEDUTYHEAD = "Central Tax" });
                lstSTATEWISEDETAILS_LIST.RATEDETAILS_LIST.Add(new RATEDETAILS_LIST { GSTRATE = (TaxRate / 2).ToString(), GSTRATEVALUATIONTYPE = "Based on Value", GSTRATEDUTYHEAD = "State Tax" });

                List<GSTDETAILS_LIST> lstGSTDETAILS_LIST = new List<GSTDETAILS_LIST>();
                lstGSTDETAILS_LIST.Add(new GSTDETAILS_LIST
                {
                    APPLICABLEFROM = "20170401",
                    TAXABILITY = "Taxable",
                    STATEWISEDETAILS_LIST = lstSTATEWISEDETAILS_LIST
                });
                LEDGER.lstGSTDETAILS = lstGSTDETAILS_LIST;

                ENVELOPE eNVELOPE = new ENVELOPE()
                {
                    HEADER = new HEADER() { TALLYREQUEST = "Import Data" },
                    BODY = new BODY()
                    {
                        IMPORTDATA = new IMPORTDATA
                        {
                            REQUESTDESC = new REQUESTDESC { REPORTNAME = "All Masters" },
                            REQUESTDATA = new REQUESTDATA { lstTALLYMESSAGE = new List<TALLYMESSAGE>() { new TALLYMESSAGE { LEDGER = LEDGER } } }
                        }
                    }
                };
                response = UpsertTally(eNVELOPE, false);
            }
            else
            {
                // In this branch AccountNameOrId is a name when IsSearchByName is true and an
                // account id otherwise. Recursive calls always pass an id.
                ChartOfAccount Acc = DataTableConverter.GetChartOfAccount(AccountNameOrId, OrgId, AuthToken, LoginClientId, IsSearchByName, ZohoApp);

                // An empty account_name is taken to mean the source account was not found.
                if (Validation.zIsNullOrEmpty(Acc.account_name))
                {
                    response.IsSuccess = false;
                    response.LINEERROR = AccountNameOrId + " Ledger does not exist in Zoho.";
                    return response;
                }
                string _LedgerName = Acc.account_name;
                // Cleared so that a non-empty value afterwards can only come from the recursive
                // parent export below.
                ParentAccName = "";

                if (!Validation.zIsNullOrEmpty(Acc.parent_account_id) && Acc.parent_account_id != "0")
                {
                    // Exports the parent first. On success the recursive call leaves the parent's
                    // name in ParentAccName.
                    RESPONSE parentResponse = ExportChartofAccount(Acc.parent_account_id, AuthToken, OrgId, false, ref ParentAccName, IsCheckTaxAcc);
                    // A parent failure is returned only if the parent never got as far as setting
                    // its name. Once the name is set, the child still goes ahead.
                    if (Validation.zIsNullOrEmpty(ParentAccName) && (!parentResponse.IsSuccess || parentResponse.ERRORS == "1")) return parentResponse;
                }
                if (!Validation.zIsNullOrEmpty(ParentAccName))
                {
                    string ParentGroupName = "";
                    // Rebuilds the whole ancestor chain as groups, top-down, so the parent named
                    // in ParentAccName exists as a group before this ledger points to it.
                    ExportAccountGroup(Acc.parent_account_id, OrgId, AuthToken, ref ParentGroupName);
                }


                try
                {
                    STATICVARIABLES sTATICVARIABLES = new STATICVARIABLES();
                    sTATICVARIABLES.AccountId = Acc.account_id;
                    // Looks the ledger up by account id because exported ledgers carry the id as a
                    // second name (see AccName below), so an existing ledger is found even if it
                    // was renamed.
                    string Filters = "$Name = $$String:##AccountId or $$alias = $$String:##AccountId";
                    ENVELOPE gETRequestXml = GetTallyData("LEDGER", sTATICVARIABLES, new List<string>() { "*" }, Filters, false);
                    if (gETRequestXml.BODY.DATA.COLLECTION.lstLEDGER.Count == 0)
                    {
                        // A top-level account, which has no parent name, is filed under the group
                        // that GetAccountType maps its source account type to.
                        string ParentAccType = Validation.zIsNullOrEmpty(ParentAccName) ? GetAccountType(Acc.account_type, ParentAccName, Acc.account_name, false) : ParentAccName;

                        // "0" is what GetAccountType returns for an empty account type.
                        if (ParentAccType == "0")
                        {
                            response.IsSuccess = false;
                            response.LINEERROR = "Account Type is Empty for " + AccountNameOrId + " Account.";
                            return response;
                        }

                        // The second name is the source account id. The id-based lookup above
                        // relies on it.
                        List<string> AccName = new List<string>() { Acc.account_name, Acc.account_id };
                        LEDGER LEDGER = new LEDGER()
                        {
                            LANGUAGENAME_LIST = new LANGUAGENAME_LIST { NAME_LIST = new NAME_LIST { NAME = AccName } },
                            MAILINGNAME_LIST = new MAILINGNAME_LIST() { MAILINGNAME = new List<string>() { Acc.account_name } },
                            PARENT = ParentAccType
                        };
                        // Stock accounts are marked GST-applicable goods that affect stock, like
                        // the "Sales @"/"Purchase @" ledgers.
                        if (Acc.account_type.ToLower() == "stock")
                        {
                            LEDGER.GSTAPPLICABLE = "&#4; Applicable";
                            LEDGER.GSTTYPEOFSUPPLY = "Goods";
                            LEDGER.AFFECTSSTOCK = "Yes";
                        }
                        ENVELOPE eNVELOPE = new ENVELOPE()
                        {
                            HEADER = new HEADER() { TALLYREQUEST = "Import Data" },
                            BODY = new BODY()
                            {
                                IMPORTDATA = new IMPORTDATA
                                {
                                    REQUESTDESC = new REQUESTDESC { REPORTNAME = "All Masters" },
                                    REQUESTDATA = new REQUESTDATA { lstTALLYMESSAGE = new List<TALLYMESSAGE>() { new TALLYMESSAGE { LEDGER = LEDGER } } }
                                }
                            }
                        };
                        response = UpsertTally(eNVELOPE, false);
                    }
                    else
                        response.IsSuccess = true;
                }
                catch (Exception e)
                {
                    response.IsSuccess = false;
                    response.LINEERROR = e.Message;
                }
                // Set even when the try block failed, so the caller always receives this account's
                // name as its parent.
                ParentAccName = _LedgerName;
            }
            return response;
        }
        /// <summary>
        /// Builds the source account and all its ancestors as groups. The recursion goes to the
        /// root first, so each group's parent is sent before the group itself. ParentGroupName
        /// carries the name of the group just built back to the level below. Existence is not
        /// checked, so every level is upserted on each call.
        /// </summary>
        private static void ExportAccountGroup(string AccountId, string OrgId, string AuthToken, ref string ParentGroupName)
        {
            ChartOfAccount Acc = DataTableConverter.GetChartOfAccount(AccountId, OrgId, AuthToken, LoginClientId, false, ZohoApp);
            string _LedgerName = Acc.account_name;
            // Cleared so that a root account, which does not recurse, gets its PARENT from
            // GetAccountType.
            ParentGroupName = "";

            if (!Validation.zIsNullOrEmpty(Acc.parent_account_id) && Acc.parent_account_id != "0")
            {
                ExportAccountGroup(Acc.parent_account_id, OrgId, AuthToken, ref ParentGroupName);
            }
            // As with ledgers, the account id is added as a second name.
            List<string> AccName = new List<string>() { _LedgerName, Acc.account_id };
            LEDGER LEDGER = new LEDGER()
            {
                LANGUAGENAME_LIST = new LANGUAGENAME_LIST { NAME_LIST = new NAME_LIST { NAME = AccName } },
                MAILINGNAME_LIST = new MAILINGNAME_LIST() { MAILINGNAME = new List<string>() { _LedgerName } },
                PARENT = Validation.zIsNullOrEmpty(ParentGroupName) ? GetAccountType(Acc.account_type, ParentGroupName, Acc.account_name, false) : ParentGroupName
            };
            ENVELOPE eNVELOPE = new ENVELOPE()
            {
                HEADER = new HEADER() { TALLYREQUEST = "Import Data" },
                BODY = new BODY()
                {
                    IMPORTDATA = new IMPORTDATA
                    {
                        REQUESTDESC = new REQUESTDESC { REPORTNAME = "All Masters" },
                        REQUESTDATA = new REQUESTDATA { lstTALLYMESSAGE = new List<TALLYMESSAGE>() { new TALLYMESSAGE { lstGROUP = new List<LEDGER>() { LEDGER } } } }
                    }
                }
            };
            // Set before the upsert and whatever its result, so the caller always chains under
            // this name. The upsert response is not passed back to the caller.
            ParentGroupName = _LedgerName;
            RESPONSE Response = UpsertTally(eNVELOPE, false);
        }
        /// <summary>
        /// Guesses a GST rate from the digits in an account name. The first rate whose text appears
        /// in the name wins, in the order 28, 18, 14, 12, 9, 6, 5, 2.5, 0. If nothing matches, or
        /// the name is empty, both ref values are left unchanged, so IsFoundPerc stays as the
        /// caller set it.
        /// </summary>
        private static void GetTaxPercentage(string AccountName, ref double TaxPercentage, ref bool IsFoundPerc)
        {
            if (Validation.zIsNullOrEmpty(AccountName)) return;
            if (AccountName.Contains("28"))
            {
                TaxPercentage = 28;
                IsFoundPerc = true;
            }
            else if (AccountName.Contains("18"))
            {
                TaxPercentage = 18;
                IsFoundPerc = true;
            }
            else if (AccountName.Contains("14"))
            {
                TaxPercentage = 14;
                IsFoundPerc = true;
            }
            else if (AccountName.Contains("12"))
            {
                TaxPercentage = 12;
                IsFoundPerc = true;
            }
            else if (AccountName.Contains("9"))
            {
                TaxPercentage = 9;
                IsFoundPerc = true;
            }
            else if (AccountName.Contains("6"))
            {
                TaxPercentage = 6;
                IsFoundPerc = true;
            }
            else if (AccountName.Contains("5") && !AccountName.Contains("2.5"))
            {
                TaxPercentage = 5;
                IsFoundPerc = true;
            }
            else if (AccountName.Contains("2.5"))
            {
                TaxPercentage = 2.5;
                IsFoundPerc = true;
            }
            else if (AccountName.Contains("0"))
            {
                TaxPercentage = 0;
                IsFoundPerc = true;
            }
        }
        /// <summary>
        /// Maps an account type in one direction or the other and returns "0" when AccType is
        /// empty. Types that match no rule come back exactly as the caller passed them, before any
        /// lowercasing.
        /// </summary>
        public static string GetAccountType(string AccType, string Parent, string AccountName, bool IsGetZBType)
        {
            if (Validation.zIsNullOrEmpty(AccType)) return "0";
            string ParentAccountType = AccType;
            // Lowercasing and removing spaces lets names such as "Current Assets" compare as
            // "currentassets".
            AccType = AccType.ToLower().Replace(" ", "");
            if (IsGetZBType)
            {

                // With IsGetZBType, each rule accepts either containment direction: the type
                // contains the key, or the key contains the type. So "Capital Account" and the
                // fragment "capital" both map to Equity.
                if (AccType.Contains("capitalaccount") || "capitalaccounts".Contains(AccType))
                    ParentAccountType = "Equity";
                else if (AccType.Contains("currentasset") || "currentassets".Contains(AccType))
                {
                    // A current asset becomes Bank or Cash if its parent name contains that word,
                    // or if the account name starts with it or contains it followed by a space.
                    // For example, "Bank Charges" gives Bank, and anything else gives Other
                    // Current Asset.
                    if ((!Validation.zIsNullOrEmpty(Parent) && Parent.ToLower().Contains("bank")) ||
                        (AccountName.ToLower().Contains("bank ")) || (AccountName.ToLower().StartsWith("bank")))
                        ParentAccountType = "Bank";
                    else if ((!Validation.zIsNullOrEmpty(Parent) && Parent.ToLower().Contains("cash")) ||
                        (AccountName.ToLower().Contains("cash ")) || (AccountName.ToLower().StartsWith("cash")))
                        ParentAccountType = "Cash";
                    else
                        ParentAccountType = "Other Current Asset";
                }
                else if (AccType.Contains("currentliability") || "currentliabilities".Contains(AccType))
                    ParentAccountType = "Other Current Liability";
                else if ((AccType.Contains("directexpense") && !AccType.Contains("indirectexpense")) || "directexpenses".Contains(AccType))
                    ParentAccountType = "Expense";
                else if (AccType.Contains("indirectexpense") || "indirectexpenses".Contains(AccType))
                    ParentAccountType = "Other Expense";
                else if (AccType.Contains("fixedasset") || "fixedassets".Contains(AccType))
                    ParentAccountType = "Fixed Asset";
                else if (AccType.Contains("directincome") && !AccType.Contains("indirectincome"))
                    ParentAccountType = "Income";
                else if (AccType.Contains("indirectincome") || "indirectincomes".Contains(AccType))
                    ParentAccountType = "Other Income";
                else if (AccType.Contains("investment") || "investments".Contains(AccType))
                    ParentAccountType = "Fixed Asset";
                else if(
                        AccType.Contains("loans(liability)") || "loans(liabilities)".Contains(AccType) ||
                        "loansliability".Contains(AccType)
                    )
                    ParentAccountType = "Long Term Liability";
                else if (AccType.Contains("purchaseaccount") || "purchaseaccounts".Contains(AccType))
                    ParentAccountType = "Cost of Goods Sold";
                else if (AccType.Contains("salesaccount") || "salesaccounts".Contains(AccType))
                    ParentAccountType = "Income";
                else if (AccType.Contains("suspensea/c") || "suspenseaccount".Contains(AccType))
                    ParentAccountType = "Other Current Asset";
            }
            else
            {
                // Underscores are removed as well in this direction, so "other_current_liability"
                // becomes "othercurrentliability" and maps to Current Liabilities.
                AccType = AccType.Replace("_", "");
                // The order of tests decides the result where keys overlap. For example,
                // "otherincome" is caught as Indirect Incomes before the general "income" rule
                // maps to Sales Accounts.
                if (AccType.Contains("equity"))
                    ParentAccountType = "Capital Account";
                else if (AccType.Contains("bank"))
                    ParentAccountType = "Bank Accounts";
                else if (AccType.Contains("cash") || AccType.Contains("paymentclearing"))
                    ParentAccountType = "Cash-in-hand";
                else if (AccType.Contains("othercurrentasset"))
                    ParentAccountType = "Current Assets";
                else if (AccType.Contains("othercurrentliability") || AccType.Contains("otherliability"))
                    ParentAccountType = "Current Liabilities";
                else if (AccType.Contains("expense") && !AccType.Contains("otherexpense"))
                    ParentAccountType = "Direct Expenses";
                else if (AccType.Contains("otherexpense"))
                    ParentAccountType = "Indirect Expenses";
                else if (AccType.Contains("fixedasset"))
                    ParentAccountType = "Fixed Assets";
                else if (AccType.Contains("otherincome"))
                    ParentAccountType = "Indirect Incomes";
                else if (AccType.Contains("fixedasset"))
                    ParentAccountType = "Investments";
                else if (AccType.Contains("longtermliability"))
                    ParentAccountType = "Loans (Liability)";
                else if (AccType.Contains("costofgoodssold") || AccType.Contains("stock"))
                    ParentAccountType = "Purchase Accounts";
                else if (AccType.Contains("income"))
                    ParentAccountType = "Sales Accounts";
                else if (AccType.Contains("othercurrentasset") || AccType.Contains("otherasset"))
                    ParentAccountType = "Suspense A/c";
            }
            return ParentAccountType;
        }
        /// <summary>
        /// With ForZB, the input is lowercased and matched exactly against the numbered form, and
        /// the prefix is removed. For example, "05-Change in POS" gives "Change in POS". Without
        /// it, the input is compared to CommonStrings values and the numbered form is returned. Any
        /// unmatched or empty input gives "".
        /// </summary>
        public static string GetTallyGstReason(string ZBGSTReason, bool ForZB = false)
        {
            if (Validation.zIsNullOrEmpty(ZBGSTReason)) return "";
            string newstatereason = "";
            if (ForZB)
            {
                ZBGSTReason = ZBGSTReason.ToLower();
                if (ZBGSTReason == "01-sales return") newstatereason = "Sales Return";
                else if (ZBGSTReason == "02-post sale discount") newstatereason = "Post Sale Discount";
                else if (ZBGSTReason == "03-deficiency in services") newstatereason = "Deficiency in services";
                else if (ZBGSTReason == "04-correction in invoice") newstatereason = "Correction in Invoice";
                else if (ZBGSTReason == "05-change in pos") newstatereason = "Change in POS";
                else if (ZBGSTReason == "06-finalization of provisional assessment") newstatereason = "Finalization of Provisional assessment";
                else if (ZBGSTReason == "07-others") newstatereason = "Others";
            }
            else
            {
                if (ZBGSTReason == CommonStrings.sales_return) newstatereason = "01-Sales Return";
                else if (ZBGSTReason == CommonStrings.post_sale_discount) newstatereason = "02-Post Sale Discount";
                else if (ZBGSTReason == CommonStrings.deficiency_in_service) newstatereason = "03-Deficiency in services";
                else if (ZBGSTReason == CommonStrings.correction_in_invoice) newstatereason = "04-Correction in Invoice";
                else if (ZBGSTReason == CommonStrings.change_in_pos) newstatereason = "05-Change in POS";
                else if (ZBGSTReason == CommonStrings.finalization_of_provisional_assessment) newstatereason = "06-Finalization of Provisional assessment";
                else if (ZBGSTReason == CommonStrings.others) newstatereason = "07-Others";
            }
            return newstatereason;
        }
        /// <summary>
        /// Chooses the CommonStrings label for a voucher's number field. Customer and vendor
        /// payments share payment_number, and any type not listed here falls back to
        /// invoice_number.
        /// </summary>
        private static string GetVoucherNumberLable(eVoucherType VoucherType)
        {
            if (VoucherType == eVoucherType.customerpayment ||
                   VoucherType == eVoucherType.vendorpayment)
                return CommonStrings.payment_number;
            else if (VoucherType == eVoucherType.purchasebill)
                return CommonStrings.bill_number;
            else if (VoucherType == eVoucherType.creditnote)
                return CommonStrings.creditnote_number;
            else if (VoucherType == eVoucherType.vendorcreditnote)
                return CommonStrings.vendor_credit_number;
            else if (VoucherType == eVoucherType.journal)
                return CommonStrings.entry_number;
            else if (VoucherType == eVoucherType.expense)
                return CommonStrings.expense_id;
            else if (VoucherType == eVoucherType.banktransaction)
                return CommonStrings.transaction_id;
            else
                return CommonStrings.invoice_number;
        }
        /// <summary>
        /// Matching ignores case. The VAT treatments fold into Regular and Unregistered, and an
        /// unknown or empty treatment gives "".
        /// </summary>
        public static string GetGSTTreatmentZBtoTally(string GstTreatment)
        {
            if (Validation.zIsNullOrEmpty(GstTreatment)) return "";
            switch (GstTreatment.ToLower())
            {
                case "business_gst":
                    return "Regular";
                case "business_none":
                    return "Unregistered";
                case "business_registered_composition":
                    return "Composition";
                case "consumer":
                    return "Consumer";
                case "overseas":
                    return "Overseas";
                case "business_sez":
                    return "SEZ";
                case "deemed_export":
                    return "Deemed Export";
                case "vat_registered":
                    return "Regular";
                case "vat_not_registered":
                    return "Unregistered";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Never returns an empty string. If no treatment is given, the choice depends only on
        /// whether a GSTIN is present. "regular" with no GSTIN is also downgraded to business_none,
        /// and unknown values fall back to business_none.
        /// </summary>
        public static string GetGSTTreatmentTallytoZB(string GstTreatment, string PartyGSTIN)
        {
            if (Validation.zIsNullOrEmpty(GstTreatment))
            {
                if (Validation.zIsNullOrEmpty(PartyGSTIN)) return "business_none";
                else return "business_gst";
            }
            switch (GstTreatment.ToLower())
            {
                case "regular":
                    {
                        if (Validation.zIsNullOrEmpty(PartyGSTIN))
                            return "business_none";
                        return "business_gst";
                    }
                case "unregistered":
                    return "business_none";
                case "composition":
                    return "business_registered_composition";
                case "consumer":
                    return "consumer";
                case "overseas":
                    return "overseas";
                case "sez":
                    return "business_sez";
                case "deemed export":
                    return "deemed_export";
                default:
                    return "business_none";
            }
        }
        /// <summary>
        /// IsInv_DN controls both deemed-positive flags and is also passed to
        /// GetAmountinOverseasFormat, which formats the amount text, including the overseas
        /// currency and exchange-rate form when IsOverseas is set.
        /// </summary>
        public static LEDGERENTRIES GetLEDGERENTRIES(string LEDGERNAME, bool IsInv_DN, double AMOUNT, string ROUNDTYPE, string METHODTYPE, bool IsOverseas = false, string CurrencySymbol = "", double ExchangeRate = 1)
        {
            LEDGERENTRIES lEDGERENTRIES = new LEDGERENTRIES()
            {
                LEDGERNAME = LEDGERNAME,
                ISDEEMEDPOSITIVE = IsInv_DN ? "Yes" : "No",
                ISLASTDEEMEDPOSITIVE = IsInv_DN ? "Yes" : "No",
                AMOUNT = GetAmountinOverseasFormat(IsInv_DN, AMOUNT, IsOverseas, CurrencySymbol, ExchangeRate),
                ROUNDTYPE = ROUNDTYPE,
                METHODTYPE = METHODTYPE
            };
            return lEDGERENTRIES;
        }
        /// <summary>
        /// A receipt keeps the amount positive with deemed-positive "No", while any other entry is
        /// negated with "Yes". For example, 150.5 as a non-receipt gives "-150.50". The bill and
        /// bank allocation containers start empty for the caller to fill.
        /// </summary>
        public static ALLLEDGERENTRIES GetALLLEDGERENTRIES(string LEDGERNAME, bool IsReceipt, double AMOUNT)
        {
            ALLLEDGERENTRIES aLLLEDGERENTRIES = new ALLLEDGERENTRIES()
            {
                LEDGERNAME = LEDGERNAME,
                ISDEEMEDPOSITIVE = IsReceipt ? CommonStrings.No : CommonStrings.Yes,
                ISLASTDEEMEDPOSITIVE = IsReceipt ? CommonStrings.No : CommonStrings.Yes,
                AMOUNT = (AMOUNT * (IsReceipt ? 1 : -1)).ToString("0.00"),
                lstBILLALLOCATIONS_LIST = new List<ZALDENO.Tally.BILLALLOCATIONS>(),
                BANKALLOCATIONS_LIST = new BANKALLOCATIONS_LIST()
            };
            return aLLLEDGERENTRIES;
        }
    }
}
