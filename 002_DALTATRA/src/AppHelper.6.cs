/*
 * Builds XML envelopes, posts them to a server on localhost and turns the replies back into
 * envelope objects; it also keeps application settings in an encrypted SysConfig.xml beside the
 * assembly. Every request passes through RequestTally(string), which cleans both the request text
 * and the reply text with ReplaceTallyResposne. GetTallyVoucher, UpsertTally and the private
 * GetTallyGUID search are built on it, and GetTallyVoucher and UpsertTally report most failures
 * through RESPONSE.LINEERROR. GetTallyGUID looks for a voucher GUID in an envelope already in
 * memory and asks the server only when that fails. Settings calls reread the file on each access
 * and refresh the shared SysConfig cache after each write.
 */
using DataTableConverter = ZALDENO.ZU;
using BusinessUtilities = ZALDENO.BU;
using CryptoHelper = Utility.CC;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Xml;
using ZALDENO;
using ZALDENO.Tally;
using Utility;

namespace DALTATRA
{
    public partial class AppHelper
    {
        /// <summary>
        /// Cache of the settings file, keyed by encrypted key and holding encrypted values;
        /// InitSysConfig replaces it wholesale, and it stays null until the first InitSysConfig
        /// call.
        /// </summary>
        public static Dictionary<string, string> SysConfig;

