/*
 * Turns source vouchers and line items into envelope objects and sends them to the ledger through
 * UpsertTally. The amount helpers write and read a text form of "amount @ rate/currency =
 * converted", and GetTallyTransType maps payment-mode names in either direction. ExportItem looks
 * for an existing stock item by name, alias or part number. If it finds one, it only adds aliases
 * and a mailing name; if not, it builds a full item with tax, unit and opening batch details. When
 * the import reports a missing unit or stock group, ExportItem creates that master and calls
 * itself again. ExportItemCategory creates stock groups parent-first, and ExportConsumption posts
 * a consumption voucher, exporting any stock item the ledger reports missing and then resending
 * the voucher.
 */
using DataTableConverter = ZALDENO.ZU;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using ZALDENO;
using ZALDENO.Tally;
using ZALDENO.ZOHO;
using Utility;
using System.Windows.Forms;
using CefSharp;
using System.Diagnostics;

namespace DALTATRA
{
    public partial class AppHelper
    {
        /// <summary>
        /// Only CFAPIorLableName
        /// </summary>
        private static string GetCustomeFieldValue(object objZBVoucher, string CFAPIorLableName)
        {
            // Gets the voucher's custom field list through Getobject and lets DataTableConverter
            // pick the value whose API or label name matches. The cast assumes the property holds
            // a List<CustomField>.
            List<CustomField> lstCustomField = (List<CustomField>)AppHelper.Getobject(objZBVoucher, CommonStrings.custom_fields);
            return DataTableConverter.GetCustomFieldValue(lstCustomField, CFAPIorLableName);
        }
        public static string GetAmountinOverseasFormat(bool IsNegetiveAmt, double Amount, bool IsOverseas, string CurrencySymbol, double ExchangeRate)
        {
            // For domestic amounts this signed two-decimal text is the whole result. For overseas
            // amounts it is only used to find the sign. Example: IsNegetiveAmt true and Amount
            // 12.5 give "-12.50".
            string ExchangeRateString = (Amount * (IsNegetiveAmt ? -1 : 1)).ToString("0.00");
            if (IsOverseas)
            {
                string multiplyFormat = "";
                // The minus sign is moved to the front so it comes before the currency symbol, and
                // the raw Amount is written without its own sign. Example: 12.5 negated, symbol
                // "$" and rate 80 give "-$12.5 @ 80/$ = -1000.00", and the converted part keeps
                // two decimals.
                string isminusneg = ExchangeRateString.Contains("-") ? "-" : "";
                ExchangeRateString = isminusneg + CurrencySymbol + Amount.ToString().Replace("-", "");
                ExchangeRateString = ExchangeRateString + " @ " + multiplyFormat + ExchangeRate + "/" + CurrencySymbol;
                ExchangeRateString = ExchangeRateString + " = " + isminusneg + multiplyFormat + (Amount * ExchangeRate).ToString("0.00").Replace("-", "");
            }
            return ExchangeRateString;
        }
        public static string GetAmountFromOverseasFormat(string Amount, ref double ExchangeRate, ref string CurrencyCode)
        {
            try
            {
                // Empty input returns an empty string. Any exception outside the inner try makes
                // the result "0", and the ref values keep whatever they were set to before the
                // failure.
                if (Validation.zIsNullOrEmpty(Amount)) return "";
                string retAmount = Amount;
                // Text without "@" is returned unchanged. With "@", only the part before the last
                // "@" is the amount, and the part after it describes the rate.
                if (Amount.Contains("@"))
                {
                    //Amount = 450000000.00 @ INR 12026526.5 / USD
                    //Amount = -147.95 @ INR65.46 / USD = +9684.23
                    int indexofatsing = Amount.LastIndexOf("@");
                    // Only a rate of exactly 1 is treated as unknown and read from the text. Any
                    // other incoming rate is kept, and CurrencyCode is then used as the caller
                    // passed it.
                    if (ExchangeRate == 1)
                    {
                        try
                        {
                            // Takes the text after the last "@". In the second sample above this
                            // is "INR65.46 / USD = +9684.23".
                            string RateFormat = Amount.Substring(indexofatsing + 1, Amount.Length - (indexofatsing + 1)).Trim();
                            //12026526.5 / USD
                            int indexofequal = RateFormat.LastIndexOf("=") + 1;
                            // Cuts at the last "=" to drop the converted total, then strips the
                            // listed rupee markers. The second sample becomes "65.46 / USD".
                            RateFormat = RateFormat.Substring(0, indexofequal > 0 ? indexofequal - 1 : RateFormat.Length).Replace("?", "").Replace("₹", "").Replace("Rs.", "").Replace("INR", "").Trim();
                            // The text after the last "/" becomes CurrencyCode ("USD"). The rate
                            // is what remains once the slash and that code are removed (65.46). A
                            // parse failure is swallowed, which leaves ExchangeRate at 1.
                            int indexofsingh = RateFormat.LastIndexOf("/") + 1;
                            CurrencyCode = RateFormat.Substring(indexofsingh, RateFormat.Length - indexofsingh).Trim();
                            ExchangeRate = Convert.ToDouble(RateFormat.Replace("/", "").Replace(CurrencyCode, "").Trim());
                        }
                        catch { }
                    }
                    // Removes the currency code from the amount part, so "-147.95 @ ..." gives
                    // "-147.95". CurrencyCode must be non-empty here, because string.Replace
                    // rejects a null or empty search value and the outer catch would then return
                    // "0".
                    retAmount = Amount.Substring(0, indexofatsing).Trim().Replace(CurrencyCode, "");
                }
                return retAmount;
            }
            catch
            {
                return "0";
            }
        }
        public static string GetTallyTransType(string ZBPaymentMode, bool ForZB = false)
        {
            // Empty input gives an empty string in both directions.
            if (Validation.zIsNullOrEmpty(ZBPaymentMode)) return "";
            // With ForZB set, the three ledger-side names are turned back into source names, and
            // any other value passes through unchanged. Example: "e-Fund Transfer" becomes "Bank
            // Transfer".
            if (ForZB)
            {
                switch (ZBPaymentMode)
                {
                    case "e-Fund Transfer": return "Bank Transfer";
                    case "Cheque/DD": return "Cheque";
                    case "Card": return "Credit Card";
                    default: return ZBPaymentMode;
                }
            }
            // Otherwise several source spellings collapse into one ledger name. For example,
            // "Check", "Cheque" and "Cheque/DD" all become "Cheque/DD". Matching is exact and
            // case-sensitive, and any unlisted mode becomes "Others".
            switch (ZBPaymentMode)
            {
                case "Bank Remittance":
                case "Bank Transfer":
                case "Internal Transfer":
                case "e-Fund Transfer": return "e-Fund Transfer";
                case "Check":
                case "Cheque":
                case "Cheque/DD": return "Cheque/DD";
                case "Credit Card":
                case "Card": return "Card";
                case "Cash": return "Cash";
                case "ATM": return "ATM";
                case "ECS": return "ECS";
                case "Electronic Cheque": return "Electronic Cheque";
                case "Electronic DD/PO": return "Electronic DD/PO";
                default: return "Others";
            }
        }

