/*
 * Turns source-side values into Tally form and pushes one contact into Tally as a ledger.
 * GetAmountFromString parses amount text, and CurrectUnitName and GetUnitUQC tidy unit names and
 * unit-quantity codes. ExportContact loads a Zoho contact and queries Tally for a ledger whose
 * name or alias equals the contact name. It then builds a ledger record with billing, shipping,
 * GST and mailing details and sends it through UpsertTally inside an "Import Data" envelope.
 * Besides its arguments, ExportContact reads the static members ZohoApp, LoginClientId and
 * IsMigrateContactOpening.
 */
using DataTableConverter = ZALDENO.ZU;
using BusinessUtilities = ZALDENO.BU;
using System;
using System.Collections.Generic;
using System.Linq;
using ZALDENO;
using System.Xml.Serialization;
using Utility;
using Newtonsoft.Json;
using Tally = ZALDENO.Tally;
using ZOHO = ZALDENO.ZOHO;

namespace DALTATRA
{
    public partial class AppHelper
    {
        /// <summary>
        /// Parses an amount string and writes the parsed number back into StrAmount as text, so the
        /// caller's variable ends up holding the number it gets back, not the original text.
        /// </summary>
        internal static double GetAmountFromString(ref string StrAmount)
        {
            // This call sits outside the try block, so a null StrAmount throws instead of
            // returning 0. For example, "Rs.500" becomes "500" before parsing.
            StrAmount = StrAmount.Replace("Rs.", "");
            try
            {
                // When the text holds a "-" anywhere, the number Validation.zToDouble makes of
                // Validation.zStringToNonLetter's output is multiplied by -1. If zToDouble yields
                // null, the .Value access throws and the catch below returns 0.
                double amt = StrAmount.Contains("-") ? Validation.zToDouble(Validation.zStringToNonLetter(StrAmount))!.Value * -1 : Validation.zToDouble(Validation.zStringToNonLetter(StrAmount))!.Value;
                // Stores the signed number back into the ref argument, so the caller sees the
                // converted text even though the method also returns the value.
                StrAmount = amt.ToString();
                // The text written on the line above is parsed a second time to give the return
                // value.
                return Validation.zToDouble(StrAmount)!.Value;
            }
            catch { return 0; }
        }

        /// <summary>
        /// Returns the letters-only form of a unit name as Validation.zStringToLetter gives it,
        /// falling back to "Unit" when nothing is left.
        /// </summary>
        private static string CurrectUnitName(string ZBUnit)
        {
            string UnitText = Validation.zStringToLetter(ZBUnit);
            if (Validation.zIsNullOrEmpty(UnitText))
                UnitText = "Unit";
            return UnitText;
        }