        /// <summary>
        /// Returns the GUID of the voucher with the given number, or an empty string when neither
        /// the in-memory envelope nor the server search finds one. Each strategy fails by throwing:
        /// indexing [0] on an empty match list throws, and that moves control to the next strategy.
        /// Contact names are compared with spaces removed and in lower case, so "Blue  Shop"
        /// matches "blue shop" because both become "blueshop".
        /// </summary>
        internal static string GetTallyGUID(ENVELOPE objENVELOPE, string ContactName, string VoucherNumber, eVoucherType VoucherType, bool IsWriteLog = false, bool IsDoubleCheck = true)
        {
            try
            {
                if (VoucherType == eVoucherType.Sales)
                {
                    try
                    {
                        // Sales vouchers are first matched on the party ledger name and the
                        // REFERENCE field; if there is no match this throws, and the catch below
                        // retries on VOUCHERNUMBER instead.
                        var objInvoices = objENVELOPE.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE.Where(o => o.VOUCHER != null && o.VOUCHER.PARTYLEDGERNAME.Replace(" ", "").ToLower() == ContactName.Replace(" ", "").ToLower() && o.VOUCHER.REFERENCE == VoucherNumber).ToList();
                        return objInvoices[0].VOUCHER.GUID;
                    }
                    catch
                    {
                        var objInvoices = objENVELOPE.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE.Where(o => o.VOUCHER != null && o.VOUCHER.PARTYLEDGERNAME.Replace(" ", "").ToLower() == ContactName.Replace(" ", "").ToLower() && o.VOUCHER.VOUCHERNUMBER == VoucherNumber).ToList();
                        return objInvoices[0].VOUCHER.GUID;
                    }
                }
                else
                {
                    // Other voucher types are matched on VOUCHERNUMBER alone, and the contact is
                    // ignored.
                    var objInvoices = objENVELOPE.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE.Where(o => o.VOUCHER != null && o.VOUCHER.VOUCHERNUMBER == VoucherNumber).ToList();
                    return objInvoices[0].VOUCHER.GUID;
                }
            }
            catch (Exception ex)
            {
                // The whole envelope is logged in serialized form, so the log shows exactly what
                // was searched.
                if (IsWriteLog) FileWriteD.Error("GetTallyGUID", ContactName + " : " + VoucherType.ToString() + ":" + VoucherNumber + "\r\n\r\n" + XmlUtility.zSerializeXML(objENVELOPE), ex);
                // With IsDoubleCheck off, a failure in memory ends here and the method returns an
                // empty string.
                if (IsDoubleCheck)
                {
                    try
                    {
                        // Queries the server; for Sales the filter compares $Reference, and for
                        // other types it compares $VoucherNumber.
                        ENVELOPE objSearchResponse = GetTallyGUID(VoucherNumber, VoucherType, IsWriteLog, VoucherType == eVoucherType.Sales);
                        if (VoucherType == eVoucherType.Sales)
                        {
                            // The search by number runs only when the reference search returns no
                            // vouchers at all; a non-empty list with no contact match throws at
                            // [0] and ends in the catch below.
                            if (objSearchResponse.BODY.DATA.COLLECTION.lstVOUCHER.Count > 0)
                            {
                                // Server vouchers are not matched on a party field here; the
                                // contact counts as matched when any ledger entry's LEDGERNAME
                                // equals it after the same space and case folding.
                                var objInvoices = objSearchResponse.BODY.DATA.COLLECTION.lstVOUCHER.Where(o => o != null && o.lstLEDGERENTRIES_LIST.Where(l => l.LEDGERNAME.Replace(" ", "").ToLower() == ContactName.Replace(" ", "").ToLower()).ToList().Count > 0 && o.REFERENCE == VoucherNumber).ToList();
                                return objInvoices[0].GUID;
                            }
                            else
                            {
                                objSearchResponse = GetTallyGUID(VoucherNumber, VoucherType, IsWriteLog, false);
                                var objInvoices = objSearchResponse.BODY.DATA.COLLECTION.lstVOUCHER.Where(o => o != null && o.lstLEDGERENTRIES_LIST.Where(l => l.LEDGERNAME.Replace(" ", "").ToLower() == ContactName.Replace(" ", "").ToLower()).ToList().Count > 0 && o.VOUCHERNUMBER == VoucherNumber).ToList();
                                return objInvoices[0].GUID;
                            }
                        }
                        else
                        {
                            // Non-sales results are not checked against the contact; the first
                            // voucher whose number matches is used.
                            string GUID = objSearchResponse.BODY.DATA.COLLECTION.lstVOUCHER.Where(o => o != null && o.VOUCHERNUMBER == VoucherNumber).ToList()[0].GUID;
                            if (IsWriteLog) FileWriteD.Log("objSearchResponse", true, true, "objSearchResponse", "GUID:" + GUID + "VoucherNumber: " + VoucherNumber);
                            return GUID;
                        }
                    }
                    catch (Exception ex1)
                    {
                        if (IsWriteLog) FileWriteD.Error("GetTallyGUID_Search", ContactName + " : " + VoucherType.ToString() + ":" + VoucherNumber + "\r\n\r\n" + XmlUtility.zSerializeXML(objENVELOPE), ex1);
                    }
                }
            }
            // Reached only after both strategies fail or when IsDoubleCheck is off; callers must
            // treat an empty string as not found.
            return "";
        }
        /// <summary>
        /// Builds a COLLECTION request that carries its own inline definition: a Voucher collection
        /// that fetches all ledger and inventory entries and is filtered by a formula. The formula
        /// compares either the reference or the voucher number with TALREVIA_KEY, and the voucher
        /// type name with TALREVIA_VOUCHERTYPENAME. The reply is deserialized without checking
        /// LINEERROR, so the public overload's try block handles a failed search.
        /// </summary>
        private static ZALDENO.Tally.ENVELOPE GetTallyGUID(string VoucherNumber, eVoucherType VoucherType, bool IsWriteLog = false, bool IsSearchFromReference = false)
        {
            ENVELOPE objEnvelope = new ENVELOPE();
            objEnvelope.BODY = new BODY();

            #region Envelope
            objEnvelope.HEADER = new HEADER()
            {
                VERSION = "1",
                TYPE = "COLLECTION",
                ID = "TALREVIAAllVouchers_FilterForVchNoAndVchType"
            };

            List<string> lstFetch = new List<string>();
            lstFetch.Add("ALLLEDGERENTRIES.*");
            lstFetch.Add("ALLINVENTORYENTRIES.*");

            List<VARIABLE> lstVariable = new List<VARIABLE>();
            lstVariable.Add(new VARIABLE() { NAME = "TALREVIA_KEY", TYPE = "String" });
            lstVariable.Add(new VARIABLE() { NAME = "TALREVIA_VOUCHERTYPENAME", TYPE = "String" });

            // ##TALREVIA_KEY and ##TALREVIA_VOUCHERTYPENAME must match the VARIABLE names and the
            // STATICVARIABLES members set below.
            string Text = "";
            if (IsSearchFromReference)
                Text = "$Reference = $$String:##TALREVIA_KEY and $VoucherTypeName = $$String:##TALREVIA_VOUCHERTYPENAME";
            else
                Text = "$VoucherNumber = $$String:##TALREVIA_KEY and $VoucherTypeName = $$String:##TALREVIA_VOUCHERTYPENAME";

            // The static variables supply the values the filter formula reads: the voucher number
            // or reference as TALREVIA_KEY, and the enum's description text as
            // TALREVIA_VOUCHERTYPENAME.
            objEnvelope.BODY = new BODY()
            {
                DESC = new DESC()
                {
                    STATICVARIABLES = new STATICVARIABLES()
                    {
                        TALREVIA_KEY = VoucherNumber,
                        TALREVIA_VOUCHERTYPENAME = BusinessUtilities.GetDescription(VoucherType)
                        , SVEXPORTFORMAT = "$$SysName:XML"
                    },
                    TDL = new TDL()
                    {
                        TDLMESSAGE = new TDLMESSAGE()
                        {
                            COLLECTION = new COLLECTION()
                            {
                                FETCH = lstFetch
                                ,
                                TYPE = "Voucher"
                                ,
                                FILTER = "TALREVIA_FilterForVchNoAndVchType"
                                ,
                                ISINITIALIZE = "Yes"
                                ,
                                NAME = "TALREVIAAllVouchers_FilterForVchNoAndVchType"
                            },
                            VARIABLE = lstVariable,
                            SYSTEM = new SYSTEM()
                            {
                                NAME = "TALREVIA_FilterForVchNoAndVchType"
                                ,
                                TYPE = "FORMULAE"
                                ,
                                Text = Text
                            }
                        }
                    }
                }
            };
            #endregion

            // RequestTally is called without IsWriteLog, so only the parsed reply is logged here
            // and the raw exchange is not.
            ENVELOPE TempCollection = XmlUtility.zDeserializeXML<ENVELOPE>(RequestTally(objEnvelope));
            if (IsWriteLog) FileWriteD.Log("objSearchResponse", true, true, "objSearchResponse", XmlUtility.zSerializeXML(TempCollection));
            return TempCollection;
        }

