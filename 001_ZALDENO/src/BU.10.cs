/*
 * Holds shared static settings and helpers for the web application: sender name, upload and add-on
 * host values, the URL scheme picked by development mode, and QC serial-number bases. The helpers
 * cover several jobs: writing XML to the temp download folder and opening it in a new window,
 * deep-copying objects through JSON, escaping text for DataTable filter expressions, recording and
 * reading approval logs, and reading the running e-way bill subscription balance. The companion
 * BUS class adds DataTable-to-HTML and string-to-enum extension methods. The static fields are set
 * once when the type initializes and are shared by every request.
 */
using ZALDENO.ValidationW;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Utility;

namespace ZALDENO
{
    public partial class BU
    {
        public static DataSet dsNotification = new DataSet();
        public static string DefaultSenderId = "TALREVIA";
        public static int User1_ClientId = 462;
        public static Boolean? IsDevelopeMode = CheckDevelopeMode();
        public static string UploadFilePath = "admin.talrevia.example";
        public static string AddOnURL = "https://addon.talrevia.example/";
        /// <summary>
        /// Takes the value UploadFilePath has at type initialization, which comes first in this
        /// file; assigning UploadFilePath later does not change this string.
        /// </summary>
        public static string ImageReplacePath = UploadFilePath;
        public static string HTTP = CheckDevelopeMode() == true ? "http://" : "https://";
        public static string UploadStaticFilePath = "talrevia.example";
        public static bool IsAllowBundleImport = false;
        public static bool StopBundleImport = false;
        public static int QCHeaderSrNoValue = 0;
        public static int QCFooterSrNoValue = 10000;

        public static void DownloadXMLFile(string XML, string FileNameWithExt)
        {
            // Writes the XML into the mapped temp download folder and replaces any existing file
            // with the same name. A startup script then asks the browser to open DownloadFile.aspx
            // for that name, so the call must happen while a Page is handling the request.
            string fileDownloadName = HttpContext.Current.Server.MapPath(BU.GettempDownloadPath()) + "/" + FileNameWithExt;
            File.WriteAllText(fileDownloadName, XML);
            string DownloadFileName = FileNameWithExt;
            Page page = HttpContext.Current.Handler as Page;
            ScriptManager.RegisterStartupScript(page, typeof(Page), "OpenWindow", "OpenNewWindow('DownloadFile.aspx?FileName=" + DownloadFileName + "');", true);
        }

