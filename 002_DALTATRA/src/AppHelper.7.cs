using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using ZALDENO;
using ZALDENO.Tally;
using Utility;

namespace DALTATRA
{
    /// <summary>
    /// What the signed-in user may work on: the Zoho organisations and their branches.
    /// </summary>
    public class OrgAuth
    {
        public List<ZohoOrganization> lstZohoOrganization = new List<ZohoOrganization>();

        public List<ZALDENO.ZOHO.Branches> lstZohoBranches = new List<ZALDENO.ZOHO.Branches>();
    }

    public partial class AppHelper
    {
        #region Login session
        /// <summary>
        /// Set by the login; every Zoho and web-service call of the session is made for this client.
        /// </summary>
        public static int? LoginClientId;

        public static eZohoApp ZohoApp = eZohoApp.ZohoBooks;

        /// <summary>
        /// Port of the Tally HTTP server on this computer (SysConfig SysPort); empty means 9000.
        /// </summary>
        public static string PortNo;

        /// <summary>
        /// Zoho token of ZohoApp for LoginClientId.
        /// </summary>
        public static string ZAuthToken;

        public static OrgAuth objOrgAuth = new OrgAuth();

        /// <summary>
        /// Tokens of the other Zoho apps, asked for once per session.
        /// </summary>
        private static Dictionary<eZohoApp, string> dicOrgAuthToken = new Dictionary<eZohoApp, string>();
        #endregion

        #region ZB to Tally options
        /// <summary>
        /// True posts the vouchers to Tally; false collects them into EnvExportToXml.
        /// </summary>
        public static bool IsExportToTally = true;

        public static ENVELOPE EnvExportToXml;

        /// <summary>
        /// Contacts already sent to Tally in this run, so each is exported once.
        /// </summary>
        public static List<string> lstUpdateContactList = new List<string>();

        public static bool IsMigrateItemOpening = false;

        public static bool IsMigrateContactOpening = false;

        public static eYesNo eKeepSeparateInputOutputGST;

        public static eZBtoTallyExpenseAs ZBtoTallyExpenseAs;

        public static eZBtoTallyAccountAs ZBtoTallySalesAccountAs;

        public static eZBtoTallyAccountAs ZBtoTallyPurchaseAccountAs;
        #endregion

        #region Hosts
        /// <summary>
        /// SysConfig key of the product web service's base URL (ZALDENO.BU.AddOnURL).
        /// </summary>
        public const string SysAddOnURL = "SysAddOnURL";

        /// <summary>
        /// SysConfig key of the Zoho API base URL (ZALDENO.ZOHO.ZohoAPI.BaseURL).
        /// </summary>
        public const string SysZohoAPIURL = "SysZohoAPIURL";

        /// <summary>
        /// SysConfig key of the product's main site (ZALDENO.BU.SiteURL).
        /// </summary>
        public const string SysSiteURL = "SysSiteURL";

        /// <summary>
        /// Points ZALDENO at the hosts kept in SysConfig.xml; a key that is not there leaves
        /// ZALDENO's own default.
        /// </summary>
        public static void SetHostsFromSysConfig()
        {
            string AddOnURL = GetSysValue(SysAddOnURL);
            if (!Validation.zIsNullOrEmpty(AddOnURL))
                ZALDENO.BU.AddOnURL = AddOnURL.EndsWith("/") ? AddOnURL : AddOnURL + "/";

            string ZohoAPIURL = GetSysValue(SysZohoAPIURL);
            if (!Validation.zIsNullOrEmpty(ZohoAPIURL))
                ZALDENO.ZOHO.ZohoAPI.BaseURL = ZohoAPIURL.EndsWith("/") ? ZohoAPIURL : ZohoAPIURL + "/";

            string SiteURL = GetSysValue(SysSiteURL);
            if (!Validation.zIsNullOrEmpty(SiteURL))
                ZALDENO.BU.SiteURL = SiteURL.EndsWith("/") ? SiteURL : SiteURL + "/";
        }
        #endregion

        public static string GetExecutablePath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Caption of the Zoho app in use, e.g. "Zoho Books".
        /// </summary>
        public static string GetZohoAPITitle()
        {
            return ZALDENO.BU.GetDescription(ZohoApp);
        }

        /// <summary>
        /// Token of the given Zoho app for the signed-in client: the session token for the app in
        /// use, otherwise asked from the web service once and kept.
        /// </summary>
        public static string GetOrgAuthToken(eZohoApp ZohoApp)
        {
            if (ZohoApp == AppHelper.ZohoApp && !Validation.zIsNullOrEmpty(ZAuthToken))
                return ZAuthToken;
            // Export threads ask for it too, so the cache is filled under a lock.
            lock (dicOrgAuthToken)
            {
                if (!dicOrgAuthToken.ContainsKey(ZohoApp) || Validation.zIsNullOrEmpty(dicOrgAuthToken[ZohoApp]))
                    dicOrgAuthToken[ZohoApp] = ZU.GetAuthToken(ZohoApp, LoginClientId);
                return dicOrgAuthToken[ZohoApp];
            }
        }

        /// <summary>
        /// Converts a Zoho date ("yyyy-MM-dd", or a date and time) to the given format, e.g.
        /// "2020-04-01" to "20200401". IsDateOnly reads only the date part. Empty or unreadable
        /// input gives "".
        /// </summary>
        public static string ConvertorGetDate_ZBToTally(string ZBDate, bool IsDateOnly, string Format = "yyyyMMdd")
        {
            if (Validation.zIsNullOrEmpty(ZBDate))
                return "";
            string strDate = ZBDate.Trim();
            if (IsDateOnly && strDate.Length > 10)
                strDate = strDate.Substring(0, 10);

            DateTime dtDate;
            if (DateTime.TryParseExact(strDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtDate)
                || DateTime.TryParse(strDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtDate))
                return dtDate.ToString(Format, CultureInfo.InvariantCulture);
            return "";
        }