        /// <summary>
        /// Reads a public property by reflection; a missing property name throws
        /// NullReferenceException because GetProperty then returns null.
        /// </summary>
        private static object Getobject(object objInvoice, string Name)
        {
            return objInvoice.GetType().GetProperty(Name).GetValue(objInvoice);
        }

        /// <summary>
        /// Same read as Getobject, but it returns an empty string when the property is missing, its
        /// value is null or anything else throws.
        /// </summary>
        private static string GetProperty(object objInvoice, string Name)
        {
            try
            {
                return objInvoice.GetType().GetProperty(Name).GetValue(objInvoice).ToString();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Reads a public field, not a property; a missing field or a null value throws.
        /// </summary>
        private static string GetValue(object objInvoice, string Name)
        {
            return objInvoice.GetType().GetField(Name).GetValue(objInvoice).ToString();
        }

        /// <summary>
        /// Turns a list of records into a DataTable, keeps only the columns the voucher views use
        /// and renames each to a common name. The voucher type decides which source column becomes
        /// Total and which become the contact columns: for Receipts, Payment and DebitNote the
        /// CommonStrings.amount column becomes Total and the CommonStrings.total column is removed,
        /// and for other types it is the other way round. Columns that match no branch are removed.
        /// </summary>
        internal static DataTable lsttoVoucherDt<T>(List<T> lstModule, eVoucherType VoucherType)
        {
            List<string> ExcludeFields = new List<string>();

            DataTable dt = DataTableConverter.lsttoDataTable(lstModule, ref ExcludeFields);
            // The loop bound is read again on each pass because columns are removed inside the
            // loop.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // A rename that clashes with an existing column name throws
                // DuplicateNameException; the exception is swallowed, and the column keeps its old
                // name and is not removed.
                try
                {
                    string strTemp = "";
                    // The journal date column becomes Date only for Journal vouchers; for other
                    // types it falls through and is removed.
                    if (dt.Columns[i].ColumnName == CommonStrings.date || (dt.Columns[i].ColumnName == CommonStrings.journal_date && VoucherType == eVoucherType.Journal))
                    {
                        dt.Columns[i].Caption = dt.Columns[i].ColumnName = strTemp = CommonStrings.Date;
                    }
                    else if (((VoucherType != eVoucherType.Receipts && VoucherType != eVoucherType.Payment && VoucherType != eVoucherType.DebitNote) && dt.Columns[i].ColumnName == CommonStrings.total) || ((VoucherType == eVoucherType.Receipts || VoucherType == eVoucherType.Payment || VoucherType == eVoucherType.DebitNote) && dt.Columns[i].ColumnName == CommonStrings.amount))
                    {
                        dt.Columns[i].Caption = dt.Columns[i].ColumnName = strTemp = CommonStrings.Total;
                    }
                    else if (dt.Columns[i].ColumnName == CommonStrings.invoice_number || dt.Columns[i].ColumnName == CommonStrings.bill_number || dt.Columns[i].ColumnName == CommonStrings.payment_number || dt.Columns[i].ColumnName == CommonStrings.creditnote_number || dt.Columns[i].ColumnName == CommonStrings.vendor_credit_number || dt.Columns[i].ColumnName == CommonStrings.entry_number)
                    {
                        dt.Columns[i].ColumnName = CommonStrings.VoucherNumber;
                    }
                    else if (dt.Columns[i].ColumnName == CommonStrings.VoucherType)
                    {
                        dt.Columns[i].ColumnName = CommonStrings.VoucherType;
                    }
                    else if (dt.Columns[i].ColumnName == CommonStrings.invoice_id || dt.Columns[i].ColumnName == CommonStrings.bill_id || dt.Columns[i].ColumnName == CommonStrings.payment_id || dt.Columns[i].ColumnName == CommonStrings.creditnote_id || dt.Columns[i].ColumnName == CommonStrings.vendor_credit_id || dt.Columns[i].ColumnName == CommonStrings.journal_id || dt.Columns[i].ColumnName == CommonStrings.expense_id || dt.Columns[i].ColumnName == CommonStrings.transaction_id)
                    {
                        dt.Columns[i].ColumnName = CommonStrings.ZID;
                    }
                    else if (((VoucherType == eVoucherType.Receipts || VoucherType == eVoucherType.Payment) && dt.Columns[i].ColumnName == CommonStrings.account_id) || VoucherType != eVoucherType.Receipts && VoucherType != eVoucherType.Payment && (dt.Columns[i].ColumnName == CommonStrings.customer_id || dt.Columns[i].ColumnName == CommonStrings.vendor_id))
                    {
                        dt.Columns[i].ColumnName = CommonStrings.ContactId;
                    }
                    else if (((VoucherType == eVoucherType.Receipts || VoucherType == eVoucherType.Payment) && dt.Columns[i].ColumnName == CommonStrings.account_name) || VoucherType != eVoucherType.Receipts && VoucherType != eVoucherType.Payment && (dt.Columns[i].ColumnName == CommonStrings.customer_name || dt.Columns[i].ColumnName == CommonStrings.vendor_name))
                    {
                        dt.Columns[i].ColumnName = CommonStrings.ContactName;
                    }
                    else if (dt.Columns[i].ColumnName == CommonStrings.last_modified_time)
                    {
                        dt.Columns[i].ColumnName = CommonStrings.LastModified;
                    }
                    else if (dt.Columns[i].ColumnName == CommonStrings.status)
                    {
                        dt.Columns[i].ColumnName = CommonStrings.Status;
                    }
                    else if (dt.Columns[i].ColumnName == CommonStrings.branch_name)
                    {
                        dt.Columns[i].ColumnName = CommonStrings.BranchName;
                    }
                    else if (dt.Columns[i].ColumnName == CommonStrings.reference_number)
                    {
                        dt.Columns[i].ColumnName = CommonStrings.Reference;
                    }
                    else
                    {
                        // Removing a column shifts the next one into index i, so i is decremented
                        // to examine that column on the next pass.
                        dt.Columns.RemoveAt(i);
                        i--;
                    }
                }
                catch
                {

                }
            }
            return dt;
        }

        /// <summary>
        /// Exports a report from the server, filtered by voucher type and an optional date range.
        /// It returns the parsed envelope, or an envelope whose RESPONSE.LINEERROR describes the
        /// failure. Dates are sent as dd-MM-yyyy, or as an empty string when not given.
        /// </summary>
        internal static ENVELOPE GetTallyVoucher(string VoucherType, DateTime? FromDate, DateTime? ToDate, bool IsWriteLog = false, string REPORTNAME = "Voucher Register", bool IsSaveMasterFile = false, string ParentFolderName = "")
        {
            #region Env
            ENVELOPE objEnvelope = new ENVELOPE()
            {
                HEADER = new HEADER() { TALLYREQUEST = "Export Data" },
                BODY = new BODY()
                {
                    EXPORTDATA = new EXPORTDATA()
                    {
                        REQUESTDESC = new REQUESTDESC()
                        {
                            REPORTNAME = REPORTNAME
                            ,
                            STATICVARIABLES = new STATICVARIABLES()
                            {
                                SVFROMDATE = FromDate != null ? ((DateTime)FromDate).ToString("dd-MM-yyyy") : ""
                                ,
                                SVTODATE = ToDate != null ? ((DateTime)ToDate).ToString("dd-MM-yyyy") : ""
                                ,
                                VOUCHERTYPENAME = VoucherType
                            }
                        }
                    }
                }
            };
            #endregion
            ENVELOPE objInvoice = new ENVELOPE();
            string output = RequestTally(objEnvelope, IsWriteLog);
            // The request is logged only after it has been sent, so a request that hangs in
            // RequestTally leaves no log entry.
            if (IsWriteLog) FileWriteD.Log("GetTallyVoucher", true, true, VoucherType, XmlUtility.zSerializeXML(objEnvelope));
            // The upper-cased check treats any reply containing a LINEERROR element as an error;
            // that element may come wrapped in an ENVELOPE or as a bare RESPONSE, and only its
            // RESPONSE part is kept.
            if (output.ToUpper().Contains("<LINEERROR>"))
            {
                if (output.ToUpper().Contains("<ENVELOPE"))
                    objInvoice.RESPONSE = XmlUtility.zDeserializeXML<ENVELOPE>(output).RESPONSE;
                else
                    objInvoice.RESPONSE = XmlUtility.zDeserializeXML<RESPONSE>(output);
            }
            else if (!output.Contains("<") && !output.Contains(">"))
            {
                // Text with no angle brackets is not XML, so the whole reply is kept as the error
                // message.
                objInvoice.RESPONSE = new RESPONSE();
                objInvoice.RESPONSE.LINEERROR = output;
            }
            else
            {
                try
                {
                    // Optionally writes the raw reply to XML/<ParentFolderName>/Master.xml under
                    // the executable path, replacing any earlier file. PreserveWhitespace keeps
                    // the text as received, and any failure while saving is ignored so that
                    // parsing still goes ahead.
                    if (IsSaveMasterFile)
                    {
                        try
                        {
                            String DirectoryPath = GetExecutablePath() + "/XML";

                            if (!Validation.zIsNullOrEmpty(ParentFolderName))
                                DirectoryPath += "/" + ParentFolderName;

                            if (!Directory.Exists(DirectoryPath))
                                Directory.CreateDirectory(DirectoryPath);

                            DirectoryPath += "/Master.xml";
                            XmlDocument doc = new XmlDocument() { PreserveWhitespace = true };
                            doc.LoadXml(output);
                            doc.Save(DirectoryPath);
                        }
                        catch
                        { }
                    }
                    // A reply that fails to deserialize becomes a RESPONSE holding the exception
                    // message.
                    objInvoice = XmlUtility.zDeserializeXML<ENVELOPE>(output);
                }
                catch (Exception ex)
                {
                    objInvoice.RESPONSE = new RESPONSE();
                    objInvoice.RESPONSE.LINEERROR = ex.Message;
                }
            }
            return objInvoice;
        }

        /// <summary>
        /// Sends an import or update request and returns the server's RESPONSE with SetMessage
        /// applied. The reply is parsed first as a bare RESPONSE and, if that throws, as an
        /// ENVELOPE that wraps one.
        /// </summary>
        public static RESPONSE UpsertTally(ENVELOPE objXMLRequest, bool IsWriteLog = false)
        {
            RESPONSE objResponse = new RESPONSE();
            string output = "";
            try
            {
                output = RequestTally(objXMLRequest, IsWriteLog);

                try
                {
                    objResponse = XmlUtility.zDeserializeXML<RESPONSE>(output);
                    objResponse.SetMessage();
                }
                catch
                {
                    ENVELOPE objEnvelope = XmlUtility.zDeserializeXML<ENVELOPE>(output);
                    objResponse = objEnvelope.RESPONSE;
                    objResponse.SetMessage();
                }
            }
            catch (Exception ex)
            {
                // objResponse is null when the ENVELOPE parse succeeded but carried no RESPONSE,
                // which makes SetMessage throw; a fresh RESPONSE is created so the message can
                // still be returned.
                if (objResponse == null)
                    objResponse = new RESPONSE();
                objResponse.LINEERROR = ex.Message;
            }
            return objResponse;
        }

        /// <summary>
        /// Prepares the narration text of each import voucher, serializes the envelope and posts it
        /// through the string overload. With IsExportToXml set, the cleaned XML is returned and
        /// nothing is sent.
        /// </summary>
        public static string RequestTally(ENVELOPE objXMLRequest, bool IsWriteLog = false, bool IsExportToXml = false)
        {
            #region lineReplace
            if (objXMLRequest.BODY.IMPORTDATA != null && objXMLRequest.BODY.IMPORTDATA.REQUESTDATA != null && objXMLRequest.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE != null)
            {
                foreach (TALLYMESSAGE objTallymessage in objXMLRequest.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE)
                {
                    if (objTallymessage.VOUCHER != null && !Validation.zIsNullOrEmpty(objTallymessage.VOUCHER.NARRATION) && objTallymessage.VOUCHER.NARRATION.Contains("\n"))
                    {
                        // CRLF is replaced before bare LF, so "\r\n" becomes one "&#13;&#10;"
                        // rather than "\r&#13;&#10;". This changes the caller's request objects in
                        // place.
                        objTallymessage.VOUCHER.NARRATION = objTallymessage.VOUCHER.NARRATION.Replace("\r\n", "&#13;&#10;");
                        objTallymessage.VOUCHER.NARRATION = objTallymessage.VOUCHER.NARRATION.Replace("\n", "&#13;&#10;");
                    }
                    // Control character U+0002 is removed from narrations because XML 1.0 does not
                    // allow it in text.
                    if (objTallymessage.VOUCHER != null && !Validation.zIsNullOrEmpty(objTallymessage.VOUCHER.NARRATION) && objTallymessage.VOUCHER.NARRATION.Contains("\u0002"))
                    {
                        objTallymessage.VOUCHER.NARRATION = objTallymessage.VOUCHER.NARRATION.Replace("\u0002", "");
                    }
                }
            }
            #endregion
            String strXMLRequest = XmlUtility.zSerializeXML(objXMLRequest);
            // A serialization failure is only logged; the returned error text is still passed on
            // as the request body.
            if (strXMLRequest.StartsWith("XMLError"))
            {
                FileWriteD.Error("RequestTally", true, true, "zSerializeXML", strXMLRequest, "", "");
            }
            return RequestTally(strXMLRequest, IsWriteLog, IsExportToXml);
        }

        /// <summary>
        /// This is where requests reach the server: the request text is cleaned by
        /// ReplaceTallyResposne and posted as UTF-8 to localhost on PortNo, or on 9000 when PortNo
        /// is empty, and the reply is cleaned the same way.
        /// </summary>
        public static string RequestTally(string strXMLRequest, bool IsWriteLog = false, bool IsExportToXml = false)
        {
            try
            {
                strXMLRequest = ReplaceTallyResposne(strXMLRequest);
                if (IsExportToXml)
                    return strXMLRequest;

                // SecurityProtocol is a process-wide setting, so this also applies to HTTPS
                // connections made elsewhere in the process.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var url = "http://localhost:" + (Validation.zIsNullOrEmpty(PortNo) ? "9000" : PortNo);
                var request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // 5000 * 60 * 2 ms is 600000 ms, which is a ten-minute timeout.
                request.Timeout = 5000 * 60 * 2;

                var data = Encoding.UTF8.GetBytes(strXMLRequest);

                request.ContentLength = data.Length;

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                var response = (HttpWebResponse)request.GetResponse();
                Stream myResponseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(myResponseStream, Encoding.UTF8);

                var responseString = ReplaceTallyResposne(readStream.ReadToEnd());

                response.Close();
                readStream.Close();
                if (IsWriteLog) FileWriteD.Log("RequestTally", true, true, "RequestTally", "objXMLRequest:" + Environment.NewLine + strXMLRequest + Environment.NewLine + Environment.NewLine + "Response: " + Environment.NewLine + responseString);
                return responseString.ToString();
            }
            catch (Exception ex)
            {
                // A transport failure is returned as a serialized ENVELOPE whose
                // RESPONSE.LINEERROR holds the message, so callers parse it like a normal reply;
                // for example, GetTallyVoucher finds the LINEERROR element and reads it back.
                FileWriteD.Error("RequestTally", "RequestTally", ex);
                RESPONSE objResponse = new RESPONSE();
                objResponse.LINEERROR = ex.Message;
                ENVELOPE objEnvelope = new ENVELOPE();
                objEnvelope.RESPONSE = objResponse;
                return XmlUtility.zSerializeXML(objEnvelope);
            }
        }

        /// <summary>
        /// Returns the text with the replacements of the ref overload applied.
        /// </summary>
        public static string ReplaceTallyResposne(string Response)
        {
            ReplaceTallyResposne(ref Response);
            return Response;
        }

        /// <summary>
        /// Collects replacements for the patterns found in the text, then applies them one after
        /// another on a StringBuilder, in the order they were added. ListDictionary keeps insertion
        /// order, and that order decides the result wherever patterns overlap.
        /// </summary>
        public static void ReplaceTallyResposne(ref string Response)
        {
            ListDictionary list = new ListDictionary();
            if (Response.Contains("&quot;&quot;"))
            {
                // Variants with surrounding spaces come first so the spaces go with the empty
                // quotes. For example, "a &quot;&quot; b" becomes "ab"; if the bare form ran
                // first, it would become "a  b".
                if (Response.Contains(" &quot;&quot; "))
                    list.Add(" &quot;&quot; ", "");
                if (Response.Contains("&quot;&quot; "))
                    list.Add("&quot;&quot; ", "");
                if (Response.Contains(" &quot;&quot;"))
                    list.Add(" &quot;&quot;", "");
                if (Response.Contains("&quot;&quot;"))
                    list.Add("&quot;&quot;", "");
            }

            // An entity escaped twice, &amp;#4;, is turned back into the character reference &#4;.
            if (Response.Contains("&amp;#4;"))
                list.Add("&amp;#4;", "&#4;");
            if (Response.Contains("t\u0005V"))
                list.Add("t\u0005V", "t V");
            if (Response.Contains("r\u0005C"))
                list.Add("r\u0005C", "r C");
            if (Response.Contains("\u0005"))
                list.Add("\u0005", "");
            if (Response.Contains("\u0001"))
                list.Add("\u0001", "");
            if (Response.Contains("Default\u0005Voucher\u0005Class"))
                list.Add("Default\u0005Voucher\u0005Class", "Default Voucher Class");

            // _x003A_ is the XmlConvert escape for a colon in names; it is turned back into ":".
            if (Response.Contains("_x003A_"))
                list.Add("_x003A_", ":");

            // CRLF before a closing tag is added before bare LF so the CR is removed too; for
            // example, "abc\r\n</NAME>" becomes "abc</NAME>" and not "abc\r</NAME>".
            if (Response.Contains("\n</"))
            {
                list.Add("\r\n</", "</");
                list.Add("\n</", "</");
            }

            // Renames INVENTORYENTRIES.LIST tags to ALLINVENTORYENTRIES.LIST; tags that already
            // carry the ALL prefix are untouched, because "<INVENTORYENTRIES" with its bracket
            // does not occur inside "<ALLINVENTORYENTRIES".
            if (Response.Contains("<INVENTORYENTRIES.LIST>"))
            {
                list.Add("<INVENTORYENTRIES.LIST>", "<ALLINVENTORYENTRIES.LIST>");
                list.Add("</INVENTORYENTRIES.LIST>", "</ALLINVENTORYENTRIES.LIST>");
            }

            if (list.Count > 0)
            {
                StringBuilder sb = new StringBuilder(Response);

                foreach (DictionaryEntry entry in list)
                {
                    sb = sb.Replace(entry.Key.ToString(), entry.Value.ToString());
                }

                Response = sb.ToString();
                // Clears the builder after its text has been copied out.
                sb.Length = 0;
                GC.SuppressFinalize(sb);
            }
        }

        /// <summary>
        /// Rebuilds the last sync date from three separately stored parts; when a part is unset,
        /// GetSysValue supplies its built-in default.
        /// </summary>
        public static DateTime GetLastSyncDate()
        {
            int year = Validation.zToIntVal(GetSysValue(CommonStrings.SysLastSyncYear));
            int month = Validation.zToIntVal(GetSysValue(CommonStrings.SysLastSyncMonth));
            int day = Validation.zToIntVal(GetSysValue(CommonStrings.SysLastSyncDay));
            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Writes year, month and day as three separate settings; each call rereads, saves and
        /// reloads the file, so the parts are stored one after another and not together.
        /// </summary>
        internal static void SetLastSyncDate(DateTime LastSyncDate)
        {
            SetSysValue(CommonStrings.SysLastSyncYear, LastSyncDate.Year.ToString());
            SetSysValue(CommonStrings.SysLastSyncMonth, LastSyncDate.Month.ToString());
            SetSysValue(CommonStrings.SysLastSyncDay, LastSyncDate.Day.ToString());
        }

        /// <summary>
        /// Reloads the whole SysConfig.xml beside the executing assembly into a new dictionary,
        /// keeping keys and values encrypted as stored. A duplicate key in the file makes Add
        /// throw, and a missing file makes Load throw.
        /// </summary>
        public static void InitSysConfig()
        {
            SysConfig = new Dictionary<string, string>();
            string ConfigurationPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SysConfig.xml";
            XmlDocument QueryConfig = new XmlDocument();
            QueryConfig.Load(ConfigurationPath);
            XmlNodeList xnConfig = QueryConfig.GetElementsByTagName(CommonStrings.element);
            foreach (XmlNode Node in xnConfig)
                SysConfig.Add(Node.Attributes[CommonStrings.key].Value, Node.Attributes["value"].Value);
        }

        /// <summary>
        /// Looks up a setting by its encrypted key, so a stored entry is found only if Encrypt
        /// gives the same text for the same key on each call. The file is reread on every call.
        /// Missing or empty values fall back to built-in defaults, which are returned as plain text
        /// without decryption; stored values are decrypted.
        /// </summary>
        public static string GetSysValue(string Key)
        {
            string nKey = CryptoHelper.Encrypt(Key);
            InitSysConfig();
            string Value = "";
            if (SysConfig.ContainsKey(nKey))
                Value = SysConfig[nKey];

            if (Validation.zIsNullOrEmpty(Value))
            {
                if (Key == CommonStrings.SysLastSyncYear)
                    return "2020";
                else if (Key == CommonStrings.SysLastSyncMonth)
                    return "4";
                else if (Key == CommonStrings.SysLastSyncDay)
                    return "1";
                else if (Key == CommonStrings.SysRememberMe || Key == CommonStrings.SysAutoStartUpApp)
                    return "false";
                else if (Key == CommonStrings.SysZohoApp)
                    return "1";
                else if (Key == CommonStrings.SysPort)
                    return "9000";
                else if (Key == CommonStrings.SysExpenseAs)
                    return "1";
                else if (Key == CommonStrings.SysUserName || Key == CommonStrings.SysPassword)
                    return "";
                else if (Key == CommonStrings.SysPurchaseAccountAs)
                    return "1";
                else if (Key == CommonStrings.SysSalesAccountAs)
                    return "1";
                else if (Key == CommonStrings.KeepSeparateInputOutputGST)
                    return "2";
            }
            return CryptoHelper.Decrypt(Value, false);
        }

        /// <summary>
        /// Stores an encrypted setting. CreteSysNode first adds an element with this value if the
        /// key is absent; then every element with the key gets the new value, the file is saved and
        /// the cache is reloaded. Returns whether any element matched, which after CreteSysNode is
        /// normally true.
        /// </summary>
        public static bool SetSysValue(string key, string value)
        {
            key = CryptoHelper.Encrypt(key);
            value = CryptoHelper.Encrypt(value);
            bool IsUpdate = false;
            CreteSysNode(key, value);
            string ConfigurationPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SysConfig.xml";
            XmlDocument QueryConfig = new XmlDocument();
            QueryConfig.Load(ConfigurationPath);
            XmlNodeList xnConfig = QueryConfig.GetElementsByTagName(CommonStrings.element);
            for (int i = 0; i < xnConfig.Count; i++)
            {
                if (xnConfig[i].Attributes[CommonStrings.key].Value == key)
                {
                    xnConfig[i].Attributes[CommonStrings.value].Value = value;
                    IsUpdate = true;
                }
            }
            QueryConfig.Save(ConfigurationPath);
            InitSysConfig();
            return IsUpdate;
        }

        /// <summary>
        /// Appends a key/value element under the root of SysConfig.xml unless an element with that
        /// key already exists, in which case nothing is written. Key and value are written as
        /// given, so callers pass encrypted text; the method returns true either way.
        /// </summary>
        public static bool CreteSysNode(string key, string value)
        {
            string ConfigurationPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SysConfig.xml";
            XmlDocument QueryConfig = new XmlDocument();
            QueryConfig.Load(ConfigurationPath);
            XmlNodeList xnConfig = QueryConfig.GetElementsByTagName(CommonStrings.element);
            foreach (XmlNode Node in xnConfig)
            {
                if (Node.Attributes[CommonStrings.key].Value == key)
                    return true;
            }

            XmlNode newSysElement = QueryConfig.CreateElement(CommonStrings.element);
            XmlAttribute Att0 = QueryConfig.CreateAttribute(CommonStrings.key);
            Att0.Value = key;
            XmlAttribute Att1 = QueryConfig.CreateAttribute(CommonStrings.value);
            Att1.Value = value;
            newSysElement.Attributes.Append(Att0);
            newSysElement.Attributes.Append(Att1);
            // The new element goes under the document root, so the file must already have a root
            // element; the file is then saved and SysConfig reloaded.
            QueryConfig.DocumentElement.AppendChild(newSysElement);
            QueryConfig.Save(ConfigurationPath);
            InitSysConfig();
            return true;
        }
    }
}
