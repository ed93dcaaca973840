/*
 * Helpers on this partial class expand a repeated row template in HTML from a DataTable, pick
 * mobile numbers from contact persons, create or update a short-URL record keyed by module id, and
 * load report data as a DataTable. The methods do not share state; the single-number
 * GetMobileNumber calls the list overload in first-match mode and returns its first entry or an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Hosting;
using System.Net.Http;
using Utility;
using System.Security.Authentication;

namespace ZALDENO
{
    public static partial class ZU
    {
        public static void AddListDetail(DataTable dtInput, string Prefix, string trTag, ref string HTML, ref string Tags)
        {
            // The text between the first and second trTag markers is the row template, e.g.
            // "<t>TR<r>TR</t>" with trTag "TR" gives "<r>"; without a marker nothing changes.
            string[] aSplit = HTML.Split(new[] { trTag }, StringSplitOptions.None);
            if (aSplit.Length > 1)
            {
                string sTRTagContents = aSplit[1];

                int i = 1;
                string Rows = "";
                foreach (DataRow drItem in dtInput.Rows)
                {
                    string sTemp = sTRTagContents;
                    // The 1-based serial placeholder is filled before the row's values are
                    // substituted with the "##" delimiter.
                    sTemp = sTemp.Replace("##" + Prefix + "SrNo##", i.ToString());
                    BU.ReplaceHashTag(drItem, ref sTemp, "##");
                    Rows += sTemp;
                    i++;
                }
                // Every occurrence of the template text is replaced by the joined rows, then all
                // markers are removed; with no rows the template simply disappears.
                HTML = HTML.Replace(sTRTagContents, Rows);
                HTML = HTML.Replace(trTag, "");
            }
        }
        public static string GetMobileNumber(List<ZOHO.ContactPerson> lstContactPerson, string OrgId, string CountryCode = "91")
        {
            List<string> lstMobile = GetMobileNumber(lstContactPerson, OrgId, false, CountryCode);
            if (lstMobile.Count > 0)
                return lstMobile[0];
            return "";
        }
        public static List<string> GetMobileNumber(List<ZOHO.ContactPerson> lstContactPerson, string OrgId, bool IsAllContact, string CountryCode)
        {
            // This org id overrides any caller-supplied code; otherwise an empty code falls back
            // to "91".
            if (OrgId == "681092130")
                CountryCode = "971";
            else if (Validation.zIsNullOrEmpty(CountryCode)) CountryCode = "91";
            
                List<string> lstMobile = new List<string>();
            string sMobile;
            try
            {
                // Sorting descending on the primary flag puts primary contacts first, so
                // first-match mode prefers them; mobile is tried before phone.
                lstContactPerson = lstContactPerson.OrderByDescending(o => o.is_primary_contact).ToList();
                foreach (ZOHO.ContactPerson drContactPerson in lstContactPerson)
                {
                    sMobile = BU.GetMobileNumberWithCode(drContactPerson.mobile, CountryCode);
                    if (Validation.zIsNullOrEmpty(sMobile))
                        sMobile = BU.GetMobileNumberWithCode(drContactPerson.phone, CountryCode);
                    if (Validation.zIsNullOrEmpty(sMobile) == false)
                    {
                        lstMobile.Add(sMobile);
                        if(IsAllContact==false) {
                            break;
                        }
                    }
                }
            }
            catch { }
            return lstMobile;
        }
        // Arrange minify url table
        public static void GenerateMinifyURL(int ClientId, string ModuleId, string ModuleNumber,string ModuleURL)
        {
            SMSFiles fileObj = new SMSFiles()
            {
                ClientId = ClientId,
                FileName = ModuleNumber,
                FileShortCode = ModuleId,
                FileExtention = ModuleURL,
                FileType = 7,
                eStatus = 1,
                ViewCount = 0
            };
            // An existing record with this short code keeps its id and is updated; otherwise a new
            // one is inserted and stamped with the upload time.
            List<SMSFiles> lstFiles = DX.SelectList<SMSFiles>(new SMSFiles() { FileShortCode = ModuleId });
            if (lstFiles.Count > 0)
            {
                fileObj.FilesId = lstFiles[0].FilesId;
                DX.UpdateAsync(fileObj);
            }
            else
            {
                fileObj.UploadTime = IndianDateTime.Now;
                DX.Insert(fileObj);
            }
        }
        public static DataTable SelectZAV2(int ClientId, string WorkspaceId, string ReportViewId, string Criteria, string ZAOrgId, eZAModuleName ZAModuleName = eZAModuleName.reportdata)
        {
            string sJSON = SelectZAV2JSon(ClientId, WorkspaceId, ReportViewId, Criteria, ZAOrgId, ZAModuleName, 0);
            // The JSON is expected to be an array of objects whose properties become columns.
            DataTable dtZA = (DataTable)Newtonsoft.Json.JsonConvert.DeserializeObject(sJSON, typeof(DataTable));
            return dtZA;
        }
    }
}
