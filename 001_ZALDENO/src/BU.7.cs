/*
 * Builds the SMS setup and listing helpers of a web front end. SetClientEvent gives a client its
 * copy of an SMS event, copies the master client's templates into it and takes over the master's
 * chosen template. The sender-id methods create or rename a sender name once per active provider.
 * The remaining methods turn enums or stored-procedure queries into DataTables, bind them to
 * dropdowns, work out grid paging, and show messages through a startup script or the session. All
 * data access goes through DX, passing entity or Query objects whose set properties act as
 * filters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utility;
using ZALDENO.ValidationW;

namespace ZALDENO
{
    public partial class BU
    {
        /// <summary>
        /// Creates or refreshes the client's row for one event, matched on client and event name.
        /// It then inserts the master client's active templates for that event whose names the
        /// client lacks, and points the client event at the client's copy of the master's chosen
        /// template. The steps must run in this order: the event id has to exist before templates
        /// carry it as EventId, and the copies must exist before the lookup by name.
        /// </summary>
        static void SetClientEvent(int ClientId, SMSClientEvent objSMSEvent)
        {
            // The same object serves as the filter for SelectList and as the record that is
            // written afterwards, so only ClientId and SMSEventName are set at this point.
            SMSClientEvent objSMSClientEvent = new SMSClientEvent() { ClientId = ClientId, SMSEventName = objSMSEvent.SMSEventName };
            List<SMSClientEvent> lstSMSClientEvent = DX.SelectList<SMSClientEvent>(objSMSClientEvent);

            // For an existing row, only date, status and id are set before Update; the wish
            // status, auto-wish flag and template id are not set on the object in this branch.
            if (lstSMSClientEvent.Count > 0)
            {
                objSMSClientEvent.SMSDate = objSMSEvent.SMSDate;
                objSMSClientEvent.SMSClientEventId = lstSMSClientEvent[0].SMSClientEventId;
                objSMSClientEvent.eStatus = (int)eStatus.Active;
                DX.Update(objSMSClientEvent);
            }
            else
            {

                // Rows[0] assumes the client exists; an unknown ClientId throws
                // IndexOutOfRangeException here before anything is inserted.
                DataRow drClient = DX.Select(new Client() { ClientId = ClientId }, new Client() { IsAutoEventWish = false }).Rows[0];

                objSMSClientEvent.SMSDate = objSMSEvent.SMSDate;
                objSMSClientEvent.eStatus = (int)eStatus.Active;
                objSMSClientEvent.eWishStatus = (int)eApproveStatus.Pending;
                // Trace: client auto-wish on and event eAutoWish 1 gives Pending; client on and
                // event eAutoWish 0 gives Approve; client off gives Approve whatever the event
                // says.
                objSMSClientEvent.eAutoWish = Convert.ToBoolean(drClient[CS.IsAutoEventWish]) ? (objSMSEvent.eAutoWish == 1 ? (int)eApproveStatus.Pending : (int)eApproveStatus.Approve) : (int)eApproveStatus.Approve;
                objSMSClientEvent.SMSTemplateId = 0;

                // The new id is kept on the object because the template copies and the final
                // template update both reference it.
                objSMSClientEvent.SMSClientEventId = DX.Insert(objSMSClientEvent);
            }

            // Both tables come from the same procedure: first the client's active templates for
            // this event, then the master client's.
            DataTable dtClientUsedSMSTemplate = DX.Select(new Query() { ClientId = ClientId, SMSEventName = objSMSEvent.SMSEventName,eStatus=(int)eStatus.Active
            },eSP.qry_SMSTemplate);
            DataTable dtMasterUsedSMSTemplate = DX.Select(new Query() { ClientId = GetMasterClientId(), SMSEventName = objSMSEvent.SMSEventName,eStatus=(int)eStatus.Active
            },eSP.qry_SMSTemplate);

            List<SMSTemplate> lstSMSTemplate = new List<SMSTemplate>();

            foreach (DataRow dr in dtMasterUsedSMSTemplate.Rows)
            {
               // DataTable.Select takes a filter expression in which strings are single-quoted, so
               // apostrophes are doubled: a name O'Neil becomes 'O''Neil'. A match on the name
               // means the client already has that template and it is not copied, so repeated
               // calls add no duplicate names.
               if( dtClientUsedSMSTemplate.Select(CS.TemplateName + " = '" + dr[CS.TemplateName].ToString().Replace("'", "''") + "'").Length==0)
                {
                    // Copies are approved and active at once, belong to no member group, and are
                    // tied to this client's event id rather than the master's.
                    lstSMSTemplate.Add(new SMSTemplate()
                    {
                        ClientId = ClientId,
                        eApprovalStatus = (int)eApproveStatus.Approve,
                        eSMSLanguage = dr[CS.eSMSLanguage].zToInt(),
                        eStatus = (int)eStatus.Active,
                        eUnicode = dr[CS.eUnicode].zToInt(),
                        EventId = objSMSClientEvent.SMSClientEventId,
                        SMSMemberGroupId = 0,
                        SMSText = dr[CS.SMSText].ToString(),
                        TemplateName = dr[CS.TemplateName].ToString(),
                    });
                }
            }


            // Inserts the collected copies together; the list is empty when the client already
            // holds every master template name.
            DX.Insert(lstSMSTemplate);

           // Reads the master client's own row for this event; Rows[0] throws if the master has no
           // such event.
           DataRow drSMSClientEvent= DX.Select(new SMSClientEvent() { ClientId = GetMasterClientId(), SMSEventName = objSMSEvent.SMSEventName }, new SMSClientEvent() { SMSTemplateId = 0 }).Rows[0];

            // A template id of 0 or less means the master has no chosen template, so the client
            // event keeps the 0 set on insert, or whatever it already held.
            if (drSMSClientEvent[CS.SMSTemplateId].zToInt() > 0)
            {

                // Maps the master's template id to its name through the master table, then finds
                // the client's template with that name and takes its id. This throws if the chosen
                // template is not among the master's active ones, or if the client has no template
                // of that name.
                int TemplateId = DX.Select(new SMSTemplate() { ClientId = ClientId, TemplateName = dtMasterUsedSMSTemplate.Select(CS.SMSTemplateId + " = " + drSMSClientEvent[CS.SMSTemplateId].zToInt())[0][CS.TemplateName].ToString() }, new SMSTemplate() { SMSTemplateId = 0 }).Rows[0][CS.SMSTemplateId].zToInt().Value; 
                DX.Update(new SMSClientEvent() { SMSClientEventId=objSMSClientEvent.SMSClientEventId,SMSTemplateId=TemplateId});
            }
        }

        /// <summary>
        /// Gives a client the DefaultSenderId name, approved and active, once per active provider,
        /// but only when the client has no non-deleted row with that name. If one such row exists
        /// for any provider, nothing is added for the others.
        /// </summary>
        public static void SetDefaultSenderId(int ClientId)
        {
            DataTable dtSMSSenderName = GetSMSSenderNameDt(new Query() { SenderIdName = DefaultSenderId, ClientId = ClientId, eStatusNot = (int)eStatus.Deleted });

            if (dtSMSSenderName.Rows.Count == 0)
            {

                DataTable dtSMSProvider = DX.Select(new SMSProvider() { eStatus = (int)eStatus.Active }, new SMSProvider() { SMSProviderId = 0 });

                foreach (DataRow dr in dtSMSProvider.Rows)
                {
                    // Rows are written through InsertAsync, and this method reads no result from
                    // it.
                    DX.InsertAsync(new SMSSenderName()
                    {

                        ClientId = ClientId,
                        eApprovalStatus = (int)eApproveStatus.Approve,
                        eStatus = (int)eStatus.Active,
                        SenderIdName = DefaultSenderId,
                        SMSProviderId = dr[CS.SMSProviderId].zToInt()
                    });

                }

            }

        }

        /// <summary>
        /// With a non-zero SMSSenderNameId, renames the client's existing sender name on each
        /// active provider; otherwise it adds or updates the given name per provider. The ref
        /// counters are reset to 0 and then count inserts and updates, so a call over three
        /// providers where two rows exist ends with 1 and 2.
        /// </summary>
        public static void ManageSenderId(int? SMSSenderNameId, int ClientId, string SenderIdName, string SenderIdPurpose, ref int InsertCount, ref int UpdateCount)
        {
            InsertCount = 0;
            UpdateCount = 0;

            string OldSenderIdName = string.Empty;

            // Both null and 0 mean no existing sender.
            bool IsExistingSenderId = SMSSenderNameId.HasValue && SMSSenderNameId != 0;

            if (IsExistingSenderId)
            {
                // The old name is read from the given row; an id with no row throws here.
                OldSenderIdName = DX.SelectList<SMSSenderName>(new SMSSenderName() { SMSSenderNameId = SMSSenderNameId })[0].SenderIdName;
            }

            string AvailableProviderCompany = "";

            List<SMSProvider> lstSMSProvider = DX.SelectList<SMSProvider>(new SMSProvider() { eStatus = (int)eStatus.Active });

            foreach (SMSProvider objSMSProvider in lstSMSProvider)
            {
                SMSSenderName objSMSSenderName = new SMSSenderName() { ClientId = ClientId, SenderIdName = IsExistingSenderId ? OldSenderIdName.ToUpper() : SenderIdName.ToUpper(), SMSProviderId = objSMSProvider.SMSProviderId };

                List<SMSSenderName> lstSMSSenderName = DX.SelectList<SMSSenderName>(objSMSSenderName);

                objSMSSenderName.SenderIdName = SenderIdName.ToUpper();
                objSMSSenderName.SenderIdPurpose = SenderIdPurpose;

                // Auto-approval holds when an active, approved row with this name already exists
                // for the provider under any client. Otherwise the provider's
                // IsAutoApproveSenderId flag decides, and null counts as false.
                bool IsAutoApprove = ((DX.SelectCount(new SMSSenderName() { SenderIdName = objSMSSenderName.SenderIdName, eApprovalStatus = (int)eApproveStatus.Approve, eStatus = (int)eStatus.Active, SMSProviderId = objSMSProvider.SMSProviderId })) > 0 ? true : (objSMSProvider.IsAutoApproveSenderId == true ? true : false));

                if (lstSMSSenderName.Count == 0)
                {


                    objSMSSenderName.eStatus = (int)eStatus.Active;
                    objSMSSenderName.eApprovalStatus = IsAutoApprove ? (int)eApproveStatus.Approve : (int)eApproveStatus.Pending;

                    // New rows start active, approved or pending per the rule above, and count as
                    // one insert.
                    DX.InsertAsync(objSMSSenderName);

                    InsertCount = InsertCount + 1;

                    if ((DX.SelectCount(new SMSSenderName() { SenderIdName = objSMSSenderName.SenderIdName, SMSProviderId = objSMSProvider.SMSProviderId })) == 0)
                    {

                        string Subject = "Request For SenderId " + objSMSSenderName.SenderIdName.ToUpper();
                        string Body = "UserID : " + objSMSProvider.UserName + " <br> SenderId : " + objSMSSenderName.SenderIdName.ToUpper() + " <br> Purpose : " + objSMSSenderName.SenderIdPurpose.ToUpper();
                    }

                    // For MobileADZ providers a sender-id request goes to the provider's URL on a
                    // new thread, so the loop does not wait for the HTTP call.
                    if (objSMSProvider.ProviderCompany == (int)eProviderCompany.MobileADZ)
                    {
                        new Thread(() => APICall(MobileADZURL + "SenderidRequest.aspx?username=" + objSMSProvider.UserName + "&password=" + objSMSProvider.Password + "&senderid=" + objSMSSenderName.SenderIdName.ToUpper(), "GET")).Start();
                    }

                }
                else
                {

                    // Approval drops to Pending only when the name actually changes and no
                    // auto-approval applies. Example: renaming ABC to XYZ, with no approved XYZ
                    // for the provider and no auto flag, gives Pending. In add mode
                    // OldSenderIdName is empty, so any non-empty name counts as changed.
                    if (objSMSSenderName.SenderIdName != OldSenderIdName && IsAutoApprove == false)
                        objSMSSenderName.eApprovalStatus = (int)eApproveStatus.Pending;

                    // The update targets the first matching row found for this client, provider
                    // and lookup name.
                    objSMSSenderName.SMSSenderNameId = lstSMSSenderName[0].SMSSenderNameId;


                    DX.UpdateAsync(objSMSSenderName);

                    UpdateCount = UpdateCount + 1;



                }
            }
        }
        /// <summary>
        /// Returns the first non-empty purpose stored for the name under any client or provider.
        /// Any exception, including no matching row, yields an empty string.
        /// </summary>
        public static string GetSenderIdPurpose(string SenderName)
        {
            try
            {
                DataTable dtSMSSenderName = DX.Select(new SMSSenderName() { SenderIdName = SenderName }, new SMSSenderName() { SenderIdPurpose = string.Empty });
                return dtSMSSenderName.Select(CS.SenderIdPurpose + " <> ''")[0][CS.SenderIdPurpose].ToString();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Gives one row per eRouteType member, with the numeric value as id and the member name as
        /// text. Enum.GetValues returns them in order of their underlying values.
        /// </summary>
        public static DataTable GetRouteTypeDt()
        {

            DataTable dt = new DataTable();
            dt.Columns.Add(CS.RouteTypeId, typeof(int));
            dt.Columns.Add(CS.RouteTypeName, typeof(string));

            foreach (var enumValue in Enum.GetValues(typeof(eRouteType)))
            {
                dt.Rows.Add(new object[] {Convert.ToInt32(enumValue), ((eRouteType)enumValue).ToString()  });

            }

            return dt;
        }

        /// <summary>
        /// Same binding pattern as the other dropdown helpers. An optional caption row with value 0
        /// goes on top, and when the caption sits above exactly one real item, that item is
        /// preselected. Example: caption "Select" plus one route type gives 2 items and index 1.
        /// </summary>
        public static void GetRouteTypeddl(ref DropDownList ddl, string Caption)
        {

            DataTable dt = GetRouteTypeDt();

            if (!Caption.zIsNullOrEmpty())
            {
                DataRow dr = dt.NewRow();
                dr[CS.RouteTypeName] = Caption;
                dr[CS.RouteTypeId] = 0;
                dt.Rows.InsertAt(dr, 0);
            }

            ddl.DataSource = dt;
            ddl.DataValueField = CS.RouteTypeId;
            ddl.DataTextField = CS.RouteTypeName;
            ddl.DataBind();

            if (!Caption.zIsNullOrEmpty() && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }

        /// <summary>
        /// Builds the eSMSStatus table the same way as route types: numeric value as id, member
        /// name as text.
        /// </summary>
        public static DataTable GetSMSStatusDt()
        {

            DataTable dt = new DataTable();
            dt.Columns.Add(CS.SMSStatusId, typeof(int));
            dt.Columns.Add(CS.SMSStatusName, typeof(string));

            foreach (var enumValue in Enum.GetValues(typeof(eSMSStatus)))
            {
                dt.Rows.Add(new object[] { Convert.ToInt32(enumValue), ((eSMSStatus)enumValue).ToString() });

            }

            return dt;
        }
        /// <summary>
        /// Binds the status table with the caption-and-single-item preselection rule used by
        /// GetRouteTypeddl.
        /// </summary>
        public static void GetSMSStatusddl(ref DropDownList ddl, string Caption)
        {

            DataTable dt = GetSMSStatusDt();

            if (!Caption.zIsNullOrEmpty())
            {
                DataRow dr = dt.NewRow();
                dr[CS.SMSStatusName] = Caption;
                dr[CS.SMSStatusId] = 0;
                dt.Rows.InsertAt(dr, 0);
            }

            ddl.DataSource = dt;
            ddl.DataValueField = CS.SMSStatusId;
            ddl.DataTextField = CS.SMSStatusName;
            ddl.DataBind();

            if (!Caption.zIsNullOrEmpty() && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }
        /// <summary>
        /// Builds the eSMSSource table the same way as the other enum tables.
        /// </summary>
        public static DataTable GetSMSSourceDt()
        {

            DataTable dt = new DataTable();
            dt.Columns.Add(CS.SMSSourceId, typeof(int));
            dt.Columns.Add(CS.SMSSourceName, typeof(string));

            foreach (var enumValue in Enum.GetValues(typeof(eSMSSource)))
                dt.Rows.Add(new object[] { Convert.ToInt32(enumValue), ((eSMSSource)enumValue).ToString() });

            return dt;
        }
        public static void GetSMSSourceddl(ref DropDownList ddl, string Caption)
        {

            DataTable dt = GetSMSSourceDt();

            if (!Caption.zIsNullOrEmpty())
            {
                DataRow dr = dt.NewRow();
                dr[CS.SMSSourceName] = Caption;
                dr[CS.SMSSourceId] = 0;
                dt.Rows.InsertAt(dr, 0);
            }

            ddl.DataSource = dt;
            ddl.DataValueField = CS.SMSSourceId;
            ddl.DataTextField = CS.SMSSourceName;
            ddl.DataBind();

            if (!Caption.zIsNullOrEmpty() && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }
        public static DataTable GetSMSProviderDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSProvider);
        }

        /// <summary>
        /// Provider rows come from the query; the caption row is given id 0 so it can be told apart
        /// from real providers.
        /// </summary>
        public static void GetSMSProviderddl(ref DropDownList ddl, Query objQuery, string Caption)
        {
            DataTable dt = GetSMSProviderDt(objQuery);

            if (!Caption.zIsNullOrEmpty())
            {
                DataRow dr = dt.NewRow();
                dr[CS.SMSProviderId] = 0;
                dr[CS.SMSProviderName] = Caption;
                dt.Rows.InsertAt(dr, 0);
            }

            ddl.DataSource = dt;
            ddl.DataValueField = CS.SMSProviderId;
            ddl.DataTextField = CS.SMSProviderName;
            ddl.DataBind();
            if (!Caption.zIsNullOrEmpty() && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }

        public static DataTable GetSMSPurchaseDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSPurchas);
        }

        public static DataTable GetSMSSenderNameDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSSenderName);
        }
        /// <summary>
        /// A sender name has one row per provider, so only distinct names are kept. The name is
        /// both value and text, which makes the caption row's value the caption text itself.
        /// </summary>
        public static void GetSMSSenderNameddl(ref DropDownList ddl, Query objQuery, string Caption)
        {
            DataTable dt = GetSMSSenderNameDt(objQuery);
            dt = dt.DefaultView.ToTable(true, new string[] { CS.SenderIdName });
            if (!Caption.zIsNullOrEmpty())
            {
                DataRow dr = dt.NewRow();
                dr[CS.SenderIdName] = Caption;
                dt.Rows.InsertAt(dr, 0);
            }

            ddl.DataSource = dt;
            ddl.DataValueField = CS.SenderIdName;
            ddl.DataTextField = CS.SenderIdName;
            ddl.DataBind();
            if (!Caption.zIsNullOrEmpty() && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }
        public static DataTable GetSMSSubscriptionDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSSubscription);
        }
        public static DataTable GetSMSMemberGroupDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSMemberGroup);
        }
        /// <summary>
        /// Adds a caption row with id 0 but, unlike the other helpers, never preselects a single
        /// item.
        /// </summary>
        public static void GetSMSMemberGroupddl(ref DropDownList ddl, Query objQuery, string Caption)
        {
            DataTable dt = GetSMSMemberGroupDt(objQuery);

            if (!Caption.zIsNullOrEmpty())
            {
                DataRow dr = dt.NewRow();
                dr[CS.SMSMemberGroupId] = 0;
                dr[CS.SMSMemberGroupName] = Caption;
                dt.Rows.InsertAt(dr, 0);
            }

            ddl.DataSource = dt;
            ddl.DataValueField = CS.SMSMemberGroupId;
            ddl.DataTextField = CS.SMSMemberGroupName;
            ddl.DataBind();

        }
        public static DataTable GetSMSMemberDt(Query objQuery)
        {

            return DX.Select(objQuery, eSP.qry_SMSMember);
        }
        public static DataTable GetSMSGroupDetailMasterDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSGroupDetailMaster);
        }
        public static DataTable GetSMSGroupDetailDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSGroupDetail);
        }

        public static DataTable GetSMSTemplateDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSTemplate);
        }

        public static DataTable GetSMSLogDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSLog);
        }
        public static DataTable GetSMSLogCompactDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSLogCompact);
        }

        public static DataTable GetSMSAutoLogCompactDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSAutoLogCompact);
        }
        public static DataTable GetSMSAutoLogDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSAutoLog);
        }

        /// <summary>
        /// DataValueField chooses the value column, defaulting to SMSTemplateId. The caption row's
        /// 0 goes into whichever column is used, so the caption always carries value 0.
        /// </summary>
        public static void GetSMSTemplateddl(ref DropDownList ddl, Query objQuery, string Caption, string DataValueField)
        {

            DataTable dt = GetSMSTemplateDt(objQuery);
            if (!Caption.zIsNullOrEmpty())
            {
                DataRow dr = dt.NewRow();
                dr[DataValueField.zIsNullOrEmpty() ? CS.SMSTemplateId : DataValueField] = 0;
                dr[CS.TemplateName] = Caption;
                dt.Rows.InsertAt(dr, 0);
            }

            ddl.DataSource = dt;
            ddl.DataValueField = DataValueField.zIsNullOrEmpty() ? CS.SMSTemplateId : DataValueField;
            ddl.DataTextField = CS.TemplateName;
            ddl.DataBind();
            if (!Caption.zIsNullOrEmpty() && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }

        public static DataTable GetSMSResponseDt(SMSDeliveryResponse objSMSDeliveryResponse)
        {
            return DX.Select(objSMSDeliveryResponse);
        }

        /// <summary>
        /// Reduces delivery responses to distinct names; each name serves as both value and text.
        /// </summary>
        public static void GetSMSResponseddl(ref DropDownList ddl, SMSDeliveryResponse objSMSDeliveryResponse, string Caption)
        {
            DataTable dt = GetSMSResponseDt(objSMSDeliveryResponse);
            dt = dt.DefaultView.ToTable(true, new string[] { CS.DeliveryResponseName });
            if (!Caption.zIsNullOrEmpty())
            {
                DataRow dr = dt.NewRow();
                dr[CS.DeliveryResponseName] = Caption;
                dt.Rows.InsertAt(dr, 0);
            }

            ddl.DataSource = dt;
            ddl.DataValueField = CS.DeliveryResponseName;
            ddl.DataTextField = CS.DeliveryResponseName;
            ddl.DataBind();
            if (!Caption.zIsNullOrEmpty() && ddl.Items.Count == 2)
                ddl.SelectedIndex = 1;
        }

        public static DataTable GetSMSSubscriptionLogDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSSubscriptionLog);
        }

        /// <summary>
        /// The caption row is inserted before the distinct step, and ToTable keeps first
        /// occurrences, so the caption stays first. An event named exactly like the caption
        /// collapses into that row. No item is preselected.
        /// </summary>
        public static void GetSMSEventddl(ref DropDownList ddl, Query objQuery, string Caption)
        {

            DataTable dt = GetSMSClientEventDt(objQuery);
            if (!Caption.zIsNullOrEmpty())
            {
                DataRow dr = dt.NewRow();
                dr[CS.SMSEventName] = Caption;
                dt.Rows.InsertAt(dr, 0);
            }

            ddl.DataSource = new DataView(dt).ToTable(true, new string[] { CS.SMSEventName });
            ddl.DataValueField = CS.SMSEventName;
            ddl.DataTextField = CS.SMSEventName;
            ddl.DataBind();
        }
        public static DataTable GetSMSClientEventDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSClientEvent);
        }

        public static DataTable GetSMSFilesDt(Query objQuery)
        {
            return DX.Select(objQuery, eSP.qry_SMSFiles);
        }

        #region "Grid View Method(s)"

        /// <summary>
        /// Offers 25, 50, 100, 200 and, optionally, 0 shown as "All"; GetPageIndex treats 0 as "no
        /// paging". A missing RecordPerPage cookie gets 50 written to the response.
        /// </summary>
        public static void LoadDisplayPerPage(ref DropDownList ddlRecordPerPage, bool SetAllOption = true, bool IsSelectAll = false)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("RecordPerPage", typeof(int));
            dt.Columns.Add("RecordPerPageName", typeof(string));

            dt.Rows.Add(new object[] { "25", "25" });
            dt.Rows.Add(new object[] { "50", "50" });
            dt.Rows.Add(new object[] { "100", "100" });
            dt.Rows.Add(new object[] { "200", "200" });
            if (SetAllOption)
                dt.Rows.Add(new object[] { "0", "All" });

            ddlRecordPerPage.DataSource = dt;
            ddlRecordPerPage.DataValueField = "RecordPerPage";
            ddlRecordPerPage.DataTextField = "RecordPerPageName";
            ddlRecordPerPage.DataBind();
            if (HttpContext.Current.Request.Cookies[CS.RecordPerPage] == null)
                HttpContext.Current.Response.Cookies[CS.RecordPerPage].Value = "50";
            // Setting SelectedValue to a value not in the list throws ArgumentOutOfRangeException.
            // The empty catch then leaves the first item selected.
            try
            {
                ddlRecordPerPage.SelectedValue = IsSelectAll ? "0" : HttpContext.Current.Request.Cookies[CS.RecordPerPage].Value.ToString();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Moves PageIndex and sets the 1-based row range on objQuery. Example: 101 records at 25
        /// per page gives ceil(4.04) = 5 pages; page 3 maps to rows 51 to 75, and Next on page 5
        /// stays on 5.
        /// </summary>
        public static void GetPageIndex(ePageIndex ePageIndex, int RecordPerPage, ref int PageIndex, ref Query objQuery, ref TextBox txtCurrent, ref Label lblTotalRecord)
        {
            if (RecordPerPage != 0 && ePageIndex != ZALDENO.ePageIndex.AllPage)
            {
                try
                {
                    // The total is parsed from the label's text; a non-numeric label makes .Value
                    // throw, and the catch keeps PageIndex as it was.
                    int ToalRecordPage = (int)Math.Ceiling(lblTotalRecord.zToInt().Value / ((RecordPerPage * 1.0)));
                    // With 0 records the count is raised to 1, so Last and Custom still land on
                    // page 1.
                    if (ToalRecordPage == 0)
                        ToalRecordPage = 1;

                    if (ePageIndex == ZALDENO.ePageIndex.Last)
                        PageIndex = ToalRecordPage;
                    else if (ePageIndex == ZALDENO.ePageIndex.Next)
                    {
                        if (PageIndex < ToalRecordPage)
                            PageIndex += 1;
                    }
                    else if (ePageIndex == ZALDENO.ePageIndex.Prev && PageIndex > 1)
                        PageIndex -= 1;
                    else if (ePageIndex == ZALDENO.ePageIndex.Custom && txtCurrent.zIsNumber())
                    {
                        // A typed page is accepted only in the range 1 to the page count;
                        // out-of-range input leaves PageIndex unchanged.
                        if (txtCurrent.zToInt().Value <= ToalRecordPage)
                        {
                            if (txtCurrent.zToInt().Value >= 1)
                                PageIndex = txtCurrent.zToInt().Value;
                        }
                    }
                    else
                        PageIndex = 1;
                }
                catch
                {
                }

                // Runs even after a caught exception, so the range always follows the current
                // PageIndex.
                objQuery.FromRow = ((PageIndex - 1) * RecordPerPage) + 1;
                objQuery.ToRow = ((PageIndex) * RecordPerPage);
            }
            else
            {
                // With all rows requested, only PageIndex is reset; FromRow and ToRow on objQuery
                // are left as they were.
                PageIndex = 1;

            }


        }
        /// <summary>
        /// Same navigation as GetPageIndex but with no record total and no row range. Last jumps to
        /// 50000, typed pages are capped at 50000, and the all-rows case sets PageIndex to 0
        /// instead of 1.
        /// </summary>
        public static void GetPageIndexZoho(ePageIndex ePageIndex, int RecordPerPage, ref int PageIndex, ref TextBox txtGotoPageNo)
        {
            if (RecordPerPage != 0 && ePageIndex != ZALDENO.ePageIndex.AllPage)
            {
                try
                {
                    int ToalRecordPage = 50000;
                    if (ToalRecordPage == 0)
                        ToalRecordPage = 1;

                    if (ePageIndex == ZALDENO.ePageIndex.Last)
                        PageIndex = ToalRecordPage;
                    else if (ePageIndex == ZALDENO.ePageIndex.Next)
                    {
                        if (PageIndex < ToalRecordPage)
                            PageIndex += 1;
                    }
                    else if (ePageIndex == ZALDENO.ePageIndex.Prev && PageIndex > 1)
                        PageIndex -= 1;
                    else if (ePageIndex == ZALDENO.ePageIndex.Custom && txtGotoPageNo.zIsNumber())
                    {
                        if (txtGotoPageNo.zToInt().Value <= ToalRecordPage)
                        {
                            if (txtGotoPageNo.zToInt().Value >= 1)
                                PageIndex = txtGotoPageNo.zToInt().Value;
                        }
                    }
                    else
                        PageIndex = 1;
                }
                catch
                {
                }
            }
            else
            {
                PageIndex = 0;

            }


        }

        /// <summary>
        /// Page count is ceil(TotalRecord / TotalDisplay), or 1 when TotalDisplay is 0, the "All"
        /// setting. Example: 101 records at 25 give 5 pages and enable the navigation controls,
        /// which are disabled whenever there is only one page.
        /// </summary>
        public static string PageRecordString(int TotalRecord, int TotalDisplay, LinkButton lnkFirst, LinkButton lnkPrev, TextBox txtGotoPageNo, LinkButton lnkNext, LinkButton lnkLast)
        {
            int TotalPage = (int)(TotalDisplay == 0 ? 1 : Math.Ceiling(TotalRecord / ((TotalDisplay * 1.0f))));

            lnkNext.Enabled = lnkLast.Enabled = txtGotoPageNo.Enabled = lnkPrev.Enabled = lnkFirst.Enabled = TotalPage > 1;

            if (TotalRecord > 0)
                return "<b>" + TotalRecord + "</b> / <b>" + TotalPage + "</b>";

            else
                return "No Record";
        }
        #endregion "Grid View Method(s)"





        /// <summary>
        /// Returns dismissible alert markup; Error maps to the danger style and every other type to
        /// success. Message is inserted as it is, so it may carry markup.
        /// </summary>
        public static string ZMessage(string Message, eMsgType MsgType)
        {
            string strMsg = string.Empty;

            string Class = "success";

            if (MsgType == eMsgType.Error)
                Class = "danger";
            strMsg += "<div class='alert alert-" + Class + "'>";

            strMsg += "    <button type='button' class='close' data-dismiss='alert' aria-hidden='true'>×</button>";

            strMsg += Message;

            strMsg += "    </div>";

            return strMsg;

        }

        /// <summary>
        /// Shows the message for the default 3000 passed as DisplaySecond.
        /// </summary>
        public static void ZMessage(eMsgType MsgType, string Title, string Message)
        {
            ZMessage(MsgType, Title, Message, 3000);
        }

        /// <summary>
        /// Does nothing outside an HTTP request. Otherwise it registers a startup script that calls
        /// the page's AlertMsg function. Scripts are registered per type and key, so with the fixed
        /// key "OpenWindow" only the first message of a request is added.
        /// </summary>
        public static void ZMessage(eMsgType MsgType, string Title, string Message, int DisplaySecond)
        {
            if (HttpContext.Current != null)
            {
                // A value of 0 is replaced with 100000000 before being passed to AlertMsg.
                if (DisplaySecond == 0)
                    DisplaySecond = 100000000;


                string ClassName = "with-icon check-circle success";

                if (MsgType == eMsgType.Error)
                    ClassName = "with-icon times-circle danger";
                else if (MsgType == eMsgType.Info)
                    ClassName = "with-icon question-circle primary";
                else if (MsgType == eMsgType.Warning)
                    ClassName = "with-icon exclamation-circle warning";
                // Line breaks become </br> and apostrophes become spaces before the text is
                // JavaScript-encoded for the quoted script argument; an empty title falls back to
                // the enum name.
                Message = Message.Replace("\r\n", "</br>").Replace("\n", "</br>").Replace("'", " "); 
                Title = string.IsNullOrEmpty(Title) ? MsgType.ToString() : Title;
                Page objPage = HttpContext.Current.Handler as Page;
                ScriptManager.RegisterStartupScript(objPage, typeof(Page), "OpenWindow", "AlertMsg('" + HttpUtility.JavaScriptStringEncode(Title) + "'," + DisplaySecond + ",'" + HttpUtility.JavaScriptStringEncode(Message) + "','" + ClassName + "');", true);
            }
        }

        /// <summary>
        /// When a redirect follows, the message is stored in the session under "ZMessage" for the
        /// next page to show, with a display value of 10000. Without a redirect it is shown at once
        /// via the 3000 overload.
        /// </summary>
        public static void ZMessage(eMsgType MsgType, string Title, string Message, bool IsRedirecting)
        {
            if (HttpContext.Current != null)
            {
                if (IsRedirecting)
                {
                    int DisplaySecond = 10000;



                    string ClassName = "with-icon check-circle success";

                    if (MsgType == eMsgType.Error)
                        ClassName = "with-icon times-circle danger";
                    else if (MsgType == eMsgType.Info)
                        ClassName = "with-icon question-circle primary";
                    else if (MsgType == eMsgType.Warning)
                        ClassName = "with-icon exclamation-circle warning";
                    // Only "\n" is replaced here, and no JavaScript encoding is applied, because
                    // the text is stored rather than written into a script.
                    Message = Message.Replace("\n", "</br>").Replace("'", " "); Title = String.IsNullOrEmpty(Title) ? MsgType.ToString() : Title;




                    HttpContext.Current.Session["ZMessage"] = (new ZMessage() { MsgType = MsgType, Title = Title, Message = Message, DisplaySecond = DisplaySecond, Class = ClassName });
                }
                else
                    ZMessage(MsgType, Title, Message);
            }
        }

    }
}
