/*
 * Fills in missing tax data on Tally stock items, and separately wipes the characters of a string
 * in place. For each stock item, the latest GST details give an integrated-tax rate and the latest
 * HSN details give an HSN code. If either is missing, the item's stock group is looked up by name
 * among the stock groups held in objAllMaster, or that group's parent is used instead, and its GST
 * or HSN detail lists are put on the item. The item list is changed in place and returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.Net.Http;
using System.Data;
using System.Net.Http.Headers;
using CefSharp;
using Utility;
using ZALDENO.Tally;
using ZALDENO;

namespace DALTATRA
{
    public partial class frmTallyToZB : BasePage
    {
        /// <summary>
        /// Needs objAllMaster to be loaded first, because stock groups are read from it and not
        /// from the argument.
        /// </summary>
        private Object GetItemTax(List<TALLYMESSAGE> lstTALLYMESSAGE)
        {
            try
            {
                // Only messages that carry a STOCKGROUP are kept. Both fallback searches below
                // scan this list, so a group that is not in objAllMaster is never found.
                var lstTALLYMESSAGEItem = objAllMaster.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE.Where(o => o.STOCKGROUP != null).ToList();
                foreach (TALLYMESSAGE TALLYMESSAGEItem in lstTALLYMESSAGE)
                {
                    try
                    {
                        STOCKITEM ITEM = TALLYMESSAGEItem.STOCKITEM;
                        string strHSNCODE = "";
                        string strGSTRATE = "";
                        GSTDETAILS_LIST LATEST_GST = new GSTDETAILS_LIST();
                        foreach (GSTDETAILS_LIST GSTDETAILS in ITEM.lstGSTDETAILS)
                        {
                            // A new entry has a null APPLICABLEFROM, so the first detail is always
                            // taken. After that, dates are compared as integers, so values like
                            // 20170701 and 20180101 order correctly. A non-numeric value throws, and
                            // the item's catch then leaves that item as it is.
                            if (LATEST_GST.APPLICABLEFROM == null || Convert.ToInt32(LATEST_GST.APPLICABLEFROM) < Convert.ToInt32(GSTDETAILS.APPLICABLEFROM))
                                LATEST_GST = GSTDETAILS;
                        }
                        if (Validation.zIsNullOrEmpty(strHSNCODE))
                        {
                            HSNDETAILS_LIST LATEST_HSN = new HSNDETAILS_LIST();
                            foreach (HSNDETAILS_LIST HSNDETAILS in ITEM.lstHSNDETAILS)
                            {
                                // On the first pass strHSNCODE is empty, so the first detail is
                                // taken. Later ones replace it only if their APPLICABLEFROM is a
                                // larger integer, for example 20190401 over 20170701. A detail
                                // with an empty HSNCODE leaves strHSNCODE empty, so the next
                                // detail is taken whatever its date.
                                if (Validation.zIsNullOrEmpty(strHSNCODE) || Convert.ToInt32(LATEST_HSN.APPLICABLEFROM) < Convert.ToInt32(HSNDETAILS.APPLICABLEFROM))
                                {
                                    strHSNCODE = HSNDETAILS.HSNCODE;
                                    LATEST_HSN = HSNDETAILS;
                                }
                            }
                        }
                        if (LATEST_GST.STATEWISEDETAILS_LIST != null && LATEST_GST.STATEWISEDETAILS_LIST.RATEDETAILS_LIST != null)
                        {
                            // Only the first rate whose duty head is "Integrated Tax" exactly, or
                            // "igst" in any case, counts. An item whose latest details hold only
                            // other duty heads is treated as having no rate.
                            var lstRATEDETAILS_LIST = LATEST_GST.STATEWISEDETAILS_LIST.RATEDETAILS_LIST.Where(o => !Validation.zIsNullOrEmpty(o.GSTRATEDUTYHEAD) && (o.GSTRATEDUTYHEAD == "Integrated Tax" || o.GSTRATEDUTYHEAD.ToLower() == "igst")).ToList();
                            if (lstRATEDETAILS_LIST.Count > 0 && !Validation.zIsNullOrEmpty(lstRATEDETAILS_LIST[0].GSTRATE))
                            {
                                strGSTRATE = lstRATEDETAILS_LIST[0].GSTRATE.Trim();
                            }
                        }
                        // These two strings only decide whether to fall back. The fallback changes
                        // the item's detail lists without updating the strings, so the checks
                        // below still test the values found on the item itself.
                        if (Validation.zIsNullOrEmpty(strGSTRATE) || Validation.zIsNullOrEmpty(strHSNCODE))
                        {
                            foreach (TALLYMESSAGE TALLYMESSAGEItemChild in lstTALLYMESSAGEItem)
                            {
                                if (!Validation.zIsNullOrEmpty(TALLYMESSAGEItemChild.STOCKGROUP.NAME) && !Validation.zIsNullOrEmpty(TALLYMESSAGEItemChild.STOCKGROUP))
                                {
                                    // Names are compared with spaces removed and in upper case, so
                                    // an item parent of "Raw Material" matches a group named
                                    // "RAWMATERIAL".
                                    if (ITEM.PARENT.Replace(" ", "").ToUpper() == TALLYMESSAGEItemChild.STOCKGROUP.NAME.Replace(" ", "").ToUpper())
                                    {
                                        // A top-level group supplies its own details. A group with
                                        // a parent defers to that parent, and only one level up is
                                        // searched.
                                        if (Validation.zIsNullOrEmpty(TALLYMESSAGEItemChild.STOCKGROUP.PARENT))
                                        {
                                            // Only the group's first GST detail is checked, not
                                            // its latest. The group's whole list replaces the
                                            // item's only when that first detail has an integrated
                                            // rate and the item had none.
                                            if (TALLYMESSAGEItemChild.STOCKGROUP.lstGSTDETAILS.Count > 0 && Validation.zIsNullOrEmpty(strGSTRATE)
                                                && TALLYMESSAGEItemChild.STOCKGROUP.lstGSTDETAILS[0].STATEWISEDETAILS_LIST != null && TALLYMESSAGEItemChild.STOCKGROUP.lstGSTDETAILS[0].STATEWISEDETAILS_LIST.RATEDETAILS_LIST != null)
                                            {
                                                var lstRType = TALLYMESSAGEItemChild.STOCKGROUP.lstGSTDETAILS[0].STATEWISEDETAILS_LIST.RATEDETAILS_LIST.Where(o => !Validation.zIsNullOrEmpty(o.GSTRATEDUTYHEAD) && (o.GSTRATEDUTYHEAD == "Integrated Tax" || o.GSTRATEDUTYHEAD.ToLower() == "igst")).ToList();
                                                if (lstRType.Count > 0 && !Validation.zIsNullOrEmpty(lstRType[0].GSTRATE))
                                                {
                                                    ITEM.lstGSTDETAILS = TALLYMESSAGEItemChild.STOCKGROUP.lstGSTDETAILS;
                                                }
                                            }
                                            HSNDETAILS_LIST LATEST_HSN = new HSNDETAILS_LIST();
                                            // LATEST_HSN is newly created here, so a null
                                            // APPLICABLEFROM on it converts to 0. The test then
                                            // only needs the group's first HSN date to be a
                                            // positive number while the item still lacks a code.
                                            if (TALLYMESSAGEItemChild.STOCKGROUP.lstHSNDETAILS.Count > 0 && !Validation.zIsNullOrEmpty(TALLYMESSAGEItemChild.STOCKGROUP.lstHSNDETAILS[0].HSNCODE)
                                                && Convert.ToInt32(LATEST_HSN.APPLICABLEFROM) < Convert.ToInt32(TALLYMESSAGEItemChild.STOCKGROUP.lstHSNDETAILS[0].APPLICABLEFROM)
                                                && Validation.zIsNullOrEmpty(strHSNCODE))
                                                ITEM.lstHSNDETAILS = TALLYMESSAGEItemChild.STOCKGROUP.lstHSNDETAILS;
                                            // Ends the scan over groups once the item's own
                                            // top-level group has been handled.
                                            break;
                                        }
                                        else
                                        {
                                            // Searches the same stock group list for the group
                                            // named as this group's parent.
                                            foreach (TALLYMESSAGE TALLYMESSAGEItemPARENT in lstTALLYMESSAGEItem)
                                            {
                                                if (!Validation.zIsNullOrEmpty(TALLYMESSAGEItemPARENT.STOCKGROUP.NAME) && TALLYMESSAGEItemPARENT.STOCKGROUP.NAME.Replace(" ", "").ToUpper() == TALLYMESSAGEItemChild.STOCKGROUP.PARENT.Replace(" ", "").ToUpper())
                                                {
                                                    if (TALLYMESSAGEItemPARENT.STOCKGROUP.lstGSTDETAILS.Count > 0 && Validation.zIsNullOrEmpty(strGSTRATE)
                                                        && TALLYMESSAGEItemPARENT.STOCKGROUP.lstGSTDETAILS[0].STATEWISEDETAILS_LIST != null && TALLYMESSAGEItemPARENT.STOCKGROUP.lstGSTDETAILS[0].STATEWISEDETAILS_LIST.RATEDETAILS_LIST != null)
                                                    {
                                                        var lstRType = TALLYMESSAGEItemPARENT.STOCKGROUP.lstGSTDETAILS[0].STATEWISEDETAILS_LIST.RATEDETAILS_LIST.Where(o => !Validation.zIsNullOrEmpty(o.GSTRATEDUTYHEAD) && (o.GSTRATEDUTYHEAD == "Integrated Tax" || o.GSTRATEDUTYHEAD.ToLower() == "igst")).ToList();

                                                        if (lstRType.Count > 0 && !Validation.zIsNullOrEmpty(lstRType[0].GSTRATE))
                                                        {
                                                            ITEM.lstGSTDETAILS = TALLYMESSAGEItemPARENT.STOCKGROUP.lstGSTDETAILS;
                                                        }
                                                    }
                                                    HSNDETAILS_LIST LATEST_HSN = new HSNDETAILS_LIST();
                                                    if (TALLYMESSAGEItemPARENT.STOCKGROUP.lstHSNDETAILS.Count > 0 && !Validation.zIsNullOrEmpty(TALLYMESSAGEItemPARENT.STOCKGROUP.lstHSNDETAILS[0].HSNCODE)
                                                        && Convert.ToInt32(LATEST_HSN.APPLICABLEFROM) < Convert.ToInt32(TALLYMESSAGEItemPARENT.STOCKGROUP.lstHSNDETAILS[0].APPLICABLEFROM)
                                                        && Validation.zIsNullOrEmpty(strHSNCODE))
                                                        ITEM.lstHSNDETAILS = TALLYMESSAGEItemPARENT.STOCKGROUP.lstHSNDETAILS;
                                                    // Ends only the search for the parent group. The
                                                    // outer scan over groups continues with the next
                                                    // group.
                                                    break;
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            // Returns the same list that was passed in, with the items changed in place. An item
            // whose details throw is left as it is, and the others are still processed.
            return lstTALLYMESSAGE;
        }

        /// <summary>
        /// Overwrites every character of s with '\0' in place and returns true when it did so.
        /// Interned strings are skipped and return false, because one interned instance is shared
        /// by every equal literal in the process, and zeroing it would change them all. A null s
        /// makes string.IsInterned throw.
        /// </summary>
        private unsafe bool clearString(string s)
        {
            bool flag = string.IsInterned(s) == null;
            if (flag)
            {
                // fixed pins the string so the garbage collector cannot move it while it is
                // written. The length does not change, so afterwards the string reads as s.Length
                // null characters.
                fixed (char* ptr = s)
                {
                    for (int i = 0; i < s.Length; i++)
                    {
                        ptr[i] = '\0';
                    }
                }
                return true;
            }
            return false;
        }

    }
}
