/*
 * Gathers in one flat object every filter value the qry_ texts can take, so a caller sets only the
 * properties a given text names and leaves the rest null. Every property is nullable, either a
 * string or a Nullable<T>, so an unset filter cannot be told apart from a deliberate null. Since
 * DX matches by name, one instance can feed any text. An instance reused for a second text still
 * binds the values set for the first wherever the names match.
 */
using System;

namespace ZALDENO
{
    /// <summary>
    /// Filter values for the qry_ texts of Queries (DX.Select(new Query{...}, eSP.qry_X)). DX binds
    /// each @Name of the text to the property of exactly that name; a property left null is sent
    /// as DBNull, which turns that filter off in the texts ("@Name IS NULL OR ...").
    /// </summary>
    public class Query
    {
        public decimal? Amount { get; set; }

        public int? AreaId { get; set; }

        public string AreaName { get; set; }

        public int? CFacilityDataId { get; set; }

        public int? CFacilityId { get; set; }

        public int? ChequeBookId { get; set; }

        public string ChequeBookName { get; set; }

        public DateTime? ChequeDate { get; set; }

        public int? ChequeLeafId { get; set; }

        public string ChequeNumber { get; set; }

        public int? ChequeSettingId { get; set; }

        public int? CityId { get; set; }

        public string CityName { get; set; }

        public int? ClientId { get; set; }

        /// <summary>
        /// The ...In members are strings, unlike the int? of their single-value twins, so several
        /// ids reach a text as one text parameter. Its format must match what that text expects.
        /// </summary>
        public string ClientIdIn { get; set; }

        /// <summary>
        /// ClientIdNot is its own parameter beside ClientId, so a text can bind both in one call,
        /// and setting one leaves the other null.
        /// </summary>
        public int? ClientIdNot { get; set; }

        /// <summary>
        /// The ...Like members are bound exactly as the caller set them; this class adds no
        /// wildcard, trimming or case change.
        /// </summary>
        public string ClientNameLike { get; set; }

        public int? ComponantId { get; set; }

        public int? ContactId { get; set; }

        public string ContactIdIn { get; set; }

        public string ContactName { get; set; }

        public string ContactNameLike { get; set; }

        public string ContactText { get; set; }

        public string ContactTextLike { get; set; }

        public int? CountryId { get; set; }

        public string CountryName { get; set; }

        public int? CPTemplateDetailId { get; set; }

        public int? CPTemplateId { get; set; }

        /// <summary>
        /// DateTime? values keep their time of day, because nothing here strips it, so a date set
        /// with a time binds that time too.
        /// </summary>
        public DateTime? Date { get; set; }

        public string DeliveryResponseName { get; set; }

        public string Description { get; set; }

        public int? DesignationId { get; set; }

        public string DetailName { get; set; }

        public string DetailNameLike { get; set; }

        /// <summary>
        /// The e... members are int? and not enum types, so a caller casts the enum member to int.
        /// For example 0 is a real value and is bound, while null sends DBNull.
        /// </summary>
        public int? eAccepted { get; set; }

        public int? eApprovalStatus { get; set; }

        public int? eApproveStatus { get; set; }

        public int? eAutoWish { get; set; }

        public int? eChequeStatus { get; set; }

        public int? eChequeStatusNot { get; set; }

        public int? eComponantType { get; set; }

        public int? eContactType { get; set; }

        public int? eDefaultLanguage { get; set; }

        public int? eFeature { get; set; }

        public int? eIssueType { get; set; }

        public int? eMailTemplateFor { get; set; }

        public int? eModule { get; set; }

        public int? eNotificationType { get; set; }

        public string eNotificationTypeIn { get; set; }

        public int? eParentType { get; set; }

        public int? ePOStatus { get; set; }

        public int? eProcessStatus { get; set; }

        public string eReadStatusIn { get; set; }

        public int? eRouteType { get; set; }

        public int? eSMSLanguage { get; set; }

        public int? eSMSResponse { get; set; }

        public int? eSMSSource { get; set; }

        public int? eSMSStatus { get; set; }

        public int? eStatus { get; set; }

        public int? eStatusNot { get; set; }

        public int? eTemplate { get; set; }

        public int? eTemplateRestriction { get; set; }

        public int? eUnicode { get; set; }

        public int? eVendorResponse { get; set; }

        public int? EventId { get; set; }

        public string EventIdIn { get; set; }