        /// <summary>
        /// Maps a unit code one step along a chain: a bare code such as "KGS" gives
        /// "KGS-KILOGRAMS", and that result given back in gives "KGS (Kilograms)". Any string not
        /// listed, including the final "(…)" forms, comes back unchanged, so calling it again after
        /// two steps changes nothing. Matching is exact and case-sensitive, so "kgs" falls to the
        /// default.
        /// </summary>
        private static string GetUnitUQC(string UQC)
        {
            switch (UQC)
            {
                case "BAG": return "BAG-BAGS";
                case "BAG-BAGS": return "BAG (Bag)";
                case "BKL": return "BKL-BUCKLES";
                case "BKL-BUCKLES": return "BKL (Buckles)";
                case "BOU": return "BOU-BILLION OF UNITS";
                case "BOU-BILLION OF UNITS": return "BOU (Billion Of Units)";
                case "BOX": return "BOX-BOX";
                case "BOX-BOX": return "BOX (Box)";
                case "BTL": return "BTL-BOTTLES";
                case "BTL-BOTTLES": return "BTL (Bottles)";
                case "BUN": return "BUN-BUNCHES";
                case "BUN-BUNCHES": return "BUN (Bunches)";
                case "CBM": return "CBM-CUBICMETERS";
                case "CBM-CUBICMETERS": return "CBM (Cubic Meter)";
                case "CCM": return "CCM-CUBICCENTIMETERS";
                case "CCM-CUBICCENTIMETERS": return "CCM (Cubic Centimeter)";
                case "CMS": return "CMS-CENTIMETERS";
                case "CMS-CENTIMETERS": return "CMS (Centimeter)";
                case "CTN": return "CTN-CARTONS";
                case "CTN-CARTONS": return "CTN (Carton)";
                case "DOZ": return "DOZ-DOZENS";
                case "DOZ-DOZENS": return "DOZ (Dozen)";
                case "DRM": return "DRM-DRUMS";
                case "DRM-DRUMS": return "DRM (Drum)";
                case "GMS": return "GMS-GRAMEES";
                case "GMS-GRAMEES": return "GMS (Grams)";
                case "GRS": return "GRS-GROSS";
                case "GRS-GROSS": return "GRS (Gross)";
                case "GYD": return "GYD-GROSS YARDS";
                case "GYD-GROSS YARDS": return "GYD (Gross Yards)";
                case "KGS": return "KGS-KILOGRAMS";
                case "KGS-KILOGRAMS": return "KGS (Kilograms)";
                case "KLR": return "KLR-KILOLITRE";
                case "KLR-KILOLITRE": return "KLR (Kiloliter)";
                case "KME": return "KME-KILOMETRE";
                case "KME-KILOMETRE": return "KME (Kilometers)";
                case "MTR": return "MTR-METERS";
                case "MTR-METERS": return "MTR (Meter)";
                case "MTS": return "MTS-METRIC TON";
                case "MTS-METRIC TON": return "MTS (Metric Ton)";
                case "NOS": return "NOS-NUMBERS";
                case "NOS-NUMBERS": return "NOS (Numbers)";
                case "OTH": return "OTH-OTHERS";
                case "OTH-OTHERS": return "OTH (Others)";
                case "PAC": return "PAC-PACKS";
                case "PAC-PACKS": return "PAC (Packs)";
                case "PCS": return "PCS-PIECES";
                case "PCS-PIECES": return "PCS (Pieces)";
                case "PRS": return "PRS-PAIRS";
                case "PRS-PAIRS": return "PRS (Pairs)";
                case "QTL": return "QTL-QUINTAL";
                case "QTL-QUINTAL": return "QTL (Quintal)";
                case "ROL": return "ROL-ROLLS";
                case "ROL-ROLLS": return "ROL (Rolls)";
                case "SET": return "SET-SETS";
                case "SET-SETS": return "SET (Sets)";
                case "SQF": return "SQF-SQUARE FEET";
                case "SQF-SQUARE FEET": return "SQF (Square Feet)";
                case "SQM": return "SQM-SQUARE METERS";
                case "SQM-SQUARE METERS": return "SQM (Square Meter)";
                case "SQY": return "SQY-SQUARE YARDS";
                case "SQY-SQUARE YARDS": return "SQY (Square Yards)";
                case "TBS": return "TBS-TABLETS";
                case "TBS-TABLETS": return "TBS (Tablets)";
                case "THD": return "THD-THOUSANDS";
                case "THD-THOUSANDS": return "THD (Thousands)";
                case "TON": return "TON-TONNES";
                case "TON-TONNES": return "TON (Great Britain Ton)";
                case "TUB": return "TUB-TUBES";
                case "TUB-TUBES": return "TUB (Tubes)";
                case "UGS": return "UGS-US GALLONS";
                case "UGS-US GALLONS": return "UGS (Us Gallons)";
                case "YDS": return "YDS-YARDS";
                case "YDS-YARDS": return "YDS (Yards)";
                // These bare codes have no entry of their own and all go to "UNT-UNITS". For
                // example, "LTR" gives "UNT-UNITS" and a second call gives "UNT (Units)".
                case "BGS":
                case "CQM":
                case "CIN":
                case "FTS":
                case "GGR":
                case "HKS":
                case "INC":
                case "LBS":
                case "LOT":
                case "LTR":
                case "MGS":
                case "UNT":
                case "ODD":
                case "SDM":
                case "SHT":
                case "SQI":
                case "TOL":
                case "VLS": return "UNT-UNITS";
                // These dash forms all end at "UNT (Units)". Bare "BAL", "BDL", "CAN", "GGK",
                // "MLT" and "TGM" are not listed, so they pass through the default unchanged.
                case "UNT-UNITS":
                case "BAL-BALE":
                case "BDL-BUNDLES":
                case "CAN-CANS":
                case "GGK-GREAT GROSS":
                case "MLT-MILILITRE":
                case "TGM-TEN GROSS": return "UNT (Units)";
                default: return UQC;
            }
        }
        /// <summary>
        /// Sends one Zoho contact to Tally as a ledger under the debtor or creditor group chosen by
        /// IsCustomer. If a ledger with a matching name or alias is found, it keeps that ledger's
        /// name and aliases. Otherwise it fills the fields a new ledger needs. The return value is
        /// the response from UpsertTally, or the lookup's own response when the lookup gave no
        /// ledger collection.
        /// </summary>
        private static Tally.RESPONSE ExportContact(string ContactId, bool IsCustomer, string AuthToken, string OrgId)
        {
            var objContact = DataTableConverter.Get<ZOHO.Contact>(ContactId, OrgId, false, "", AuthToken, ZohoApp, true, LoginClientId, null);
            Tally.STATICVARIABLES sVAriables = new()
            {
                ContactName = objContact.contact_name
            };
            // In Tally's filter syntax, ##ContactName reads the static variable set just above, so
            // a ledger matches when its name or any alias equals the contact name.
            string Filter = "$Name = $$String:##ContactName or $$alias = $$String:##ContactName";
            var envelo = AppHelper.GetTallyData("LEDGER", sVAriables, new() { "*" }, Filter, false);
            // Only a fully present BODY.DATA.COLLECTION.lstLEDGER leads to an upsert. An empty
            // list still counts as present and takes the new-ledger branch below.
            if (envelo?.BODY != null && envelo.BODY.DATA != null && envelo.BODY.DATA.COLLECTION != null && envelo.BODY.DATA.COLLECTION.lstLEDGER != null)
            {
                var lstReturnData = envelo.BODY.DATA.COLLECTION.lstLEDGER;
                Tally.LEDGER ledger = new();
                if (lstReturnData.Count > 0)
                {
                    // Only the first match is used when several ledgers share the name or alias.
                    var ttldta = lstReturnData[0];
                    ledger.NAME = ttldta.NAME;
                    // The null-forgiving operators only silence warnings, so a found ledger with
                    // no alias list throws here. The list taken from the lookup is added to in
                    // place and then reused as the new alias list.
                    var lstAliases = ttldta.LANGUAGENAME_LIST!.NAME_LIST!.NAME!;
                    // Compares names after ReplaceStringForCompare on both sides, so an alias that
                    // differs from the contact name only in what that method strips is not added
                    // again.
                    if (lstAliases.Where(o => AppHelper.ReplaceStringForCompare(o) == AppHelper.ReplaceStringForCompare(objContact.contact_name!)).ToList().Count() == 0)
                        lstAliases.Add(objContact.contact_name!);
                    // The contact id is kept as an alias and checked by exact match, so a later
                    // run that finds the same ledger does not add the id twice.
                    if (!lstAliases.Contains(objContact.contact_id!))
                        lstAliases.Add(objContact.contact_id!);
                    ledger.LANGUAGENAME_LIST = new() { NAME_LIST = new() { NAME = lstAliases } };
                    // An existing mailing name is left as it is, and one is only supplied when the
                    // ledger has none.
                    if (ttldta.MAILINGNAME_LIST == null || ttldta.MAILINGNAME_LIST.MAILINGNAME == null || ttldta.MAILINGNAME_LIST.MAILINGNAME.Count == 0)
                        ledger.MAILINGNAME_LIST = new() { MAILINGNAME = new() { objContact.contact_name! } };
                }
                else
                {
                    //INSERT as New
                    List<string> lstAdd = new() { objContact.contact_name!, objContact.contact_id! };
                    // A new ledger carries both the contact name and the contact id as aliases,
                    // which the name-or-alias filter above can find on a later export.
                    ledger.LANGUAGENAME_LIST = new() { NAME_LIST = new() { NAME = lstAdd } };
                    ledger.MAILINGNAME_LIST = new() { MAILINGNAME = new() { objContact.contact_name! } };
                    ledger.INCOMETAXNUMBER = objContact.pan_no;
                    // A contact with a gst_treatment sets GSTREGISTRATIONTYPE. Otherwise
                    // tax_treatment is mapped by the same method into VATDEALERTYPE.
                    if (!Validation.zIsNullOrEmpty(objContact.gst_treatment))
                        ledger.GSTREGISTRATIONTYPE = GetGSTTreatmentZBtoTally(objContact.gst_treatment!);
                    else
                        ledger.VATDEALERTYPE = GetGSTTreatmentZBtoTally(objContact.tax_treatment!);
                    ledger.PARTYGSTIN = objContact.gst_no;
                    ledger.PRICELEVEL = objContact.pricebook_name;
                    ledger.ISBILLWISEON = CommonStrings.Yes;
                    // Credit-days checking is switched on only when credit_limit is above zero.
                    ledger.ISCREDITDAYSCHKON = objContact.credit_limit > 0 ? CommonStrings.Yes : CommonStrings.No;
                    ledger.ISCHEQUEPRINTINGENABLED = CommonStrings.Yes;
                }
                // From here on, the fields are set for both found and new ledgers and overwrite
                // whatever the lookup returned.
                ledger.PARENT = IsCustomer ? "Sundry Debtors" : "Sundry Creditors";
                // Builds up to four billing address lines: address, street2, a city/zip line and a
                // state/country line. Empty parts are skipped and joined pairs use a hyphen. For
                // example, city "Pune" with zip "411001" gives "Pune-411001", while a state with
                // no country gives just the state.
                List<string> address = new();
                // The ! on billing_address only silences warnings, so a contact without a billing
                // address throws here.
                if (!Validation.zIsNullOrEmpty(objContact.billing_address!.address)) address.Add(objContact.billing_address.address!);
                if (!Validation.zIsNullOrEmpty(objContact.billing_address.street2)) address.Add(objContact.billing_address.street2!);
                if (!Validation.zIsNullOrEmpty(objContact.billing_address.city) && !Validation.zIsNullOrEmpty(objContact.billing_address.zip)) address.Add($"{objContact.billing_address.city}-{objContact.billing_address.zip}");
                else if (!Validation.zIsNullOrEmpty(objContact.billing_address.city) && Validation.zIsNullOrEmpty(objContact.billing_address.zip)) address.Add(objContact.billing_address.city);
                else if (Validation.zIsNullOrEmpty(objContact.billing_address.city) && !Validation.zIsNullOrEmpty(objContact.billing_address.zip)) address.Add(objContact.billing_address.zip!);
                if (!Validation.zIsNullOrEmpty(objContact.billing_address.state) && !Validation.zIsNullOrEmpty(objContact.billing_address.country)) address.Add($"{objContact.billing_address.state}-{objContact.billing_address.country}");
                else if (!Validation.zIsNullOrEmpty(objContact.billing_address.state) && Validation.zIsNullOrEmpty(objContact.billing_address.country)) address.Add(objContact.billing_address.state);
                else if (Validation.zIsNullOrEmpty(objContact.billing_address.state) && !Validation.zIsNullOrEmpty(objContact.billing_address.country)) address.Add(objContact.billing_address.country);
                ledger.ADDRESS_LIST = new() { lstADDRESS = address };
                // These fields get "" instead of null when the billing value is empty.
                ledger.PINCODE = !Validation.zIsNullOrEmpty(objContact.billing_address.zip) ? objContact.billing_address.zip : "";
                ledger.COUNTRYNAME = !Validation.zIsNullOrEmpty(objContact.billing_address.country) ? objContact.billing_address.country : "";
                ledger.COUNTRYOFRESIDENCE = !Validation.zIsNullOrEmpty(objContact.billing_address.country) ? objContact.billing_address.country : "";
                ledger.PRIORSTATENAME = !Validation.zIsNullOrEmpty(objContact.billing_address.state) ? objContact.billing_address.state : "";
                // Falls back to the contact's own phone when the billing address has no phone.
                ledger.LEDGERPHONE = Validation.zIsNullOrEmpty(objContact.billing_address.phone) ? objContact.phone : objContact.billing_address.phone;
                ledger.LEDGERFAX = objContact.billing_address.fax;
                // Joins first and last name with a space only when both are present. For example,
                // "A" and "B" give "A B", while an empty first name with last name "B" gives "B".
                string ledgercontact = objContact.first_name;
                if (!Validation.zIsNullOrEmpty(objContact.last_name)) ledgercontact += (Validation.zIsNullOrEmpty(ledgercontact) ? "" : " ") + objContact.last_name;
                ledger.LEDGERCONTACT = ledgercontact;
                ledger.LEDGERMOBILE = objContact.mobile;
                ledger.EMAIL = objContact.email;
                ledger.WEBSITE = objContact.website;
                // Uses place_of_contact when set and otherwise country_code as the input to
                // GetGSTState.
                ledger.LEDSTATENAME = BusinessUtilities.GetGSTState(Validation.zIsNullOrEmpty(objContact.place_of_contact) ? objContact.country_code : objContact.place_of_contact);
                // Shipping lines follow the same rules as the billing lines above.
                List<string> ShippingAddress = new();
                if (!Validation.zIsNullOrEmpty(objContact.shipping_address!.address)) ShippingAddress.Add(objContact.shipping_address.address!);
                if (!Validation.zIsNullOrEmpty(objContact.shipping_address.street2)) ShippingAddress.Add(objContact.shipping_address.street2!);
                if (!Validation.zIsNullOrEmpty(objContact.shipping_address.city) && !Validation.zIsNullOrEmpty(objContact.shipping_address.zip)) ShippingAddress.Add($"{objContact.shipping_address.city}-{objContact.shipping_address.zip}");
                else if (!Validation.zIsNullOrEmpty(objContact.shipping_address.city) && Validation.zIsNullOrEmpty(objContact.shipping_address.zip)) ShippingAddress.Add(objContact.shipping_address.city);
                else if (Validation.zIsNullOrEmpty(objContact.shipping_address.city) && !Validation.zIsNullOrEmpty(objContact.shipping_address.zip)) ShippingAddress.Add(objContact.shipping_address.zip!);
                if (!Validation.zIsNullOrEmpty(objContact.shipping_address.state) && !Validation.zIsNullOrEmpty(objContact.shipping_address.country)) ShippingAddress.Add($"{objContact.shipping_address.state}-{objContact.shipping_address.country}");
                else if (!Validation.zIsNullOrEmpty(objContact.shipping_address.state) && Validation.zIsNullOrEmpty(objContact.shipping_address.country)) ShippingAddress.Add(objContact.shipping_address.state);
                else if (Validation.zIsNullOrEmpty(objContact.shipping_address.state) && !Validation.zIsNullOrEmpty(objContact.shipping_address.country)) ShippingAddress.Add(objContact.shipping_address.country);
                // The shipping address goes in as a single extra address named "Shipping Address",
                // with the same phone fallback and contact person as the main ledger.
                Tally.LEDMULTIADDRESSLIST_LIST multLedAddress = new()
                {
                    ADDRESS_LIST = new() { lstADDRESS = ShippingAddress },
                    ADDRESSNAME = "Shipping Address",
                    COUNTRYNAME = !Validation.zIsNullOrEmpty(objContact.shipping_address.country) ? objContact.shipping_address.country : "",
                    PRIORSTATENAME = !Validation.zIsNullOrEmpty(objContact.shipping_address.state) ? objContact.shipping_address.state : "",
                    STATE = !Validation.zIsNullOrEmpty(objContact.shipping_address.state) ? objContact.shipping_address.state : "",
                    PINCODE = !Validation.zIsNullOrEmpty(objContact.shipping_address.zip) ? objContact.shipping_address.zip : "",
                    EMAIL = objContact.email,
                    PHONENUMBER = Validation.zIsNullOrEmpty(objContact.shipping_address.phone) ? objContact.phone : objContact.shipping_address.phone,
                    MOBILENUMBER = objContact.mobile,
                    CONTACTPERSON = ledgercontact,
                    FAXNUMBER = objContact.shipping_address.fax,
                    GSTREGISTRATIONTYPE = GetGSTTreatmentZBtoTally(objContact.gst_treatment),
                    PARTYGSTIN = objContact.gst_no,
                };
                ledger.LEDMULTIADDRESSLIST_LIST = new() { multLedAddress };
                // GST registration details for the ledger, with the place of supply taken from the
                // billing state.
                Tally.LEDGSTREGDETAILS_LIST gstdetails = new()
                {
                    APPLICABLEFROM = "20170401",
                    PLACEOFSUPPLY = !Validation.zIsNullOrEmpty(objContact.billing_address.state) ? objContact.billing_address.state : "",
                    GSTIN = objContact.gst_no,
                    ISOTHTERRITORYASSESSEE = "NO",
                    CONSIDERPURCHASEFOREXPORT = "NO",
                    ISTRANSPORTER = "NO",
                    ISCOMMONPARTY = "NO",
                };
                // Both branches read gst_treatment through GetProperty and map it with
                // GetGSTTreatmentZBtoTally.
                if (!Validation.zIsNullOrEmpty(objContact.gst_treatment))
                    gstdetails.GSTREGISTRATIONTYPE = GetGSTTreatmentZBtoTally(GetProperty(objContact, CommonStrings.gst_treatment));
                else
                    gstdetails.GSTREGISTRATIONTYPE = GetGSTTreatmentZBtoTally(GetProperty(objContact, CommonStrings.gst_treatment));
                ledger.LEDGSTREGDETAILS_LIST = new() { gstdetails };
                // The mailing details reuse the same list object as the billing ADDRESS_LIST, so
                // any later change to that list shows in both places.
                Tally.LEDMAILINGDETAILS_LIST mailDetails = new()
                {
                    APPLICABLEFROM = "20170401",
                    MAILINGNAME = objContact.contact_name,
                    STATE = !Validation.zIsNullOrEmpty(objContact.billing_address.state) ? objContact.billing_address.state : "",
                    PINCODE = !Validation.zIsNullOrEmpty(objContact.billing_address.zip) ? objContact.billing_address.zip : "",
                    COUNTRY = !Validation.zIsNullOrEmpty(objContact.billing_address.country) ? objContact.billing_address.country : "",
                    ADDRESS_LIST = new() { lstADDRESS = address }
                };
                ledger.LEDMAILINGDETAILS_LIST = new() { mailDetails };
                // The opening balance is written only when contact-opening migration is on and the
                // amount is above zero, so zero or negative balances are left out.
                if (IsMigrateContactOpening)
                {
                    if (objContact.opening_balance_amount > 0)
                        ledger.OPENINGBALANCE = objContact.opening_balance_amount.ToString();
                }
                // The ledger is sent as the only TALLYMESSAGE in the request.
                List<Tally.TALLYMESSAGE> tallyMsgs = new()
            {
                new() { LEDGER = ledger }
            };
                // Wraps the message in an "Import Data" request against the "All Masters" report,
                // which is the envelope UpsertTally takes for master records.
                Tally.ENVELOPE eml = new()
                {
                    HEADER = new() { TALLYREQUEST = "Import Data" },
                    BODY = new()
                    {
                        IMPORTDATA = new()
                        {
                            REQUESTDESC = new() { REPORTNAME = "All Masters" },
                            REQUESTDATA = new() { lstTALLYMESSAGE = tallyMsgs }
                        }
                    },
                };
                var resp = UpsertTally(eml, false);
                return resp;
            }
            // Reached when the lookup gave no ledger collection; nothing is sent and the lookup's
            // own response is returned.
            return envelo.RESPONSE;
        }

    }
}