        #region Export Item

        /// <summary>
        /// Builds a stock-item master from a transaction line, imports it with UpsertTally and
        /// returns the ledger's response. When item_id is set, the full item is fetched from the
        /// source first; otherwise the line itself is used and named by its description. A missing
        /// unit or stock group is created and then the whole method runs again on the same line.
        /// Any failure left at the end gets the item name appended to LINEERROR.
        /// </summary>
        private static RESPONSE ExportItem(LineItem objTransLineItem, string AuthToken, string OrgId)
        {
            //For Issue #33920
            LineItem objLineItem = new LineItem();
            bool IsVAT = false;
            // IsGST only means the transaction line carries a tax name. The three flags below come
            // from the fetched item's tax name, so they stay false for lines without an item_id.
            bool IsGST = !Validation.zIsNullOrEmpty(objTransLineItem.tax_name);
            bool ISTAXZERORATE = false;
            bool ISTAXSTANDARDRATE = false;

            STATICVARIABLES staticVariable = new STATICVARIABLES();
            if (!Validation.zIsNullOrEmpty(objTransLineItem.item_id))
            {
                objLineItem = DataTableConverter.Get<LineItem>(objTransLineItem.item_id, OrgId, false, "", AuthToken, ZohoApp, true, LoginClientId);
                // These tests need a non-null tax_name on the fetched item. A name containing
                // "standard rate" or "zero rate" selects the VAT details further down instead of
                // the GST details.
                IsVAT = objLineItem.tax_name.ToLower().Contains("standard rate") || objLineItem.tax_name.ToLower().Contains("zero rate");
                ISTAXZERORATE = objLineItem.tax_name.ToLower().Contains("zero rate");
                ISTAXSTANDARDRATE = objLineItem.tax_name.ToLower().Contains("standard rate");

                // AliasName holds the item_id so that the lookup can find an existing ledger item
                // by its alias.
                staticVariable = new STATICVARIABLES
                {
                    ItemName = objLineItem.name,
                    AliasName = objLineItem.item_id
                };
            }
            else
            {
                objLineItem = objTransLineItem;
                // Without an item_id, the description is the only name to search for, with each
                // \x0002 character replaced by a space.
                staticVariable = new STATICVARIABLES
                {
                    ItemName = objTransLineItem.description.Replace("\x0002", " ")
                };
            }

            if (!Validation.zIsNullOrEmpty(objLineItem.description) && objLineItem.description.Contains("\x0002"))
                objLineItem.description = objLineItem.description.Replace("\x0002", " ");

            // The condition uses ##ItemName, ##AliasName and ##PartNo. These line up with the
            // STATICVARIABLES fields set here and passed with it to GetTallyData.
            string ConditionNameNode = "$Name = $$String:##ItemName or $$alias = $$String:##ItemName or $$alias = $$String:##AliasName";
            if (!Validation.zIsNullOrEmpty(objLineItem.sku))
            {
                // A SKU widens the match to the part number, both as an alias and as the PartNo
                // field.
                ConditionNameNode += " or $$alias = $$String:##PartNo or $PartNo = $$String:##PartNo";
                staticVariable.PartNo = objLineItem.sku;
            }
            ENVELOPE EnvelopeData = GetTallyData("StockItem", staticVariable, new List<string> { "*" },ConditionNameNode,false);
			STOCKITEM existingItem = new STOCKITEM();
            // Only the first match is used. For an existing item, the outgoing record carries just
            // the name, the alias list and possibly a mailing name; tax and unit details are not
            // resent.
            if (EnvelopeData.BODY.DATA.COLLECTION.lstSTOCKITEM.Count > 0)
            {
				STOCKITEM tallyItem = EnvelopeData.BODY.DATA.COLLECTION.lstSTOCKITEM[0];
				existingItem.NAME = tallyItem.NAME;
				#region Existing Item Name Update 
				List<string> NAME = tallyItem.LANGUAGENAME_LIST.NAME_LIST.NAME;
				// item_id is added to the item's aliases only if it is not already there, so
				// repeated exports add no duplicates.
				if (!Validation.zIsNullOrEmpty(objLineItem.item_id) && !NAME.Contains(objLineItem.item_id))
					NAME.Add(objLineItem.item_id);
				existingItem.LANGUAGENAME_LIST = new LANGUAGENAME_LIST()
				{
					NAME_LIST = new NAME_LIST()
					{
						NAME = NAME
					}
				};
				if (!Validation.zIsNullOrEmpty(objLineItem.sku))
				{
					// The SKU becomes a mailing name only if no alias equals it (ignoring case and
					// spaces) and the item has no mailing name yet. Otherwise no mailing name is
					// sent.
					if (NAME.Where(o => o.ToLower().Replace(" ", "") == objLineItem.sku.ToLower().Replace(" ", "")).ToList().Count == 0)
					{
						if ((tallyItem.MAILINGNAME_LIST == null || tallyItem.MAILINGNAME_LIST.MAILINGNAME == null) || tallyItem.MAILINGNAME_LIST.MAILINGNAME.Count == 0)
							existingItem.MAILINGNAME_LIST = new MAILINGNAME_LIST() { MAILINGNAME = new List<string>() { objLineItem.sku } };
					}
				}
				#endregion
			}
			else
			{
				#region NewItem

				existingItem.PARENT = objLineItem.category_name;
				existingItem.DESCRIPTION = objLineItem.description;
				List<HSNDETAILS_LIST> lstHSNDETAILS_LIST = new List<HSNDETAILS_LIST>();
				lstHSNDETAILS_LIST.Add(new HSNDETAILS_LIST() { APPLICABLEFROM = "20170401", SRCOFHSNDETAILS = "Specify Details Here", HSNCODE = objLineItem.hsn_or_sac, HSN = objLineItem.description });
				existingItem.lstHSNDETAILS = lstHSNDETAILS_LIST;
				// A product_type that contains "service", in any case, marks a service supply.
				// Everything else is goods.
				if (objLineItem.product_type.ToLower().Contains("service"))
					existingItem.GSTTYPEOFSUPPLY = "Services";
				else
					existingItem.GSTTYPEOFSUPPLY = "Goods";

				STATEWISEDETAILS_LIST STATEWISEDETAILS_LISTDetail = new STATEWISEDETAILS_LIST();
				STATEWISEDETAILS_LISTDetail.STATENAME = "&#4; Any";
				STATEWISEDETAILS_LISTDetail.RATEDETAILS_LIST = new List<RATEDETAILS_LIST>();

				// The simple path runs when the item has no tax preferences, is not VAT and the
				// line has a tax name. The full rate goes to integrated tax and half of it to each
				// of central and state tax. Example: 18 gives 18, 9 and 9.
				if ((objLineItem.item_tax_preferences == null && !IsVAT) && (IsGST))
				{
					existingItem.GSTAPPLICABLE = objLineItem.tax_percentage > 0 ? "&#4; Applicable" : "&#4; Not Applicable";
					STATEWISEDETAILS_LISTDetail.RATEDETAILS_LIST.Add(new RATEDETAILS_LIST() { GSTRATE = (objLineItem.tax_percentage).ToString(), GSTRATEVALUATIONTYPE = "Based on Value", GSTRATEDUTYHEAD = "Integrated Tax" });
					STATEWISEDETAILS_LISTDetail.RATEDETAILS_LIST.Add(new RATEDETAILS_LIST() { GSTRATE = (objLineItem.tax_percentage / 2).ToString(), GSTRATEVALUATIONTYPE = "Based on Value", GSTRATEDUTYHEAD = "Central Tax" });
					STATEWISEDETAILS_LISTDetail.RATEDETAILS_LIST.Add(new RATEDETAILS_LIST() { GSTRATE = (objLineItem.tax_percentage / 2).ToString(), GSTRATEVALUATIONTYPE = "Based on Value", GSTRATEDUTYHEAD = "State Tax" });
				}
				else
				{
					// Otherwise applicability follows is_taxable, and is recorded under VAT or GST
					// depending on the tax name.
					if (IsVAT)
						existingItem.VATAPPLICABLE = objLineItem.is_taxable ? "&#4; Applicable" : "&#4; Not Applicable";
					else
						existingItem.GSTAPPLICABLE = objLineItem.is_taxable ? "&#4; Applicable" : "&#4; Not Applicable";

					double Cess = 0;

					try
					{

						// Cess is looked up only when at least two preferences have tax_type 2.
						// Each preference's tax id is then fetched as a tax group and its selected
						// cess taxes are summed. The loop stops at the first group that gives any
						// cess and adds a single Cess rate.
						if (objLineItem.item_tax_preferences.Where(o => o.tax_type == 2).ToList().Count >= 2)
						{
							foreach (ItemTaxPreference objTax in objLineItem.item_tax_preferences)
							{
								TaxGroup objTaxGroup = DataTableConverter.Get<TaxGroup>(new ZPara() { tax_group_id = objTax.tax_id }, OrgId, false, string.Empty, "", eZohoApp.ZBooks,false,LoginClientId);
								foreach (Tax taxes in objTaxGroup.taxes)
								{
									//Manual +3269 - CESS shoud be only when compound tax is there
									if (taxes.is_selected && taxes.tax_specific_type == "cess")
									{
										Cess += taxes.tax_percentage;
									}
								}

								if (Cess > 0)
								{
									STATEWISEDETAILS_LISTDetail.RATEDETAILS_LIST.Add(new RATEDETAILS_LIST() { GSTRATE = Cess.ToString(), GSTRATEVALUATIONTYPE = "Based on Value", GSTRATEDUTYHEAD = "Cess" });
									break;
								}
							}
						}


						// The first preference's rate minus the cess is split the same way as
						// above. Example: 28 with 12 cess gives 8 central, 8 state and 16
						// integrated. Any failure in this block, such as a null preference list or
						// a failed group fetch, is swallowed, and only the rates added so far are
						// kept.
						if (objLineItem.item_tax_preferences.Count > 0)
						{
							// (Actual rate - Cess rate) / By 2
							double Rate = objLineItem.item_tax_preferences[0].tax_percentage - Cess;

							STATEWISEDETAILS_LISTDetail.RATEDETAILS_LIST.Add(new RATEDETAILS_LIST() { GSTRATE = (Rate / 2).ToString(), GSTRATEVALUATIONTYPE = "Based on Value", GSTRATEDUTYHEAD = "Central Tax" });
							STATEWISEDETAILS_LISTDetail.RATEDETAILS_LIST.Add(new RATEDETAILS_LIST() { GSTRATE = (Rate / 2).ToString(), GSTRATEVALUATIONTYPE = "Based on Value", GSTRATEDUTYHEAD = "State Tax" });
							STATEWISEDETAILS_LISTDetail.RATEDETAILS_LIST.Add(new RATEDETAILS_LIST() { GSTRATE = (Rate).ToString(), GSTRATEVALUATIONTYPE = "Based on Value", GSTRATEDUTYHEAD = "Integrated Tax" });
						}
					}
					catch { }
				}

				// Both detail lists are built, but only one is attached. The VAT entry marks
				// zero-rated items and turns invoice details off for standard-rate items.
				List<GSTDETAILS_LIST> lstGSTDETAILS_LIST = new List<GSTDETAILS_LIST>();
				lstGSTDETAILS_LIST.Add(new GSTDETAILS_LIST() { APPLICABLEFROM = "20170401", TAXABILITY = "Taxable", HSNCODE = objLineItem.hsn_or_sac, STATEWISEDETAILS_LIST = STATEWISEDETAILS_LISTDetail });

				List<VATDETAILS_LIST> lstVATDETAILS_LIST = new List<VATDETAILS_LIST>();
				lstVATDETAILS_LIST.Add(new VATDETAILS_LIST()
				{
					FROMDATE = "20170401",
					FRMDATE = "20170401",
					TAXTYPE = ISTAXZERORATE ? "Zero Rated" : "Taxable",
					ISCALCONACTUALQTY = "N0",
					ISINVDETAILSENABLE = ISTAXSTANDARDRATE ? "No" : "Yes",
					ISINZRBASICSERVICES = "No"
				});

				// GST details go only to lines that have a tax name and are not VAT. Every other
				// case, including a line without a tax name, gets the VAT details.
				if (!IsVAT & IsGST)
					existingItem.lstGSTDETAILS = lstGSTDETAILS_LIST;
				else
					existingItem.lstVATDETAILS = lstVATDETAILS_LIST;

				List<string> LSTNAME = new List<string>();

				//For Issue --16-03-2019  checking if the Transaction are from Zoho and not from Standard to Advance, it's mean from StockItem
				if (Validation.zIsNullOrEmpty(objTransLineItem.item_id))
				{
					// Lines without an item_id get the fixed unit "Unit" and only their
					// description as a name. Fetched items get their unit through CurrectUnitName,
					// plus their name and item_id as names, so a later alias lookup by id finds
					// them. The unit step further down picks its unit name the same way.
					existingItem.BASEUNITS = "Unit";
					LSTNAME.Add(objLineItem.description);
				}
				else
				{
					existingItem.BASEUNITS = CurrectUnitName(objLineItem.unit);
					LSTNAME.Add(objLineItem.name);
					LSTNAME.Add(objLineItem.item_id);
				}

				existingItem.LANGUAGENAME_LIST = new LANGUAGENAME_LIST()
				{
					NAME_LIST = new NAME_LIST()
					{
						NAME = LSTNAME
					}
				};
				if (!Validation.zIsNullOrEmpty(objLineItem.sku))
				{
					// This SKU check also ignores dots. A mailing name is set whenever no name
					// matches, because a new item has none yet.
					if (LSTNAME.Where(o => o.ToLower().Replace(" ", "").Replace(".", "") == objLineItem.sku.ToLower().Replace(" ", "").Replace(".", "")).ToList().Count == 0)
					{
						List<string> lstmann = new List<string>();
						lstmann.Add(objLineItem.sku);
						existingItem.MAILINGNAME_LIST = new MAILINGNAME_LIST() { MAILINGNAME = lstmann };
					}
				}
				#endregion
			}
			//Manual +2872  Batch Item
			if (((objLineItem.track_batch_number.HasValue && objLineItem.track_batch_number.Value)
			   || (objLineItem.track_serial_number.HasValue && objLineItem.track_serial_number.Value)))
				existingItem.ISBATCHWISEON = "Yes";
			else
				existingItem.ISBATCHWISEON = "No";

			// Opening stock comes only from warehouses with positive initial_stock. Each such
			// warehouse adds allocations per batch, per serial number (quantity 1 each), or as one
			// "Primary Batch". Its quantity and amount are added to running totals. Allocation
			// values are written negated.
			if (objLineItem.warehouses != null)
			{
				//Manual +2872
				bool ExpiryHasValue = true;
				// Both flags start true. They are cleared by any batch missing that date, by any
				// serial or plain allocation, and by any warehouse without positive stock. So they
				// end as "Yes" only when every warehouse has batches carrying both dates.
				bool MfgHasvalve = true;

				double TotalQuntity = 0;
				double TotalAmount = 0;
				double TotalRate = 0;
				existingItem.lstBATCHALLOCATIONS_LIST = new List<BATCHALLOCATIONS>();
				foreach (Warehouse objWare in objLineItem.warehouses)
				{
					if (objWare.initial_stock > 0)
					{
						// A missing initial_stock_rate counts as 0, so those allocations get zero
						// value.
						double warehouse_Rate = (objWare.initial_stock_rate.HasValue) ? objWare.initial_stock_rate.Value : 0;
						double warehouse_Qty = 0;
						double warehouse_Amt = 0;

						if (objWare.batches != null && objWare.batches.Count > 0)
						{
							foreach (Batches objBatche in objWare.batches)
							{
								//Since It is considering it like as a Sales its IN default Negative but Issue requestd these No -ve values
								double Quntity = (objBatche.in_quantity.HasValue) ? Validation.zToDouble(objBatche.in_quantity).Value : 0;

								// Batch quantity comes from in_quantity, or 0 when it is absent.
								// It is valued at the warehouse rate, not at a batch rate.
								double batch_Amt = Quntity * warehouse_Rate;
								string batch_expiryDate = "";
								string batch_manufacturedDate = "";

								#region Validation
								// Expiry dates are converted with a day, month-name, year pattern.
								// Manufacture dates use the converter's default pattern.
								if (!Validation.zIsNullOrEmpty(objBatche.expiry_date))
									batch_expiryDate = ConvertorGetDate_ZBToTally(objBatche.expiry_date, true, "dd-MMM-yyyy");
								else
									ExpiryHasValue = false;

								if (!Validation.zIsNullOrEmpty(objBatche.manufacturer_date))
									batch_manufacturedDate = ConvertorGetDate_ZBToTally(objBatche.manufacturer_date, true);
								else
									MfgHasvalve = false;
								#endregion
								existingItem.lstBATCHALLOCATIONS_LIST.Add(new BATCHALLOCATIONS()
								{
									GODOWNNAME = objWare.warehouse_name,
									BATCHNAME = objBatche.batch_number,
									OPENINGBALANCE = Quntity.ToString(),
									OPENINGRATE = warehouse_Rate.ToString(),
									OPENINGVALUE = (batch_Amt * -1).ToString(),
									EXPIRYPERIOD = batch_expiryDate,
									MFDON = batch_manufacturedDate
								});

								// ADD this for calulation amount
								warehouse_Qty += Quntity;
								warehouse_Amt += batch_Amt;
							}
						}
						else if (objWare.serial_numbers != null && objWare.serial_numbers.Count > 0)
						{
							ExpiryHasValue = false;
							MfgHasvalve = false;
							foreach (string serialNumbers in objWare.serial_numbers)
							{
								double ItemQty = 1;
								double ItemAmt = ItemQty * warehouse_Rate;

								existingItem.lstBATCHALLOCATIONS_LIST.Add(new BATCHALLOCATIONS()
								{
									GODOWNNAME = objWare.warehouse_name,
									BATCHNAME = serialNumbers,
									OPENINGBALANCE = ItemQty.ToString(),
									OPENINGRATE = warehouse_Rate.ToString(),
									OPENINGVALUE = (ItemAmt * -1).ToString()
								});

								// ADD this for calulation amount
								warehouse_Qty += ItemQty;
								warehouse_Amt += ItemAmt;
							}
						}
						else // No Excpirt required in this case for Meta inventory, Because a single Inventory is valid for single Batch Item
						{
							#region Validation
							ExpiryHasValue = false;
							MfgHasvalve = false;
							#endregion
							// With no batches or serial numbers, the warehouse's whole
							// initial_stock becomes a single allocation.
							warehouse_Qty = objWare.initial_stock;
							warehouse_Amt = warehouse_Qty * warehouse_Rate;

							existingItem.lstBATCHALLOCATIONS_LIST.Add(new BATCHALLOCATIONS()
							{
								GODOWNNAME = objWare.warehouse_name,
								BATCHNAME = "Primary Batch",
								OPENINGBALANCE = warehouse_Qty.ToString(),
								OPENINGRATE = warehouse_Rate.ToString(),
								OPENINGVALUE = (warehouse_Amt * -1).ToString()
							});
						}

						TotalQuntity += warehouse_Qty;
						TotalRate += warehouse_Rate;
						TotalAmount += warehouse_Amt;
					}
					else
					{
						#region Validation
						ExpiryHasValue = false;
						MfgHasvalve = false;
						#endregion
					}
				}

				//Grand Total of this all is Opening Balance
				if (TotalQuntity > 0 && TotalAmount > 0)
				{
					// Item-level opening figures are written only when IsMigrateItemOpening is set
					// and both totals are positive. The rate is the weighted average. Example: 10
					// units worth 500 and 30 worth 900 give 40 units at 35, with value -1400.
					if (IsMigrateItemOpening)
					{
						double TotalAmountandRate = TotalAmount / TotalQuntity;
						existingItem.OPENINGBALANCE = TotalQuntity.ToString();
						existingItem.OPENINGRATE = TotalAmountandRate.ToString();
						existingItem.OPENINGVALUE = (TotalQuntity * TotalAmountandRate * -1).ToString();
					}
				}

				//Manual +26872
				existingItem.ISPERISHABLEON = ExpiryHasValue ? "Yes" : "No";
				existingItem.HASMFGDATE = MfgHasvalve ? "Yes" : "No";
			}
			// New and existing items alike are sent as a single-message "All Masters" import.
			List<TALLYMESSAGE> lstTALLYMESSAGE = new List<TALLYMESSAGE>();
			lstTALLYMESSAGE.Add(new TALLYMESSAGE() { STOCKITEM = existingItem });
			ENVELOPE objENVELOPE = new ENVELOPE()
			{
				HEADER = new HEADER() { TALLYREQUEST = "Import Data" },
				BODY = new BODY() { IMPORTDATA = new IMPORTDATA() { REQUESTDESC = new REQUESTDESC() { REPORTNAME = "All Masters" }, REQUESTDATA = new REQUESTDATA() { lstTALLYMESSAGE = lstTALLYMESSAGE } } }
			};

			RESPONSE objRESPONSE = UpsertTally(objENVELOPE);

			// LINEERROR is lowercased before matching, so it must be non-null. A missing-unit
			// error creates the unit under the same name chosen above and then reruns the whole
			// export. A failed unit import is returned as it is.
			if (Regex.Match(objRESPONSE.LINEERROR.ToLower(), @".*unit .* does not exist!").Success)
            {
                // Create that unit
                UNIT objUNIT = new UNIT();
				if (Validation.zIsNullOrEmpty(objTransLineItem.item_id))
					objUNIT.NAME = "Unit";
				else
					objUNIT.NAME = CurrectUnitName(objLineItem.unit);

                // Units are listed through DataTableConverter to find one whose name equals the
                // new unit's. Its uqc, mapped by GetUnitUQC, becomes the reporting unit, and
                // "UNT-UNITS" is the fallback.
                List<Unit> Units = DataTableConverter.GetList<UnitList>(new ZPara(), OrgId, false, "TU.ExportItem", AuthToken, 0, 5000, ZohoApp, true, LoginClientId).units;
                List<Unit> LastUnits =Units.Where(o => o.unit == objUNIT.NAME).ToList();
                if (LastUnits.Count > 0 && !Utility.Validation.zIsNullOrEmpty(LastUnits[0].uqc))
                    objUNIT.GSTREPUOM = GetUnitUQC(LastUnits[0].uqc);
				if (Validation.zIsNullOrEmpty(objUNIT.GSTREPUOM) )
                    objUNIT.GSTREPUOM = "UNT-UNITS";

                objUNIT.ISSIMPLEUNIT = "Yes";
                List<TALLYMESSAGE> lstTALLYMESSAGE_Unit = new List<TALLYMESSAGE>();
                lstTALLYMESSAGE_Unit.Add(new TALLYMESSAGE() { UNIT = objUNIT });
                ENVELOPE objENVELOPE_Unit = new ENVELOPE()
                {
                    HEADER = new HEADER() { TALLYREQUEST = "Import Data" },
                    BODY = new BODY() { IMPORTDATA = new IMPORTDATA() { REQUESTDESC = new REQUESTDESC() { REPORTNAME = "All Masters" }, REQUESTDATA = new REQUESTDATA() { lstTALLYMESSAGE = lstTALLYMESSAGE_Unit } } }
                };

                RESPONSE objRESPONSE_Unit = UpsertTally(objENVELOPE_Unit);

                // Success means IsSuccess together with an ERRORS value other than "1". The same
                // test is applied to every response below.
                if (objRESPONSE_Unit.IsSuccess && objRESPONSE_Unit.ERRORS != "1")
                {
                    //regerate the old request action 
                    objRESPONSE = ExportItem(objTransLineItem, AuthToken, OrgId);
                }
                else
                    return objRESPONSE_Unit;
            }
            // This check reads whatever response the unit step left, which may be the rerun's
            // result. The missing group is created from the item's category_id, parents first, and
            // then the export runs again.
            if (Regex.Match(objRESPONSE.LINEERROR.ToLower(), @".*stock group .* does not exist!").Success)
            {
                //Create that category by API for that specific category
                string CategoryName = "";
                RESPONSE resCategory = ExportItemCategory(objLineItem.category_id, AuthToken, OrgId, ref CategoryName);

                if (resCategory.IsSuccess && resCategory.ERRORS != "1")
                {
                    //regerate the old request action 
                    objRESPONSE = ExportItem(objTransLineItem, AuthToken, OrgId);
                }
                else
                    return resCategory;
            }

            //Manual  require process
            if (!objRESPONSE.IsSuccess || objRESPONSE.ERRORS == "1")
            {
                //In Error Process
                objRESPONSE.LINEERROR = objRESPONSE.LINEERROR + " | Creating Item " + objLineItem.name;
            }
            return objRESPONSE;
        }