        public int? eViewStatus { get; set; }

        public string eViewStatusIn { get; set; }

        public int? EwayBillLogId { get; set; }

        public int? EwayBillSubscriptionId { get; set; }

        public int? eWhatsAppStatus { get; set; }

        public int? eWhatsAppStatusNot { get; set; }

        /// <summary>
        /// This is text, unlike eWhatsAppStatusNot which is int?, so several status codes travel
        /// together in one string.
        /// </summary>
        public string eWhatsAppStatusNotIn { get; set; }

        public int? eWishStatus { get; set; }

        public string FacilityName { get; set; }

        public int? FeatureId { get; set; }

        public string FileName { get; set; }

        public string FileNameLike { get; set; }

        public string FileShortCode { get; set; }

        public int? FilesId { get; set; }

        public DateTime? FromChequeDate { get; set; }

        public string FromChequeNumber { get; set; }

        /// <summary>
        /// Each From/To pair is two separate parameters. For example, FromDate set with ToDate left
        /// null binds only the lower bound and sends the upper one as DBNull. Nothing here checks
        /// that From comes before To.
        /// </summary>
        public DateTime? FromDate { get; set; }

        public DateTime? FromReminderDate { get; set; }

        /// <summary>
        /// FromRow and ToRow are bound as given. This class sets no default page and checks neither
        /// that they are positive nor that FromRow is not above ToRow.
        /// </summary>
        public int? FromRow { get; set; }

        public DateTime? FromScheduleTime { get; set; }

        public DateTime? FromSentTime { get; set; }

        public DateTime? FromTime { get; set; }

        public string GroupName { get; set; }

        public int? HeaderSrNo { get; set; }

        public int? InwardId { get; set; }

        public string InwardIdIn { get; set; }

        public int? InwardItemId { get; set; }

        public int? InwardReturnId { get; set; }

        /// <summary>
        /// The Is... members are bool?, which gives three states: null sends DBNull, while false is
        /// a bound value and not the same as leaving the filter unset.
        /// </summary>
        public bool? IsAdverticeClient { get; set; }

        public bool? IsAutoApproveSenderId { get; set; }

        public bool? IsAutoEventWish { get; set; }

        public bool? IsBooksClient { get; set; }

        public bool? IsDefault { get; set; }

        public bool? IsEven { get; set; }

        public bool? IsEventTemplate { get; set; }

        public bool? IsNotify { get; set; }

        public bool? IsPendingReturn { get; set; }

        public bool? IsPromotional { get; set; }

        public bool? IsSchedule { get; set; }

        public bool? IsSMSClient { get; set; }

        public int? IssueId { get; set; }

        public string IssueIdIn { get; set; }

        public int? IssueItemId { get; set; }

        public int? IssueReturnId { get; set; }

        public bool? IsTransactional { get; set; }

        public bool? IsUnicode { get; set; }

        public bool? IsZalnerioClient { get; set; }

        public int? ItemGroupId { get; set; }

        public int? ItemId { get; set; }

        public string ItemIdIn { get; set; }

        /// <summary>
        /// Limit has no default here; left null it goes as DBNull and not as some row count.
        /// </summary>
        public int? Limit { get; set; }

        public string LineItemId { get; set; }

        public int? LoadingSlipId { get; set; }

        public string LoadingSlipNo { get; set; }

        public int? MailTemplateId { get; set; }

        public int? MainPropertyId { get; set; }

        public int? MasterChaque { get; set; }

        public string MasterSearch { get; set; }

        public string MemberName { get; set; }

        public string MemberNameLike { get; set; }

        public string MobileNo { get; set; }

        public string MobileNoIn { get; set; }

        /// <summary>
        /// ModuleId is a string although most ...Id members are int?, so ids that arrive as text
        /// need no conversion before they are set.
        /// </summary>
        public string ModuleId { get; set; }

        public string ModuleIdIn { get; set; }

        public int? Modulo { get; set; }

        public int? NotificationId { get; set; }

        public string NotificationText { get; set; }

        /// <summary>
        /// OrganizationId and the Zoho... ids are strings, matching the string OrganizationId and
        /// ZohoContactId columns of the Zoho models, so values read from those models can be copied
        /// across unchanged.
        /// </summary>
        public string OrganizationId { get; set; }

        public string OrganizationIdIn { get; set; }

        public int? ParentId { get; set; }

        public string PayeeName { get; set; }

