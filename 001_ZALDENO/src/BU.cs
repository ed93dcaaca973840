/*
 * Static helpers for a WebForms application, grouped around a few flows. The client is taken from
 * the session by GetClientId, or from the master login by GetMasterClientId, which creates a
 * default client and its login when none exists. Per-client settings are read and written through
 * GetNameValue and SetNameValue, which fall back to GetDefaultValue. Enum types become DataTables
 * through GetEnumDt and the Get...Dt methods and are bound to drop-downs and list boxes, reusing
 * the attribute readers GetDescription and GetEnumDescriptionValue. Selected items and table
 * columns are flattened into comma-separated id text, file extensions are sorted into numbered
 * categories for icons, and path helpers create their folders on demand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utility;

namespace ZALDENO
{

    public partial class BU
    {
        #region Property
        /// <summary>
        /// Static, so one table is shared by every request in the process; nothing in this file
        /// assigns it.
        /// </summary>
        public static DataTable dtGlobalPropertyValue;
        /// <summary>
        /// Holds the last result of SetClientReminder; being static, it is shared by all sessions,
        /// and each call replaces what other requests see.
        /// </summary>
        public static DataTable dtClientReminder;

        /// <summary>
        /// Base URL for static files, always ending in "/". Without a request context it uses the
        /// upload path; inside a request, development mode points at the current host instead.
        /// </summary>
        public static string StaticFilePath
        {
            get
            {
                if (HttpContext.Current == null || HttpContext.Current.Request == null)
                {
                    return HTTP + UploadStaticFilePath + "/";
                }

                // IsDevelopeMode must already have a value here, since reading Value of an empty
                // nullable throws. Url.Authority includes a non-default port, so a local site on a
                // custom port gives host:port/.
                return IsDevelopeMode.Value ? HTTP + HttpContext.Current.Request.Url.Authority + "/" : HTTP + UploadStaticFilePath + "/";
            }
        }
        #endregion

        #region Common Function
        /// <summary>
        /// Loads reminders with status 1 whose reminder date falls between today and two days ahead
        /// on the Indian clock, stores them in dtClientReminder and returns that same table.
        /// </summary>
        public static DataTable SetClientReminder()
        {
            dtClientReminder = DX.Select(new Query() { eStatus = 1, FromReminderDate = IndianDateTime.Today, ToReminderDate = IndianDateTime.Today.AddDays(2) }, eSP.qry_Client_Reminder);
            return dtClientReminder;
        }

        /// <summary>
        /// Uses the stored mode when it is set; otherwise it checks for a marker file at two fixed
        /// paths and returns that result without assigning it, so the disk is checked on every call
        /// until IsDevelopeMode is set.
        /// </summary>
        public static bool CheckDevelopeMode()
        {
            if (IsDevelopeMode.HasValue)
                return IsDevelopeMode.Value;
            return (File.Exists(@"D:\work\Developer.txt") || File.Exists(@"C:\work\Developer.txt"));
        }

        /// <summary>
        /// Standard-time name of the server's local zone, which can differ from the Indian clock
        /// used for dates elsewhere in this class.
        /// </summary>
        public static string ServerTimeZoneName
        {
            get
            {
                return System.TimeZone.CurrentTimeZone.StandardName;
            }
        }

        public static int GetMasterClientId()
        {
            // The master client is found through the login whose username is CS.TALREVIA. The first
            // match is used, and when none exists a default client is created.
            DataTable dt = DX.Select(new Logins { Username = CS.TALREVIA }, new Logins { ClientId = 0 });
            if (dt.Rows.Count > 0)
                return Validation.zToInt(dt.Rows[0][CS.ClientId]).Value;
            else
                return CreateDefaultClient();
        }

        /// <summary>
        /// Inserts the master client record, then creates its login under the master username and
        /// password with the new id. The login has to come second because it needs that id, and it
        /// is this login that GetMasterClientId finds on later calls instead of inserting again.
        /// </summary>
        public static int CreateDefaultClient()
        {
            int ClientId = DX.Insert(new Client()
            {
                ClientName = CS.TALREVIA,
                ClientAddressId = 0,
                DesignationId = 1,
                eDefaultLanguage = 2,
                eRouteType = 1,
                eStatus = 1,
                eTemplateRestriction = 1,
                IsAdverticeClient = true,
                IsAutoEventWish = true,
                IsBooksClient = false,
                IsSMSClient = true,
                MobileNo = "9000000000",
                SenderIdCount = 0,
                SMSProviderId = 0,
                SuggestedProviderId = 0,
                MaxOrganization = 0
            });

            LoginUtilities.CreateLogin(ClientId, CS.TALREVIA, MasterLoginPassword);

            return ClientId;
        }

        /// <summary>
        /// Reads the client id stored in session under LoginUtilities.SessionId. Any failure, such
        /// as no context, no session, a missing key or non-numeric text, leads to
        /// CheckSession(false) and one retry. If that also fails, 0 is returned, so callers must
        /// treat 0 as no client.
        /// </summary>
        public static int GetClientId()
        {
            try
            {
                return Convert.ToInt32(HttpContext.Current.Session[LoginUtilities.SessionId].ToString());
            }
            catch
            {
                // Gives the login utilities a chance to restore the session before the single
                // retry below.
                LoginUtilities.CheckSession(false);
                try
                {
                    return Convert.ToInt32(HttpContext.Current.Session[LoginUtilities.SessionId].ToString());
                }
                catch (Exception ex)
                {
                    string content = ex.Message;
                    return 0;
                }
            }
        }

        /// <summary>
        /// Reads the client's DesignationId; Rows[0] throws when no client has that id, so the
        /// client must exist.
        /// </summary>
        public static int GetDesignationId(int ClientId)
        {
            return Validation.zToInt(DX.Select(new Client { ClientId = ClientId }, new Client { DesignationId = 0 }).Rows[0][CS.DesignationId]).Value;
        }

        /// <summary>
        /// Text of the cell in the bound column whose DataField equals ColumnName. When no column
        /// matches, the index helper returns 0, so the first cell's text comes back.
        /// </summary>
        public static string GetCellValueByName(GridViewRow Row, string ColumnName)
        {
            return Row.Cells[GetColumnIndexByName(Row, ColumnName)].Text;
        }

        /// <summary>
        /// Walks the row's cells in order, counting every cell including template or command
        /// fields, and stops at the first BoundField whose DataField equals ColumnName exactly,
        /// case-sensitive. For cells [CommandField, BoundField "Name", BoundField "Mobile"],
        /// "Mobile" gives 2. No match returns 0, the same value as a match in the first cell.
        /// </summary>
        public static int GetColumnIndexByName(GridViewRow Row, string ColumnName)
        {
            bool found = false;
            int columnIndex = 0;

            foreach (DataControlFieldCell cell in Row.Cells)
            {
                if (cell.ContainingField is BoundField)
                {
                    if (((BoundField)cell.ContainingField).DataField.Equals(ColumnName))
                    {
                        found = true;
                        break;
                    }
                }
                columnIndex++;
            }

            return found ? columnIndex : 0;
        }

        /// <summary>
        /// Like the row overload, but matches the grid column's HeaderText, the shown caption,
        /// rather than the data field. The counter always equals i at the break, and no match
        /// returns 0.
        /// </summary>
        public static int GetColumnIndexByName(GridView grdInput, string ColumnName)
        {
            bool found = false;
            int columnIndex = 0;

            for (int i = 0; i < grdInput.Columns.Count; i++)
            {
                if (grdInput.Columns[i].HeaderText == ColumnName)
                {
                    found = true;
                    break;
                }
                columnIndex++;
            }

            return found ? columnIndex : 0;
        }

        /// <summary>
        /// Builds a looping HTML5 video tag with controls; the autoplay attribute is added only
        /// when IsAutoPlay is true. The URL is placed as given inside single quotes.
        /// </summary>
        public static string getVideoString(string URL, bool IsAutoPlay)
        {
            string strAutoPlay = "";

            if (IsAutoPlay)
                strAutoPlay = "autoplay";

            return "<video id='video' src='" + URL + "' type='video/mp4' loop controls " + strAutoPlay + " class='videotag'></video>";
        }

        /// <summary>
        /// Audio counterpart of getVideoString, with controls and optional autoplay but no loop.
        /// </summary>
        public static string getAudioString(string URL, bool IsAutoPlay)
        {
            string strAutoPlay = "";

            if (IsAutoPlay)
                strAutoPlay = "autoplay";

            return "<audio controls " + strAutoPlay + " id='audio' class='audiotag' src='" + URL + "'></audio>";
        }

        /// <summary>
        /// Embeds the document in an iframe; the tag is written self-closed.
        /// </summary>
        public static string getPDFView(string URL)
        {
            return "<iframe src='" + URL + "' id='pdf' class='pdftag' />";
        }

        /// <summary>
        /// Maps an extension to a numeric category: the video-style group gives 1, images 2,
        /// spreadsheet, document and text types 3, audio 4, pdf 6, url 7 and anything else 5. The
        /// input is lowercased and every dot is removed, so ".MP4" becomes "mp4" and gives 1, while
        /// "tar.gz" becomes "targz" and gives 5. A null extension throws.
        /// </summary>
        public static int GeteFileType(string Extention)
        {
            // 5 is kept for any extension not listed below.
            int eFileType = 5;
            switch (Extention.ToLower().Replace(".", ""))
            {
                case "3g2":
                case "3gp":
                case "amv":
                case "asf":
                case "avchd":
                case "avi":
                case "drc":
                case "f4a":
                case "f4b":
                case "f4p":
                case "f4v":
                case "flv":
                case "m2v":
                case "m4p":
                case "m4v":
                case "mkv":
                case "mng":
                case "mov":
                case "mp2":
                case "mp4":
                case "mpe":
                case "mpeg":
                case "mpg":
                case "mpv":
                case "mxf":
                case "nsv":
                // ogg sits in the video group, so it gives 1 and not the audio category.
                case "ogg":
                case "ogv":
                case "qt":
                case "rm":
                case "rmvb":
                case "roq":
                case "svi":
                case "swf":
                case "vob":
                case "webm":
                case "wmp":
                case "wmv":
                case "yuv":
                    eFileType = 1;
                    break;

                case "ani":
                case "bmp":
                case "cal":
                case "gif":
                case "gifv":
                case "fax":
                case "img":
                case "jbg":
                case "jpe":
                case "jpeg":
                case "jpg":
                case "mac":
                case "pbm":
                case "pcd":
                case "pct":
                case "pcx":
                case "pgm":
                case "png":
                case "ppm":
                case "psd":
                case "ras":
                case "tga":
                case "tiff":
                case "wmf":
                    eFileType = 2;
                    break;

                case "xlsx":
                case "xlsb":
                case "xls":
                case "xlsm":
                case "tsv":
                case "xltx":
                case "xlt":
                case "xltm":
                case "csv":
                case "csvx":
                case "doc":
                case "asd":
                case "dotx":
                case "ppt":
                case "docm":
                case "dot":
                case "xlam":
                case "pptm":
                case "txt":
                case "rtf":
                case "sql":

                    eFileType = 3;
                    break;

                case "pdf":
                    eFileType = 6;
                    break;

                case "mp3":
                case "wav":
                case "wma":
                case "amr":
                case "m4a":
                case "wave":
                    eFileType = 4;
                    break;
                case "url":
                    eFileType = 7;
                    break;
            }
            return eFileType;
        }

        /// <summary>
        /// Turns the number from GeteFileType into a Font Awesome icon tag. If the number matches
        /// none of the cases, the class list is just "fa " and no specific icon is shown.
        /// </summary>
        public static string GetFileTypeIcon(string Extention)
        {
            eFileType eFileType = (eFileType)GeteFileType(Extention);

            string aaa = string.Empty;
            switch (eFileType)
            {
                case eFileType.Video:
                    aaa = "fa-video-camera";
                    break;
                case eFileType.Image:
                    aaa = "fa-picture-o";
                    break;
                case eFileType.DOC:
                    aaa = "fa-file-text";
                    break;
                case eFileType.Audio:
                    aaa = "fa-volume-up";
                    break;
                case eFileType.MicsMedia:
                    aaa = "fa-file";
                    break;
                case eFileType.PDF:
                    aaa = "fa-file-pdf-o";
                    break;
                case eFileType.URL:
                    aaa = "fa-link";
                    break;
            }

            return "<i class='fa " + aaa + "'></i>";

        }

        /// <summary>
        /// Ignores the extension and always returns the Document system image.
        /// </summary>
        public static string GetFileTypeImage(string Extention)
        {
            return GetSystemImage(eSystemImage.Document);
        }

        /// <summary>
        /// Twelve digits in day, month, two-digit year, 24-hour hour, minute, second order on the
        /// Indian clock; two calls within the same second give the same text.
        /// </summary>
        public static string GetDateTimeName()
        {
            return IndianDateTime.Now.ToString("ddMMyyHHmmss");
        }

        /// <summary>
        /// One row per eDesignation member, holding its numeric value and member name, not a
        /// description attribute, in the order Enum.GetValues returns them.
        /// </summary>
        public static DataTable GetDesignationDt()
        {
            DataTable dtDesignation = new DataTable();
            dtDesignation.Columns.Add(CS.DesignationId, typeof(int));
            dtDesignation.Columns.Add(CS.DesignationName);
            foreach (var val in Enum.GetValues(typeof(eDesignation)))
            {
                dtDesignation.Rows.Add(Convert.ToInt32(val), ((eDesignation)val).ToString());
            }
            return dtDesignation;
        }

        /// <summary>
        /// Unlike the notification, provider and approval helpers, this always inserts the id-0
        /// caption row, even when Caption is empty. When a caption is given and the enum supplies
        /// exactly one option, that option is preselected instead of the caption.
        /// </summary>
        public static void GetDesignationddl(ref DropDownList ddl, string Caption)
        {
            DataTable dtDesignation = GetDesignationDt();
            DataRow dr = dtDesignation.NewRow();
            dr[CS.DesignationId] = 0;
            dr[CS.DesignationName] = Caption;
            dtDesignation.Rows.InsertAt(dr, 0);
            ddl.DataSource = dtDesignation;
            ddl.DataValueField = CS.DesignationId;
            ddl.DataTextField = CS.DesignationName;
            ddl.DataBind();
            // Two items means the caption plus a single real choice, so index 1 picks that choice.
            if (!Validation.zIsNullOrEmpty(Caption) && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }

        /// <summary>
        /// Same shape as GetDesignationDt, built from eNotificationType.
        /// </summary>
        public static DataTable GetNotificationTypeDt()
        {
            DataTable dtNotificationType = new DataTable();
            dtNotificationType.Columns.Add(CS.NotificationTypeId, typeof(int));
            dtNotificationType.Columns.Add(CS.NotificationTypeName);
            foreach (var val in Enum.GetValues(typeof(eNotificationType)))
            {
                dtNotificationType.Rows.Add(Convert.ToInt32(val), ((eNotificationType)val).ToString());
            }
            return dtNotificationType;
        }

        /// <summary>
        /// The id-0 caption row is added only when Caption is non-empty; without one the list holds
        /// only enum members and keeps the control's default selection.
        /// </summary>
        public static void GetNotificationTypeddl(ref DropDownList ddl, string Caption)
        {
            DataTable dtNotificationType = GetNotificationTypeDt();

            if (!Validation.zIsNullOrEmpty(Caption))
            {
                DataRow dr = dtNotificationType.NewRow();
                dr[CS.NotificationTypeId] = 0;
                dr[CS.NotificationTypeName] = Caption;
                dtNotificationType.Rows.InsertAt(dr, 0);
            }

            ddl.DataSource = dtNotificationType;
            ddl.DataValueField = CS.NotificationTypeId;
            ddl.DataTextField = CS.NotificationTypeName;
            ddl.DataBind();
            if (!Validation.zIsNullOrEmpty(Caption) && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }

        /// <summary>
        /// Same shape as GetDesignationDt, built from eLanguage.
        /// </summary>
        public static DataTable GetLanguageDt()
        {
            DataTable dtLanguage = new DataTable();
            dtLanguage.Columns.Add(CS.LanguageId, typeof(int));
            dtLanguage.Columns.Add(CS.LanguageName);
            foreach (var val in Enum.GetValues(typeof(eLanguage)))
            {
                dtLanguage.Rows.Add(Convert.ToInt32(val), ((eLanguage)val).ToString());
            }
            return dtLanguage;
        }

        /// <summary>
        /// Like GetDesignationddl, the caption row is inserted even when Caption is empty, leaving
        /// a blank first item with value 0.
        /// </summary>
        public static void GetLanguageddl(ref DropDownList ddl, string Caption)
        {
            DataTable dtLanguage = GetLanguageDt();
            DataRow dr = dtLanguage.NewRow();
            dr[CS.LanguageId] = 0;
            dr[CS.LanguageName] = Caption;
            dtLanguage.Rows.InsertAt(dr, 0);
            ddl.DataSource = dtLanguage;
            ddl.DataValueField = CS.LanguageId;
            ddl.DataTextField = CS.LanguageName;
            ddl.DataBind();
            if (!Validation.zIsNullOrEmpty(Caption) && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }

        /// <summary>
        /// Lists eSMSProvider members as ProviderId and ProviderName rows.
        /// </summary>
        public static DataTable GetProviderCompanyDt()
        {
            DataTable dtProviderCompany = new DataTable();
            dtProviderCompany.Columns.Add(CS.ProviderId, typeof(int));
            dtProviderCompany.Columns.Add(CS.ProviderName);
            foreach (var val in Enum.GetValues(typeof(eSMSProvider)))
            {
                dtProviderCompany.Rows.Add(Convert.ToInt32(val), ((eSMSProvider)val).ToString());
            }
            return dtProviderCompany;
        }

        /// <summary>
        /// The caption row is added only when Caption is given, as in GetNotificationTypeddl.
        /// </summary>
        public static void GetProviderCompanyddl(ref DropDownList ddl, string Caption)
        {
            DataTable dtProviderCompany = GetProviderCompanyDt();

            if (!Validation.zIsNullOrEmpty(Caption))
            {
                DataRow dr = dtProviderCompany.NewRow();
                dr[CS.ProviderId] = 0;
                dr[CS.ProviderName] = Caption;
                dtProviderCompany.Rows.InsertAt(dr, 0);
            }

            ddl.DataSource = dtProviderCompany;
            ddl.DataValueField = CS.ProviderId;
            ddl.DataTextField = CS.ProviderName;
            ddl.DataBind();
            if (!Validation.zIsNullOrEmpty(Caption) && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }

        /// <summary>
        /// Lists eApprovalStatus members under the approval status columns.
        /// </summary>
        public static DataTable GetApprovalStatusDt()
        {
            DataTable dtProviderCompany = new DataTable();
            dtProviderCompany.Columns.Add(CS.ApprovalStatusId, typeof(int));
            dtProviderCompany.Columns.Add(CS.ApprovalStatusName);
            foreach (var val in Enum.GetValues(typeof(eApprovalStatus)))
            {
                dtProviderCompany.Rows.Add(Convert.ToInt32(val), ((eApprovalStatus)val).ToString());
            }
            return dtProviderCompany;
        }

        /// <summary>
        /// Same caption and preselection rules as GetProviderCompanyddl.
        /// </summary>
        public static void GetApprovalStatusddl(ref DropDownList ddl, string Caption)
        {
            DataTable dtProviderCompany = GetApprovalStatusDt();

            if (!Validation.zIsNullOrEmpty(Caption))
            {
                DataRow dr = dtProviderCompany.NewRow();
                dr[CS.ApprovalStatusId] = 0;
                dr[CS.ApprovalStatusName] = Caption;
                dtProviderCompany.Rows.InsertAt(dr, 0);
            }

            ddl.DataSource = dtProviderCompany;
            ddl.DataValueField = CS.ApprovalStatusId;
            ddl.DataTextField = CS.ApprovalStatusName;
            ddl.DataBind();
            if (!Validation.zIsNullOrEmpty(Caption) && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }

        /// <summary>
        /// Joins the numbers with ", " in list order, so [3, 7, 9] gives "3, 7, 9". An empty list
        /// gives an empty string, or "0" when SetDefaultValue is true, so in that mode the result
        /// is never empty.
        /// </summary>
        public static string GetParaIn(List<int> lstPera, bool SetDefaultValue)
        {
            string strParaIn = string.Empty;

            foreach (int strPara in lstPera)
                strParaIn += Validation.zIsNullOrEmpty(strParaIn) ? strPara.ToString() : ", " + strPara.ToString();

            if (SetDefaultValue && Validation.zIsNullOrEmpty(strParaIn))
                strParaIn = "0";

            return strParaIn;
        }

        /// <summary>
        /// String form of the join; items are inserted as given, without quoting. An empty first
        /// item leaves the text empty, so the next item gets no separator before it.
        /// </summary>
        public static string GetParaIn(List<string> lstPera, bool SetDefaultValue)
        {
            string strParaIn = string.Empty;

            foreach (string strPara in lstPera)
                strParaIn += Validation.zIsNullOrEmpty(strParaIn) ? strPara : ", " + strPara;

            if (SetDefaultValue && Validation.zIsNullOrEmpty(strParaIn))
                strParaIn = "0";

            return strParaIn;
        }

        /// <summary>
        /// Collects the values of the selected items when GetSelectedValue is true, or of the
        /// unselected ones when it is false, and joins them through the int overload. Every
        /// collected value must convert to an integer, since Value is read from the conversion
        /// result.
        /// </summary>
        public static string GetParaIn(ListBox lstPera, bool GetSelectedValue, bool SetDefaultValue)
        {
            List<int> lstPera1 = new List<int>();
            foreach (System.Web.UI.WebControls.ListItem item in lstPera.Items)
            {
                // Keeps an item exactly when its selection state equals GetSelectedValue.
                if ((GetSelectedValue && item.Selected) || (!GetSelectedValue && !item.Selected))
                    lstPera1.Add(Validation.zToInt(item.Value).Value);
            }
            return GetParaIn(lstPera1, SetDefaultValue);
        }

        /// <summary>
        /// Same as the ListBox version, for a CheckBoxList.
        /// </summary>
        public static string GetParaIn(CheckBoxList lstPera, bool GetSelectedValue, bool SetDefaultValue)
        {
            string strParaIn = string.Empty;
            List<int> lstPera1 = new List<int>();
            foreach (System.Web.UI.WebControls.ListItem item in lstPera.Items)
            {
                if ((GetSelectedValue && item.Selected) || (!GetSelectedValue && !item.Selected))
                    lstPera1.Add(Validation.zToInt(item.Value).Value);
            }
            return GetParaIn(lstPera1, SetDefaultValue);
        }

        /// <summary>
        /// Returns the chosen values as a list instead of joined text, with the same selected or
        /// unselected rule.
        /// </summary>
        public static List<int> GetParaIn(ListBox lbxPera, bool GetSelectedValue)
        {
            List<int> lstPera = new List<int>();
            foreach (ListItem item in lbxPera.Items)
            {
                if ((GetSelectedValue && item.Selected) || (!GetSelectedValue && !item.Selected))
                    lstPera.Add(Validation.zToInt(item.Value).Value);
            }
            return lstPera;
        }

        /// <summary>
        /// Joins one column's text across all rows with ", ". DBNull cells become empty text, and
        /// with SetDefaultValue an empty table gives "0".
        /// </summary>
        public static string GetParaIn(DataTable dtContact, string ColumnName, bool SetDefaultValue)
        {
            string strParaIn = string.Empty;

            foreach (DataRow dr in dtContact.Rows)
                strParaIn += Validation.zIsNullOrEmpty(strParaIn) ? dr[ColumnName].ToString() : ", " + dr[ColumnName].ToString();

            if (SetDefaultValue && Validation.zIsNullOrEmpty(strParaIn))
                strParaIn = "0";

            return strParaIn;
        }

        /// <summary>
        /// Converts the column in each row with zToIntVal, keeping row order and duplicates.
        /// </summary>
        public static List<int> GetListFromDT(DataTable dtContact, string ColumnName)
        {
            List<int> RetunList = new List<int>();

            foreach (DataRow dr in dtContact.Rows)
                RetunList.Add(Validation.zToIntVal(dr[ColumnName]));
            return RetunList;
        }

        /// <summary>
        /// Lists top-level .aspx files in the site root as lowercased names cut at the first dot,
        /// so "Default.aspx" gives "default" and "Report.Old.aspx" gives "report". Needs a current
        /// request for MapPath.
        /// </summary>
        public static List<string> GetPageList()
        {
            List<string> lstAspxPages = new List<string>();

            string[] strAspxPages = Directory.GetFiles(HttpContext.Current.Server.MapPath("/"), "*.aspx", SearchOption.TopDirectoryOnly);
            foreach (string strAspxPage in strAspxPages)
            {
                string PageName = Path.GetFileName(strAspxPage);
                lstAspxPages.Add(PageName.Substring(0, PageName.IndexOf(".")).ToLower());
            }

            return lstAspxPages;
        }

        /// <summary>
        /// Reads a named setting for a client, filtering by OrgId only when one is given. When no
        /// row exists, it returns GetDefaultValue and starts an insert of that default without
        /// waiting for it, so the value is returned before the row is stored.
        /// </summary>
        public static string GetNameValue(eNameValue NameValue, int ClientId, string OrgId = "")
        {
            NameValue nameValue = new NameValue { NameId = (int)NameValue, ClientId = ClientId };
            if (!Validation.zIsNullOrEmpty(OrgId))
                nameValue.OrgId = OrgId;

            // Only the Value column is requested, and the first matching row wins.
            DataTable dtNameValue = DX.Select(nameValue, new NameValue { Value = string.Empty });
            if (dtNameValue.Rows.Count > 0)
                return dtNameValue.Rows[0]["Value"].ToString();
            else
            {
                string Value = BU.GetDefaultValue(NameValue);
                // The new row stores OrgId even when it is empty, while the lookup above adds no
                // OrgId filter in that case.
                DX.InsertAsync(new NameValue { ClientId = ClientId, OrgId = OrgId, NameId = (int)NameValue, Value = Value, Name = NameValue.ToString() });
                return Value;
            }
        }

        /// <summary>
        /// Updates the first matching setting row by its id, or inserts a new row for the client
        /// and OrgId when none exists. The write calls are not awaited, so true means the lookup
        /// ran and the write was started; false comes only from an exception thrown before that
        /// point.
        /// </summary>
        public static bool SetNameValue(eNameValue NameValue, string Value, int ClientId, string OrgId = "")
        {
            try
            {
                NameValue ogNameValue = new NameValue { NameId = (int)NameValue, ClientId = ClientId };
                if (!Validation.zIsNullOrEmpty(OrgId))
                    ogNameValue.OrgId = OrgId;

                DataTable dtNameValue = DX.Select(ogNameValue, new NameValue { NameValueId = 0 });

                NameValue nameValue = new NameValue { NameId = (int)NameValue, Name = NameValue.ToString(), Value = Value };

                if (dtNameValue.Rows.Count > 0)
                {
                    nameValue.NameValueId = Validation.zToInt(dtNameValue.Rows[0][CS.NameValueId]);
                    DX.UpdateAsync(nameValue);
                }
                else
                {
                    nameValue.ClientId = ClientId;
                    nameValue.OrgId = OrgId;
                    DX.InsertAsync(nameValue);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fallback text for each setting name, used by GetNameValue when nothing is stored.
        /// Numeric settings such as minutes, font size, port and barcode size come back as text.
        /// Names not listed, and the key and password entries, default to an empty string.
        /// </summary>
        public static string GetDefaultValue(eNameValue NameValue)
        {
            string strReturn = string.Empty;
            switch (NameValue)
            {
                case eNameValue.ForgotPasswordSMSText:
                    strReturn = "OTP to Reset Password on Your Account is #OTP#";
                    break;
                case eNameValue.OTPValidMinute:
                    strReturn = "10";
                    break;
                case eNameValue.SMSSenderID:
                    strReturn = "TALREVIA";
                    break;
                case eNameValue.SMSAPIKey:
                    strReturn = string.Empty;
                    break;
                case eNameValue.SMSUsername:
                    strReturn = "sms-user";
                    break;
                case eNameValue.SMSPassword:
                    strReturn = string.Empty;
                    break;
                case eNameValue.ReportFontSize:
                    strReturn = "14";
                    break;
                case eNameValue.ReportFont:
                    strReturn = "Arial";
                    break;
                case eNameValue.EmailFromEmailId:
                    strReturn = "";
                    break;
                case eNameValue.EmailFromEmailIdPassword:
                    strReturn = "";
                    break;
                case eNameValue.EmailFromHost:
                    strReturn = "smtp.gmail.com";
                    break;
                case eNameValue.EmailFromPort:
                    strReturn = "587";
                    break;
                case eNameValue.EmailFromUseSSL:
                    strReturn = "true";
                    break;
                // Width and height share one default.
                case eNameValue.BarcodeWidth:
                case eNameValue.BarcodeHeight:
                    strReturn = "60";
                    break;
                case eNameValue.WASendingSpeed:
                    strReturn = 1.ToString();
                    break;
                default:
                    strReturn = string.Empty;
                    break;
            }

            return strReturn;
        }

        /// <summary>
        /// Extension method returning the member's DescriptionAttribute text, or the member name
        /// when there is none. A value that is not a single named member, such as a combined flags
        /// value or an undefined number, finds no member and falls back to ToString.
        /// </summary>
        public static string GetDescription(this Enum eInput)
        {
            Type type = eInput.GetType();
            MemberInfo[] memInfo = type.GetMember(eInput.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs != null && attrs.Length > 0)
                    return ((DescriptionAttribute)attrs[0]).Description;
            }
            return eInput.ToString();
        }

        /// <summary>
        /// Reads DescriptionWithValueAttribute from the member. Index 3 returns Value3, 2 returns
        /// Value2, and any other number, including the default 1, returns Value. Members without
        /// the attribute return their name.
        /// </summary>
        public static string GetEnumDescriptionValue(Enum eInput, int Index = 1)
        {
            Type type = eInput.GetType();
            MemberInfo[] memInfo = type.GetMember(eInput.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionWithValueAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    if (Index == 3)
                        return ((DescriptionWithValueAttribute)attrs[0]).Value3;
                    else if (Index == 2)
                        return ((DescriptionWithValueAttribute)attrs[0]).Value2;
                    else
                        return ((DescriptionWithValueAttribute)attrs[0]).Value;
                }
            }
            return eInput.ToString();
        }

        /// <summary>
        /// Finds the member whose Description, or whose name when it has no Description, equals the
        /// input ignoring case, and returns that member's name through the field value's ToString.
        /// A member that has a Description is matched only by it, not by its name. Empty input, a
        /// non-enum type, no match or any exception gives "".
        /// </summary>
        public static string GetEnumValueFromDescription<T>(string description)
        {
            if (Validation.zIsNullOrEmpty(description))
                return "";

            try
            {
                Type type = typeof(T);
                if (!type.IsEnum)
                    return "";
                foreach (System.Reflection.FieldInfo field in type.GetFields())
                {
                    System.ComponentModel.DescriptionAttribute attribute = System.Attribute.GetCustomAttribute(field,
                        typeof(DescriptionAttribute)) as DescriptionAttribute;

                    if (attribute != null)
                    {
                        if (attribute.Description.ToUpper() == description.ToUpper())
                            return field.GetValue(null).ToString();
                    }
                    else
                    {
                        if (field.Name.ToUpper() == description.ToUpper())
                            return field.GetValue(null).ToString();
                    }
                }
            }
            catch { }

            return "";
        }

        /// <summary>
        /// Lowercases the input and strips its spaces, then returns the name of the first member,
        /// in Enum.GetValues order, whose normalized description contains the input or is contained
        /// in it. Because matching works by substring in both directions, "High" matches a member
        /// described as "Very High" if that member comes first. With no match, or for a non-enum
        /// type, the normalized input is returned, not the original. A null input throws on the
        /// first line.
        /// </summary>
        public static string GetEnumFromDescription<T>(string EnumDescription)
        {
            EnumDescription = EnumDescription.ToLower().Replace(" ", "");
            if (Validation.zIsNullOrEmpty(EnumDescription))
                return EnumDescription;

            var type = typeof(T);
            if (type.BaseType != typeof(Enum))
                return EnumDescription;
            foreach (Enum val in Enum.GetValues(type))
            {
                string pval = GetDescription(val).ToLower().Replace(" ", "");
                if (pval.Contains(EnumDescription) || EnumDescription.Contains(pval))
                    return val.ToString();
            }
            return EnumDescription;
        }

        /// <summary>
        /// Parses by name ignoring case; when parsing fails the result stays default(TEnum), the
        /// zero value. Enum.TryParse also accepts numeric text, so "7" gives 7 even if no member
        /// has that value.
        /// </summary>
        public static TEnum GetEnumFromName<TEnum>(string EnumName) where TEnum : struct
        {
            // try-catch block used so as to allow us to return defaultEnum if the input does not match any enums.
            TEnum enumResult;
            enumResult = default(TEnum);
            try
            {
                Enum.TryParse(EnumName, true, out enumResult);
            }
            catch
            {
            }
            return enumResult;
        }

        /// <summary>
        /// Returns the numeric value of the first member whose Value text, from
        /// DescriptionWithValueAttribute or the name when it is absent, contains the input or is
        /// contained in it, compared case-sensitively. Empty input, a non-enum type or no match
        /// gives 0.
        /// </summary>
        public static int GetEnumIdFromValue<T>(string EnumValue)
        {
            if (Validation.zIsNullOrEmpty(EnumValue))
                return 0;

            var type = typeof(T);
            if (type.BaseType != typeof(Enum))
                return 0;
            foreach (Enum val in Enum.GetValues(type))
            {
                string pval = GetEnumDescriptionValue(val);
                if (pval.Contains(EnumValue) || EnumValue.Contains(pval))
                    return Convert.ToInt32(val);
            }
            return 0;
        }

        /// <summary>
        /// Parses the place of supply as an eGSTState member name, case-sensitively, and returns
        /// that member's description. Null or unmatched text leaves the default value, and that
        /// value's description is returned.
        /// </summary>
        public static string GetGSTState(string place_of_supply)
        {
            eGSTState val;
            Enum.TryParse((place_of_supply == null ? "" : place_of_supply.ToString()), out val);
            return BU.GetDescription(val);
        }

        /// <summary>
        /// Same parse as GetGSTState but returns the number, or 0 when parsing fails; numeric text
        /// parses straight to its number.
        /// </summary>
        public static int GetGSTStateCode(string place_of_supply)
        {
            eGSTState val;
            Enum.TryParse((place_of_supply == null ? "" : place_of_supply.ToString()), out val);
            return (int)val;
        }

        /// <summary>
        /// Binds any enum, not only days, to a list box through GetEnumDt, showing Name (the
        /// description) and posting Id.
        /// </summary>
        public static void FillDaylbx<T>(ref ListBox lbxDay, string Caption) where T : struct
        {
            DataTable dtDay = GetEnumDt<T>(Caption);
            lbxDay.DataSource = dtDay;
            lbxDay.DataTextField = CS.Name;
            lbxDay.DataValueField = CS.Id;
            lbxDay.DataBind();
        }

        /// <summary>
        /// Drop-down counterpart of FillDaylbx, adding the caption row when Caption is given.
        /// </summary>
        public static void FillEnumddl<T>(ref DropDownList ddlDay, string Caption) where T : struct
        {
            DataTable dtDay = GetEnumDt<T>(Caption);
            ddlDay.DataSource = dtDay;
            ddlDay.DataTextField = CS.Name;
            ddlDay.DataValueField = CS.Id;
            ddlDay.DataBind();
        }

        /// <summary>
        /// Builds the caption from the type name without its first character: for eModule, Search
        /// gives "--All Module--" and Select gives "--Select Module--". Any other purpose leaves
        /// the caption empty, so no caption row is added.
        /// </summary>
        public static DataTable GetEnumDt<T>(eUsePurpuse UsePurpuse) where T : struct
        {
            string caption = "";
            var type = typeof(T);
            if (UsePurpuse == eUsePurpuse.Search)
                caption = "--All " + (type.Name.Substring(1, type.Name.Length - 1)) + "--";
            else if (UsePurpuse == eUsePurpuse.Select)
                caption = "--Select " + (type.Name.Substring(1, type.Name.Length - 1)) + "--";

            return GetEnumDt<T>(caption);
        }

        /// <summary>
        /// Columns are Id, Value (the member name), Name and Desc (both the description) and Desc1
        /// to Desc3 (the three attribute values).
        /// </summary>
        public static DataTable GetEnumDt<T>(string Caption) where T : struct
        {
            DataTable dt = new DataTable();
            // The caption row fills Id, Value and Name (the column the lists show), leaving the Desc columns null.
            // Enum rows put the description in both Name and Desc.
            dt.Columns.AddRange(new DataColumn[] { new DataColumn("Id", typeof(int)), new DataColumn("Value"), new DataColumn("Name"), new DataColumn("Desc"), new DataColumn("Desc1"), new DataColumn("Desc2"), new DataColumn("Desc3") });
            if (!Validation.zIsNullOrEmpty(Caption))
                dt.Rows.Add(new object[] { 0, Caption, Caption });
            var type = typeof(T);
            // A non-enum T returns only the caption row, or an empty table.
            if (type.BaseType != typeof(Enum))
                return dt;
            foreach (Enum val in Enum.GetValues(type))
            {
                string desc = GetDescription(val);
                string desc1 = GetEnumDescriptionValue(val);
                string desc2 = GetEnumDescriptionValue(val, 2);
                string desc3 = GetEnumDescriptionValue(val, 3);
                dt.Rows.Add(new object[] { Convert.ToInt32(val), val.ToString(), desc, desc, desc1, desc2, desc3 });
            }

            // Sorting by Id keeps the Id-0 caption ahead of positive enum values, while a member
            // with a negative value would sort above it. The count check matters because
            // CopyToDataTable throws when there are no rows.
            if (dt.Rows.Count > 0)
                dt = dt.Select("", "Id").CopyToDataTable();

            return dt;
        }

        /// <summary>
        /// Members of T in Enum.GetValues order, boxed as Enum; an empty list for a non-enum T.
        /// </summary>
        public static List<Enum> GetEnumList<T>() where T : struct
        {
            List<Enum> lst = new List<Enum>();
            var type = typeof(T);
            if (type.BaseType != typeof(Enum))
                return lst;
            foreach (Enum val in Enum.GetValues(type))
            {
                lst.Add(val);
            }
            return lst;
        }

        /// <summary>
        /// True when both lists have the same count and every source value occurs in the
        /// destination. Order is ignored and duplicates are not counted, so [1, 1, 2] and [1, 2, 2]
        /// compare as the same.
        /// </summary>
        public static bool IsSameAs(List<int> lstSource, List<int> lstDestination)
        {
            bool IsSameAs = false;
            if (lstSource.Count == lstDestination.Count)
            {
                if (lstSource.Count == 0 && lstDestination.Count == 0)
                    IsSameAs = true;
                else
                {
                    foreach (int val in lstSource)
                        if (!lstDestination.Contains(val))
                            return false;
                    IsSameAs = true;
                }
            }
            return IsSameAs;
        }

        /// <summary>
        /// Parses the value's text as a TimeSpan, adds it to today's date and formats the result,
        /// so "14:30:00" with "hh:mm tt" gives "02:30 PM" in an English culture. A span of a day or
        /// more moves the date, which shows only if the format includes it. Null or unparseable
        /// input throws.
        /// </summary>
        public static string zToTimeSpan(object strTimeSpan, string TimeFormate)
        {
            DateTime date = IndianDateTime.Today;
            date = date.Add(TimeSpan.Parse(strTimeSpan.ToString()));
            return date.ToString(TimeFormate);
        }

        /// <summary>
        /// Module table for the given purpose without the Banner module, kept in Id order.
        /// CopyToDataTable throws if no row is left after the filter.
        /// </summary>
        public static DataTable GetModuledt(eUsePurpuse UsePurpuse)
        {
            DataTable dt = GetEnumDt<eModule>(UsePurpuse);
            return dt.Select(CS.Id + " <> " + (int)eModule.Banner, CS.Id).CopyToDataTable();
        }

        /// <summary>
        /// Removes seven modules by id (file, the advert and banner entries, and Banner) and keeps
        /// Id order; as above, an empty result would make CopyToDataTable throw.
        /// </summary>
        public static DataTable GetModuledtForWhatsApp(eUsePurpuse UsePurpuse)
        {
            DataTable dt = GetEnumDt<eModule>(UsePurpuse);

            dt = dt.Select(CS.Id + " <> " + (int)eModule.File + " AND "
            + CS.Id + " <> " + (int)eModule.ClientAdvertice + " AND "
            + CS.Id + " <> " + (int)eModule.OrganizationAdvertice + " AND "
            + CS.Id + " <> " + (int)eModule.ClientBanners + " AND "
            + CS.Id + " <> " + (int)eModule.OrganizationBanners + " AND "
            + CS.Id + " <> " + (int)eModule.CollegeAdvertice + " AND "
            + CS.Id + " <> " + (int)eModule.Banner, CS.Id).CopyToDataTable();
            return dt;
        }

        /// <summary>
        /// Only .jpg, .jpeg and .png count, in any case, so gif and the other image types that
        /// GeteFileType knows return false.
        /// </summary>
        public static bool IsImage(string FileName)
        {
            return (FileName.EndsWith(".jpg", StringComparison.CurrentCultureIgnoreCase) || FileName.EndsWith(".jpeg", StringComparison.CurrentCultureIgnoreCase) || FileName.EndsWith(".png", StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Five video extensions in any case, a narrower set than GeteFileType's video group.
        /// </summary>
        public static bool IsVideo(string FileName)
        {

            return (FileName.EndsWith(".mp4", StringComparison.CurrentCultureIgnoreCase) || FileName.EndsWith(".avi", StringComparison.CurrentCultureIgnoreCase) || FileName.EndsWith(".mov", StringComparison.CurrentCultureIgnoreCase) || FileName.EndsWith(".3gp", StringComparison.CurrentCultureIgnoreCase) || FileName.EndsWith(".wmv", StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// True for .gif and .gifv in any case.
        /// </summary>
        public static bool IsGIFImage(string FileName)
        {
            return (FileName.ToLower().EndsWith(".gif", StringComparison.CurrentCultureIgnoreCase) || FileName.ToLower().EndsWith(".gifv", StringComparison.CurrentCultureIgnoreCase));
        }
        /// <summary>
        /// Returns the virtual path of the temp download folder after creating the folder under the
        /// site root if it is missing. Needs a current request for MapPath.
        /// </summary>
        public static string GettempDownloadPath()
        {
            string path = "~/tempDownload";
            if (!Directory.Exists(HttpContext.Current.Server.MapPath(path)))
            {
                Directory.CreateDirectory(HttpContext.Current.Server.MapPath(path));
            }
            return path;
        }
        /// <summary>
        /// Same as GettempDownloadPath, for the log folder.
        /// </summary>
        public static string GetLogFilesPath()
        {
            string path = "~/LogFiles";
            if (!Directory.Exists(HttpContext.Current.Server.MapPath(path)))
            {
                Directory.CreateDirectory(HttpContext.Current.Server.MapPath(path));
            }
            return path;
        }
        /// <summary>
        /// Per-client folder under Upload/SMSExcel, named by GetClientId. When no client id is
        /// found, the folder is "0" and is shared by every such call.
        /// </summary>
        public static string GetSMSExcelPath()
        {
            string path = "~/Upload/SMSExcel/" + GetClientId();
            if (!Directory.Exists(HttpContext.Current.Server.MapPath(path)))
            {
                Directory.CreateDirectory(HttpContext.Current.Server.MapPath(path));
            }
            return path;
        }

        #endregion
    }
}