        /// <summary>
        /// Makes sure the category and all its ancestors exist as stock groups, and returns the
        /// first failure it meets. ParentName is both an output and a working value: each call sets
        /// it to its own category name before returning, so a parent's call leaves the name its
        /// child needs as PARENT.
        /// </summary>
        private static RESPONSE ExportItemCategory(string CategoryId, string AuthToken, string OrgId, ref string ParentName)
        {
            RESPONSE retRESPONSE = new RESPONSE();
            Category objCategory = DataTableConverter.GetCategory(CategoryId, OrgId, AuthToken, ZohoApp, false, LoginClientId);
            // A category without a name stops the chain with a failed response.
            if (Validation.zIsNullOrEmpty(objCategory.name))
            {
                retRESPONSE.IsSuccess = false;
                retRESPONSE.LINEERROR = objCategory.name + " Category does not exist in Zoho.";
                return retRESPONSE;
            }
            else
            {
                #region Parrent Find
                ParentName = "";
                // An empty parent id, "0" and "-1" all mean a top-level category, and that
                // category gets an empty PARENT.
                if (!Validation.zIsNullOrEmpty(objCategory.parent_category_id) && objCategory.parent_category_id != "0" && objCategory.parent_category_id != "-1")
                {
                    RESPONSE objPRes = ExportItemCategory(objCategory.parent_category_id, AuthToken, OrgId, ref ParentName);

                    if (!objPRes.IsSuccess || objPRes.ERRORS == "1")
                        return objPRes;
                }
                #endregion

                try
                {
                    STATICVARIABLES staticVariable = new STATICVARIABLES
                    {
                        CategoryName = objCategory.name,
                    };

                    string ConditionNameNode = "$Name = $$String:##CategoryName or $$alias = $$String:##CategoryName";

                    ENVELOPE enve = GetTallyData("Stock Groups", staticVariable, new List<string> { "*" }, ConditionNameNode,false);
                    // A group already found by name or alias counts as success and is not updated.
                    // A new group gets the category name and id as its names, so a later alias
                    // lookup by id matches it.
                    if (enve.BODY.DATA.COLLECTION.lstSTOCKGROUP.Count == 0)
                    {
                        List<string> CategoryNames = new List<string>();
                        CategoryNames.Add(objCategory.name);
                        CategoryNames.Add(objCategory.category_id);

                        STOCKGROUP objSTOCKGROUP = new STOCKGROUP()
                        {
                            LANGUAGENAME_LIST = new LANGUAGENAME_LIST()
                            {
                                NAME_LIST = new NAME_LIST()
                                {
                                    NAME = CategoryNames
                                }
                            },
                            PARENT = ParentName
                        };

                        List<TALLYMESSAGE> lstTALLYMESSAGE = new List<TALLYMESSAGE>();
                        lstTALLYMESSAGE.Add(new TALLYMESSAGE() { STOCKGROUP = objSTOCKGROUP });
                        ENVELOPE objENVELOPE = new ENVELOPE()
                        {
                            HEADER = new HEADER() { TALLYREQUEST = "Import Data" },
                            BODY = new BODY() { IMPORTDATA = new IMPORTDATA() { REQUESTDESC = new REQUESTDESC() { REPORTNAME = "All Masters" }, REQUESTDATA = new REQUESTDATA() { lstTALLYMESSAGE = lstTALLYMESSAGE } } }
                        };

                        retRESPONSE = UpsertTally(objENVELOPE);
                    }
                    else
                        retRESPONSE.IsSuccess = true;
                }
                catch (Exception exc)
                {
                    retRESPONSE.IsSuccess = false;
                    retRESPONSE.LINEERROR = exc.Message;
                }
                // This is set on every path past the name check, even after a caught exception.
                // The caller still stops on the failed response.
                ParentName = objCategory.name;
                return retRESPONSE;
            }
        }