        /// <summary>
        /// Asks Tally for a TDL collection of CollectionType (e.g. "LEDGER", "StockItem") filtered
        /// by the formula Filter. Each ##Name in Filter is a String variable whose value is the
        /// STATICVARIABLES member of that name. The answer holds the objects in BODY.DATA.COLLECTION,
        /// or Tally's error in RESPONSE.
        /// </summary>
        public static ENVELOPE GetTallyData(string CollectionType, STATICVARIABLES StaticVariables, List<string> lstFetch, string Filter, bool IsWriteLog)
        {
            string CollectionName = "TALREVIA" + CollectionType.Replace(" ", "") + "_Collection";
            string FilterName = "TALREVIA_FilterFor" + CollectionType.Replace(" ", "");

            List<VARIABLE> lstVariable = new List<VARIABLE>();
            foreach (Match objMatch in Regex.Matches(Filter, @"##(\w+)"))
            {
                string VariableName = objMatch.Groups[1].Value;
                if (lstVariable.Where(o => o.NAME == VariableName).Count() == 0)
                    lstVariable.Add(new VARIABLE() { NAME = VariableName, TYPE = "String" });
            }

            StaticVariables.SVEXPORTFORMAT = "$$SysName:XML";

            ENVELOPE objEnvelope = new ENVELOPE()
            {
                HEADER = new HEADER()
                {
                    VERSION = "1",
                    TYPE = "COLLECTION",
                    ID = CollectionName
                },
                BODY = new BODY()
                {
                    DESC = new DESC()
                    {
                        STATICVARIABLES = StaticVariables,
                        TDL = new TDL()
                        {
                            TDLMESSAGE = new TDLMESSAGE()
                            {
                                COLLECTION = new COLLECTION()
                                {
                                    NAME = CollectionName,
                                    ISINITIALIZE = "Yes",
                                    TYPE = CollectionType,
                                    FETCH = lstFetch,
                                    FILTER = FilterName
                                },
                                VARIABLE = lstVariable,
                                SYSTEM = new SYSTEM()
                                {
                                    NAME = FilterName,
                                    TYPE = "FORMULAE",
                                    Text = Filter
                                }
                            }
                        }
                    }
                }
            };

            string output = RequestTally(objEnvelope, IsWriteLog);
            ENVELOPE objResponse;
            if (output.ToUpper().Contains("<ENVELOPE"))
                objResponse = XmlUtility.zDeserializeXML<ENVELOPE>(output);
            else
            {
                objResponse = new ENVELOPE();
                if (output.Contains("<"))
                    objResponse.RESPONSE = XmlUtility.zDeserializeXML<RESPONSE>(output);
                else
                    objResponse.RESPONSE = new RESPONSE() { LINEERROR = output };
            }
            if (IsWriteLog) FileWriteD.Log("GetTallyData", true, true, CollectionType, output);
            return objResponse;
        }

        /// <summary>
        /// Name as compared with another: lower case, letters and digits only, so "M/s. A B C"
        /// and "m/s abc" are the same.
        /// </summary>
        public static string ReplaceStringForCompare(string Input)
        {
            if (Input == null)
                return "";
            return new string(Input.ToLower().Where(c => char.IsLetterOrDigit(c)).ToArray());
        }

        /// <summary>
        /// An empty table with one text column per member of the enum, named by its Description.
        /// </summary>
        public static DataTable GetEnumColumnDt<T>() where T : struct
        {
            DataTable dt = new DataTable();
            foreach (Enum val in Enum.GetValues(typeof(T)))
            {
                string ColumnName = ZALDENO.BU.GetDescription(val);
                if (!dt.Columns.Contains(ColumnName))
                    dt.Columns.Add(ColumnName, typeof(string));
            }
            return dt;
        }

        /// <summary>
        /// Fills an organisation combo box with the signed-in user's organisations. IsAllOrg puts
        /// an "--All Organization--" entry first, whose id "0" stands for all of them (the
        /// WhatsApp log then asks for the client's messages).
        /// </summary>
        public static void SetOrgComboBox(ref ComboBox cmbOrg, bool IsAllOrg = false)
        {
            cmbOrg.DisplayMember = CS.OrganizationName;
            cmbOrg.ValueMember = CS.OrganizationId;
            if (IsAllOrg)
                cmbOrg.DataSource = new List<ZohoOrganization>() { new ZohoOrganization() { OrganizationId = "0", OrganizationName = "--All Organization--" } }.Concat(objOrgAuth.lstZohoOrganization).ToList();
            else
                cmbOrg.DataSource = objOrgAuth.lstZohoOrganization;
        }

        /// <summary>
        /// Starts the program with Windows for the current user (its Run key) or stops that, and
        /// keeps the choice in SysConfig.
        /// </summary>
        public static void AutoStartupApp(bool IsAutoStart)
        {
            string AppName = Assembly.GetExecutingAssembly().GetName().Name;
            try
            {
                using (RegistryKey objRunKey = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                {
                    if (IsAutoStart)
                        objRunKey.SetValue(AppName, "\"" + Application.ExecutablePath + "\"");
                    else
                        objRunKey.DeleteValue(AppName, false);
                }
            }
            catch (Exception ex)
            {
                FileWriteD.Error("AutoStartupApp", "AutoStartupApp", ex);
            }
            SetSysValue(CS.SysAutoStartUpApp, IsAutoStart.ToString().ToLower());
        }
    }
}