        public int? Pincode { get; set; }

        public int? PrintEwayBillDeduction { get; set; }

        public int? ProductPropertyId { get; set; }

        public string PropertyName { get; set; }

        public int? PropertyValueId { get; set; }

        public int? ProviderCompany { get; set; }

        public string PurchaseReceiveId { get; set; }

        public string PurchaseReceiveItemId { get; set; }

        public int? QCColumnHeaderId { get; set; }

        public int? QCColumnId { get; set; }

        public int? QCHeaderId { get; set; }

        public int? QCParagraphId { get; set; }

        public int? QCReportId { get; set; }

        public int? QCRowId { get; set; }

        public int? QCTemplateGroupId { get; set; }

        public string QuotationId { get; set; }

        public string ReportName { get; set; }

        public int? RFQId { get; set; }

        public string RFQIdIn { get; set; }

        public int? RFQItemId { get; set; }

        public string RFQItemIdIn { get; set; }

        public int? RFQItemVendorId { get; set; }

        public int? RFQNumber { get; set; }

        public string SalesOrderId { get; set; }

        public int? SenderIdCount { get; set; }

        public string SenderIdName { get; set; }

        public string SenderIdNameLike { get; set; }

        public int? SerialNo { get; set; }

        public string SettingName { get; set; }

        public int? SMSAutoLogId { get; set; }

        public string SMSAutoLogIdIn { get; set; }

        public int? SMSClientEventId { get; set; }

        public DateTime? SMSDate { get; set; }

        public int? SMSDeduction { get; set; }

        public int? SMSDeliveryResponseId { get; set; }

        public string SMSEventName { get; set; }

        public string SMSEventNameLike { get; set; }

        public int? SMSGroupDetailid { get; set; }

        public int? SMSGroupDetailMasterId { get; set; }

        public int? SMSLogId { get; set; }

        public string SMSLogIdIn { get; set; }

        public int? SMSMemberGroupId { get; set; }

        public string SMSMemberGroupIdIn { get; set; }

        public string SMSMemberGroupName { get; set; }

        public string SMSMemberGroupNameLike { get; set; }

        public int? SMSMemberId { get; set; }

        public int? SMSProviderId { get; set; }

        public string SMSProviderName { get; set; }

        public string SMSProviderNameLike { get; set; }

        public int? SMSPurchaseId { get; set; }

        public int? SMSSenderNameId { get; set; }

        public int? SMSSubscriptionId { get; set; }

        public int? SMSSubscriptionLogId { get; set; }

        /// <summary>
        /// This has the same name and the same int? type as the SMSSubscriptionPaymentDetail key,
        /// so a row's key can be copied straight in to filter by it.
        /// </summary>
        public int? SMSSubscriptionPaymentDetailId { get; set; }

        public int? SMSTemplateId { get; set; }

        public int? StateId { get; set; }

        public string StateName { get; set; }

        public int? SuggestedProviderId { get; set; }

        public string TemplateName { get; set; }

        public string TemplateNameLike { get; set; }

        public DateTime? ToChequeDate { get; set; }

        public string ToChequeNumber { get; set; }

        public DateTime? ToDate { get; set; }

        /// <summary>
        /// TodayTime holds whatever the caller sets. This class does not fill in the current time,
        /// so left null it is sent as DBNull.
        /// </summary>
        public DateTime? TodayTime { get; set; }

        public DateTime? ToReminderDate { get; set; }

        public int? ToRow { get; set; }

        public DateTime? ToScheduleTime { get; set; }

        public DateTime? ToSentTime { get; set; }

        public DateTime? ToTime { get; set; }

        public string Username { get; set; }

        public string ZohoBillId { get; set; }

        public string ZohoContactId { get; set; }

        public string ZohoContactIdIn { get; set; }

        public string ZohoCustomFieldId { get; set; }

        public int? ZohoExcelTemplateId { get; set; }

        public int? ZohoExcelTemplateIdNot { get; set; }

        public int? ZohoNotificationId { get; set; }

        public int? ZohoOrganizationId { get; set; }

        public int? ZohoRFQItemCFId { get; set; }

        /// <summary>
        /// This has the same name and int? type as the ZohoWhatsAppMsg and ZohoWhatsAppMsgLog ids,
        /// so an id taken from a log row can be set here directly.
        /// </summary>
        public int? ZohoWhatsAppMsgId { get; set; }
    }
}