        public static System.Data.DataTable GetWhatsAppSMSTemplateDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_ZohoNotificationText);
        }

        /// <summary>
        /// Makes a deep copy by serializing to JSON and reading it back, so only members that
        /// survive a JSON round trip are copied.
        /// </summary>
        public static T CopyListOrObjectSerializable<T>(T obj)
        {
            var _RepSerialisedObject = JU.zSerializeJSON(obj);
            // Ignoring nulls on deserialize means a member that is null in the source keeps
            // whatever default the new instance's constructor gives it.
            T _NewListCopy = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(_RepSerialisedObject, new Newtonsoft.Json.JsonSerializerSettings
            {
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
            });
            return _NewListCopy;
        }

        /// <summary>
        /// Escapes text for a LIKE pattern in a DataTable filter. Wildcard and bracket characters
        /// are wrapped in brackets, and single quotes are doubled. For example, 50%[a] becomes
        /// 50[%][[]a[]] and O'Neil becomes O''Neil. Null or empty input returns an empty string.
        /// </summary>
        public static string ReplaceSCForDataTableSearch(string input)
        {
            if (Validation.zIsNullOrEmpty(input))
                return "";
            StringBuilder sb = new StringBuilder(input.Length);

            for (int i = 0; i < input.Length; i++)
            {
                char c = input[i];
                switch (c)
                {
                    case '%':
                    case '*':
                    case '[':
                    case ']':
                        sb.Append("[").Append(c).Append("]");
                        break;
                    case '\'':
                        // SQL escape
                        sb.Append("''");
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        public static void SaveApprovalLog(string OrganizationId, eFeature Feature, int FeatureId,
            eZApprovalStatus ApprovalStatus, int LoginClientId, string Note = "", int Module = (int)eModule.N_A, string ModuleId = "")
        {
            List<ConfigApprovals> ConfigApprovalsList = new List<ConfigApprovals>();

            // A Draft only needs approval if the organization has an active approval configuration
            // for this feature; with none configured, the entry is logged as Approved instead.
            if (ApprovalStatus == eZApprovalStatus.Draft)
            {
                ConfigApprovalsList = DX.SelectList<ConfigApprovals>(new ConfigApprovals
                {
                    OrganizationId = OrganizationId,
                    eFeature = (int)Feature,
                    eStatus = (int)eActive.Active
                });
                if (ConfigApprovalsList.Count == 0)
                    ApprovalStatus = eZApprovalStatus.Approved;
            }

            DX.Insert(new ApprovalLog()
            {
                OrganizationId = OrganizationId,
                eFeature = (int)Feature,
                FeatureId = FeatureId,
                eZApprovalStatus = (int)ApprovalStatus,
                ClientId = LoginClientId,
                Note = Note,
                eModule = Module,
                ModuleId = ModuleId,
                LogTime = IndianDateTime.Now
            });
        }

        /// <summary>
        /// Matches on organization, feature, feature id, module and module id, and returns the
        /// entry with the latest LogTime. When nothing matches it returns a new empty ApprovalLog
        /// rather than null.
        /// </summary>
        public static ApprovalLog GetLastApprovalLog(string OrganizationId, eFeature Feature, int FeatureId, int Module = (int)eModule.N_A, string ModuleId = "")
        {
            List<ApprovalLog> ApprovalLogList = DX.SelectList<ApprovalLog>(new ApprovalLog
            {
                OrganizationId = OrganizationId,
                eFeature = (int)Feature,
                FeatureId = FeatureId,
                eModule = Module,
                ModuleId = ModuleId
            });
            var _ApprovalLog = new ApprovalLog();
            if (ApprovalLogList.Count > 0)
            {
                ApprovalLogList = ApprovalLogList.OrderByDescending(o => o.LogTime).ToList();
                _ApprovalLog = ApprovalLogList[0];
            }
            return _ApprovalLog;
        }

        public static void SetPlaceholderToSearchBox(TextBox txtSearch, DropDownList ddlFirm, string Placeholder)
        {
            if (Validation.zIsNullOrEmpty(Placeholder))
            {
                // With no placeholder given, the firm dropdown's selected text is used when an
                // item is selected, otherwise "Search...".
                Placeholder = ValidationW.ValidationW.zIsSelect(ddlFirm) == true ? ddlFirm.SelectedItem.Text : "Search...";
            }
            txtSearch.Attributes.Add("placeholder", Placeholder);
        }

        /// <summary>
        /// Builds a format of "0." followed by one zero per decimal place. For example, 3.14159
        /// with 2 gives the format "0.00" and the result "3.14". The output uses the current
        /// culture's decimal separator.
        /// </summary>
        public static string GetFixDecimalPoint(double Values, int decimalPoint)
        {
            string _decimalPoint = "";
            for (int i = 0; i < decimalPoint; i++)
                _decimalPoint += "0";
            return Values.ToString("0." + _decimalPoint);
        }

        /// <summary>
        /// Results come back through the ref parameters. They change only when the
        /// running-subscription query returns a row; otherwise ErrorMsg is set. An empty
        /// OrganizationId leaves every argument untouched.
        /// </summary>
        public static void GetRemainingPrintEwayBillBal(string OrganizationId, ref int TotalBal, ref int RemBal, ref DateTime StartDate, ref DateTime EndDate, ref int? CurrentEwayBillSubscriptionId, ref string ErrorMsg)
        {
            if (!Validation.zIsNullOrEmpty(OrganizationId))
            {
                var _dt = DX.Select(new Query()
                {
                    OrganizationId = OrganizationId,
                    TodayTime = IndianDateTime.Now,
                    eStatus = eActive.Active.GetHashCode(),
                }, eSP.qry_EwayBillSubscription_Running);
                // Only the first returned row is read.
                if (_dt.Rows.Count > 0)
                {
                    var _UsedBalance = Validation.zToInt(_dt.Rows[0][CS.UsedBalance]) == null ? 0 : Validation.zToInt(_dt.Rows[0][CS.UsedBalance]).Value;
                    var _AssignBalance = Validation.zToInt(_dt.Rows[0][CS.AssignBalance]) == null ? 0 : Validation.zToInt(_dt.Rows[0][CS.AssignBalance]).Value;
                    // A null balance counts as 0, so AssignBalance 100 and UsedBalance 30 give
                    // RemBal 70 and TotalBal 100.
                    RemBal = _AssignBalance - _UsedBalance;
                    TotalBal = _AssignBalance;
                    StartDate = Convert.ToDateTime(_dt.Rows[0][CS.StartDate]);
                    EndDate = Convert.ToDateTime(_dt.Rows[0][CS.EndDate]);
                    CurrentEwayBillSubscriptionId = Convert.ToInt32(_dt.Rows[0][CS.EwayBillSubscriptionId]);
                    
                }
                else
                {
                    ErrorMsg = "Ensure Your Subscription Plan is Active Or Expired.";
                }
            }
        }

        public static DataTable GetEwayBillSubscriptionDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_EwayBillSubscription);
        }

        public static DataTable GetEwayBillLogDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_EwayBillLog);
        }

        static int Yes = 1, No = 2;
        static int Left = 0, Right = 1, Center = 2;
        static int Normal = 1, Bold = 2;
        static int Avg = 2, Count = 3, None = 0, Sum = 1;
        public static int eUnicodeBirthdayWish = (int)eBoolean.Yes;
        public static string BirthdayWish = "We Wish You a Very Happy Birth Day. Have a Prosperous Life Ahead. Many Many Happy Returns of the Day";
    }

    public static class BUS
    {
        /// <summary>
        /// Produces one header row of bold column names, then one row per data row. Each cell is
        /// the value's string form concatenated into the markup, so DBNull gives an empty cell. An
        /// empty table yields only the header row.
        /// </summary>
        public static string zToHTML(this DataTable dtInput)
        {
            string border = 1.ToString(), cellpadding = 0.ToString(), cellspacing = 0.ToString();
            string HTMLInput = " <table border=" + border + " cellpadding=" + cellpadding + " cellspacing=" + cellspacing + " style = 'width:100%;text-align: center;'>";
            HTMLInput = HTMLInput + "<tr style='background-color: antiquewhite;'>";

            for (int j = 0; j < dtInput.Columns.Count; j++)
            {
                HTMLInput = HTMLInput + "<td style = 'padding:5px;'><b>" + dtInput.Columns[j].ColumnName + "</b></td>";
            }
            HTMLInput = HTMLInput + "</tr>";

            for (int i = 0; i < dtInput.Rows.Count; i++)
            {
                HTMLInput = HTMLInput + "<tr>";

                for (int j = 0; j < dtInput.Columns.Count; j++)
                {
                    // Columns whose name contains AMOUNT, in any letter case, are right-aligned;
                    // all others are left-aligned.
                    string _Align = dtInput.Columns[j].ColumnName.ToUpper().Contains("AMOUNT") == true ? "right;" : "left;"; 
                    HTMLInput = HTMLInput + "<td style = 'padding:5px;text-align:"+_Align+"'>" + dtInput.Rows[i][j] + "</td>";
                }

                HTMLInput = HTMLInput + "</tr>";
            }
            HTMLInput = HTMLInput + "</table>";
            return HTMLInput;
        }

        /// <summary>
        /// Parses the enum name without regard to case and also accepts numeric strings. Enum.Parse
        /// throws on null, on an unknown name, or when T is not an enum type.
        /// </summary>
        public static T ToEnum<T>(this string value)
        {
            return (T)System.Enum.Parse(typeof(T), value, true);
        }
    }
}