        #endregion

        #region Export Inventory

        /// <summary>
        /// Posts one consumption voucher with an outward inventory entry for each line item. If the
        /// ledger reports a missing stock item, it exports that item and then builds and sends the
        /// whole voucher again.
        /// </summary>
        private static RESPONSE ExportConsumption(List<LineItem> lstItems, object objZBVoucher, string AuthToken, string OrgId)
        {
            RESPONSE objRESPONSE = new RESPONSE();

            VOUCHER objVOUCHER = new VOUCHER();
            objVOUCHER.VOUCHERNUMBER = GetProperty(objZBVoucher, CommonStrings.invoice_number);
            try
            {
                ENVELOPE objSETTINGS = new ENVELOPE();
                // The GUID lookup gets an empty settings envelope and the voucher's current party
                // ledger name. Any failure leaves REMOTEID and GUID unset.
                objVOUCHER.REMOTEID = GetTallyGUID(objSETTINGS, objVOUCHER.PARTYLEDGERNAME, objVOUCHER.VOUCHERNUMBER, eVoucherType.CONSUMPTION, false, true);
                objVOUCHER.GUID = objVOUCHER.REMOTEID;
            }
            catch { }
            objVOUCHER.DATE = ConvertorGetDate_ZBToTally(GetProperty(objZBVoucher, CommonStrings.date), true);
            objVOUCHER.VOUCHERTYPENAME = eVoucherType.CONSUMPTION.GetDescription();
            objVOUCHER.PERSISTEDVIEW = "Consumption Voucher View";
            objVOUCHER.EFFECTIVEDATE = objVOUCHER.DATE;
            objVOUCHER.ISINVOICE = CommonStrings.Yes;

            objVOUCHER.lstINVENTORYENTRIESOUT_LIST = new List<ALLINVENTORYENTRIES>();

            foreach (LineItem item in lstItems)
            {
                #region ZTO  objLineItem
                // The stock item is named by its description when name is empty and by item_id
                // otherwise. These are the same names ExportItem gives new items.
                ALLINVENTORYENTRIES objINVENTORYENTRIESOUT = new ALLINVENTORYENTRIES()
                {
                    STOCKITEMNAME = item.name == "" ? item.description : item.item_id,
                    ISDEEMEDPOSITIVE = "No",
                    ISLASTDEEMEDPOSITIVE = "No",
                    ACTUALQTY = item.quantity.ToString(),
                    BILLEDQTY = item.quantity.ToString(),
                    lstBATCHALLOCATIONS_LIST = new List<BATCHALLOCATIONS>()
                };

                // Allocations mirror ExportItem's opening stock: per batch from out_quantity, per
                // serial number with quantity 1, or one "Primary Batch" with the line quantity. A
                // blank warehouse name becomes "Main Location".
                if (item.batches != null && item.batches.Count > 0)
                {
                    foreach (Batches batches in item.batches)
                    {
                        double Quntity = (batches.out_quantity.HasValue) ? Validation.zToDouble(batches.out_quantity).Value : 0;
                        string batch_expiryDate = ConvertorGetDate_ZBToTally(batches.expiry_date, true, "dd-MMM-yyyy");
                        string batch_manufacturedDate = ConvertorGetDate_ZBToTally(batches.manufacturer_date, true);

                        objINVENTORYENTRIESOUT.lstBATCHALLOCATIONS_LIST.Add(new BATCHALLOCATIONS()
                        {
                            GODOWNNAME = ((Validation.zIsNullOrEmpty(item.warehouse_name)) ? "Main Location" : item.warehouse_name),
                            BATCHNAME = batches.batch_number,
                            ACTUALQTY = Quntity.ToString(),
                            BILLEDQTY = Quntity.ToString(),
                            EXPIRYPERIOD = batch_expiryDate,
                            MFDON = batch_manufacturedDate
                        });
                    }
                }
                else if (item.serial_numbers != null && item.serial_numbers.Count > 0)
                {
                    foreach (string sno in item.serial_numbers)
                    {
                        //serial no is qty = 1
                        objINVENTORYENTRIESOUT.lstBATCHALLOCATIONS_LIST.Add(new BATCHALLOCATIONS()
                        {
                            GODOWNNAME = ((Validation.zIsNullOrEmpty(item.warehouse_name)) ? "Main Location" : item.warehouse_name),
                            BATCHNAME = sno,
                            ACTUALQTY = "1",
                            BILLEDQTY = "1"
                        });
                    }
                }
                else
                {
                    objINVENTORYENTRIESOUT.lstBATCHALLOCATIONS_LIST.Add(new BATCHALLOCATIONS()
                    {
                        GODOWNNAME = ((Validation.zIsNullOrEmpty(item.warehouse_name)) ? "Main Location" : item.warehouse_name),
                        BATCHNAME = "Primary Batch",
                        ACTUALQTY = item.quantity.ToString(),
                        BILLEDQTY = item.quantity.ToString()
                    });
                }
                #endregion

                objVOUCHER.lstINVENTORYENTRIESOUT_LIST.Add(objINVENTORYENTRIESOUT);
            }

            List<TALLYMESSAGE> lstTALLYMESSAGE = new List<TALLYMESSAGE>();
            lstTALLYMESSAGE.Add(new TALLYMESSAGE() { VOUCHER = objVOUCHER });

            ENVELOPE objENVELOPE = new ENVELOPE();
            objENVELOPE.HEADER = new HEADER() { TALLYREQUEST = "Import Data" };
            objENVELOPE.BODY = new BODY() { IMPORTDATA = new IMPORTDATA() { REQUESTDATA = new REQUESTDATA() { lstTALLYMESSAGE = lstTALLYMESSAGE }, REQUESTDESC = new REQUESTDESC() { REPORTNAME = "All Masters" } } };

            objRESPONSE = UpsertTally(objENVELOPE, true);

            // A missing-item error names the item. The message's fixed prefix and suffix are cut
            // away and spaces removed to get an id, which must equal some line's item_id;
            // otherwise the error is returned.
            if (Regex.Match(objRESPONSE.LINEERROR.ToLower(), @".*stock item .* does not exist!").Success)
            {
                string ItemId = objRESPONSE.LINEERROR.Replace("ERRORS | Stock Item '", "").Replace("' does not exist!", "").Replace(" ", "");
                List<LineItem> retItmes = lstItems.Where(o => o.item_id == ItemId).ToList();
                if (retItmes.Count == 0)
                    return objRESPONSE;
                bool IsErrorItem = false;
                RESPONSE objRESitem = new RESPONSE();
                // Every line with that id is exported. On the first failure, that item's response
                // is returned, or the voucher's response if the item's LINEERROR is empty. When
                // all succeed, the whole voucher is rebuilt and sent again by calling this method
                // again.
                foreach (LineItem item in retItmes)
                {
                    objRESitem = ExportItem(item, AuthToken, OrgId);
                    if (!objRESitem.IsSuccess || objRESitem.ERRORS == "1")
                    {
                        IsErrorItem = true;
                        break;
                    }
                }

                if (IsErrorItem)
                    return (Validation.zIsNullOrEmpty(objRESitem.LINEERROR)) ? objRESPONSE : objRESitem;
                else
                    return ExportConsumption(lstItems, objZBVoucher, AuthToken, OrgId);
            }

            return objRESPONSE;
        }

        #endregion
    }
}
