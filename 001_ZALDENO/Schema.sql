-- Schema of the tables 001_ZALDENO reads and writes: one table a model class (ModelAttribute table name,
-- ModelProperty column names) and the tables and columns its qry_ texts (Queries*.cs) name.
-- Plain T-SQL; the SQL Server stand-in (stubs/SqlServer) makes its database from this file.

CREATE TABLE Client
(
    ClientId             INT IDENTITY(1,1) PRIMARY KEY,
    BirthdayWish         NVARCHAR(MAX),
    ClientAddressId      INT,
    ClientName           NVARCHAR(255),
    DesignationId        INT,
    IsAdverticeClient    BIT,
    IsAutoEventWish      BIT,
    IsBooksClient        BIT,
    IsSMSClient          BIT,
    LastDisplayReport    DATETIME,
    MaxOrganization      INT,
    MobileNo             NVARCHAR(255),
    RemindNote           NVARCHAR(MAX),
    SMSProviderId        INT,
    SenderIdCount        INT,
    SuggestedProviderId  INT,
    eDefaultLanguage     INT,
    eDisplayReport       INT,
    eRouteType           INT,
    eStatus              INT,
    eTemplateRestriction INT,
    eUnicodeBirthdayWish INT,
    Email                NVARCHAR(255),
    IsZalnerioClient     BIT,
    ReminderDate         DATETIME
);

CREATE TABLE Logins
(
    LoginId  INT IDENTITY(1,1) PRIMARY KEY,
    ClientId INT,
    Password NVARCHAR(255),
    PwdSalt  NVARCHAR(255),
    Username NVARCHAR(255)
);

CREATE TABLE NameValue
(
    NameValueId INT IDENTITY(1,1) PRIMARY KEY,
    NameId      INT,
    ClientId    INT,
    Name        NVARCHAR(255),
    Value       NVARCHAR(MAX),
    OrgId       NVARCHAR(255)
);

CREATE TABLE BookNameValue
(
    BookNameValueId INT IDENTITY(1,1) PRIMARY KEY,
    BookNameId      INT,
    BookValue       NVARCHAR(MAX),
    BookValueId     NVARCHAR(MAX),
    ClientId        INT,
    OrgId           NVARCHAR(255)
);

CREATE TABLE Country
(
    CountryId    INT IDENTITY(1,1) PRIMARY KEY,
    CountryName  NVARCHAR(255),
    eStatus      INT,
    Description  NVARCHAR(MAX),
    CountryCode  NVARCHAR(255),
    CurrencyCode NVARCHAR(255)
);

CREATE TABLE State
(
    StateId   INT IDENTITY(1,1) PRIMARY KEY,
    CountryId INT,
    StateName NVARCHAR(255),
    eStatus   INT
);

CREATE TABLE City
(
    CityId   INT IDENTITY(1,1) PRIMARY KEY,
    CityName NVARCHAR(255),
    StateId  INT,
    eStatus  INT
);

CREATE TABLE Area
(
    AreaId   INT IDENTITY(1,1) PRIMARY KEY,
    AreaName NVARCHAR(255),
    CityId   INT,
    Pincode  INT,
    eStatus  INT
);

CREATE TABLE Address
(
    AddressId INT IDENTITY(1,1) PRIMARY KEY,
    Address1  NVARCHAR(255),
    Address2  NVARCHAR(255),
    Pincode   INT,
    CityId    INT,
    StateId   INT,
    CountryId INT,
    AreaId    INT,
    Latitude  FLOAT,
    Longitude FLOAT
);

CREATE TABLE ClientAuthority
(
    ClientAuthorityId INT IDENTITY(1,1) PRIMARY KEY,
    ClientId          INT,
    ExpiryDate        DATETIME,
    IsAllowAddEdit    BIT,
    IsAllowDelete     BIT,
    IsAllowView       BIT,
    eAuthority        INT
);

CREATE TABLE MailBox
(
    MailBoxId   INT IDENTITY(1,1) PRIMARY KEY,
    BCC         NVARCHAR(MAX),
    CC          NVARCHAR(MAX),
    Email       NVARCHAR(255),
    Host        NVARCHAR(255),
    IsUseSSL    BIT,
    ParentId    NVARCHAR(255),
    Password    NVARCHAR(255),
    Port        INT,
    UserName    NVARCHAR(255),
    eMailBoxFor INT
);

CREATE TABLE MailTemplate
(
    MailTemplateId INT IDENTITY(1,1) PRIMARY KEY,
    MailBody       NVARCHAR(MAX),
    MailSubject    NVARCHAR(255)
);

CREATE TABLE ReportTemplate
(
    ReportTemplateId INT IDENTITY(1,1) PRIMARY KEY,
    ClientId         INT,
    ReportName       NVARCHAR(255),
    ePage            INT,
    eStatus          INT
);

CREATE TABLE GridHelper
(
    GridHelperId       INT IDENTITY(1,1) PRIMARY KEY,
    BackColor          NVARCHAR(255),
    ClientId           INT,
    ColumnName         NVARCHAR(255),
    ColumnSrNo         INT,
    ColumnTitle        NVARCHAR(255),
    ColumnWidth        INT,
    Filter             NVARCHAR(255),
    FontColor          NVARCHAR(255),
    FontSize           DECIMAL(18,2),
    GroupSrNo          INT,
    HeaderRow          INT,
    IsPrintOnEachGroup INT,
    ReportTemplateId   INT,
    SortOrder          INT,
    TitleWidth         DECIMAL(18,2),
    eAlignment         INT,
    eFontStyle         INT,
    eGroup             INT,
    eGroupSummary      INT,
    eNewPageAfter      INT,
    ePage              INT,
    eShowColumn        INT,
    eSortDirection     INT,
    eSummary           INT,
    eSummaryTitle      INT
);

CREATE TABLE Notification
(
    NotificationId    INT IDENTITY(1,1) PRIMARY KEY,
    ClientId          INT,
    ComponantId       INT,
    InsertTime        DATETIME,
    NotificationText  NVARCHAR(MAX),
    eComponantType    INT,
    eNotificationType INT,
    eReadStatus       INT,
    eViewStatus       INT
);

CREATE TABLE SMSSubscription
(
    SMSSubscriptionId INT IDENTITY(1,1) PRIMARY KEY,
    ClientId          INT,
    EndDate           DATETIME,
    InsertClientId    INT,
    MaxSMS            INT,
    StartDate         DATETIME,
    UsedSMS           INT,
    eStatus           INT,
    AssignSMS         INT,
    CalculatedSMS     INT,
    ForwardSMS        INT,
    InsertTime        DATETIME,
    LastUpdateTime    DATETIME,
    PreviousSMS       INT,
    Remarks           NVARCHAR(MAX)
);

CREATE TABLE SMSSubscriptionLog
(
    SMSSubscriptionLogId INT IDENTITY(1,1) PRIMARY KEY,
    AssignSMS            INT,
    InsertClientId       INT,
    LogDate              DATETIME,
    Remark               NVARCHAR(MAX),
    SMSSubscriptionId    INT,
    eOperation           INT
);

CREATE TABLE SMSSubscriptionPaymentDetail
(
    SMSSubscriptionPaymentDetailId INT IDENTITY(1,1) PRIMARY KEY,
    DiscountAmount                 DECIMAL(18,2),
    IsPaymentReceive               BIT,
    IsShowTaxNo                    BIT,
    IsTaxAdded                     BIT,
    Remarks                        NVARCHAR(MAX),
    SMSRate                        DECIMAL(18,2),
    SMSSubscriptionId              INT,
    SubscriptionAmount             DECIMAL(18,2),
    SubscriptionDate               DATETIME,
    TaxAmount                      DECIMAL(18,2),
    TaxRate                        DECIMAL(18,2),
    TotalAmount                    DECIMAL(18,2)
);

CREATE TABLE SMSSubscriptionPaymentDetailLog
(
    SMSSubscriptionPaymentDetailLogId INT IDENTITY(1,1) PRIMARY KEY,
    DiscountAmount                    DECIMAL(18,2),
    InsertClientId                    INT,
    IsPaymentReceive                  BIT,
    IsShowTaxNo                       BIT,
    IsTaxAdded                        BIT,
    Remarks                           NVARCHAR(MAX),
    SMSRate                           DECIMAL(18,2),
    SMSSubscriptionId                 INT,
    SMSSubscriptionPaymentDetailId    INT,
    SubscriptionAmount                DECIMAL(18,2),
    SubscriptionDate                  DATETIME,
    TaxAmount                         DECIMAL(18,2),
    TaxRate                           DECIMAL(18,2),
    TotalAmount                       DECIMAL(18,2),
    eOperration                       INT
);

CREATE TABLE SMSProvider
(
    SMSProviderId         INT IDENTITY(1,1) PRIMARY KEY,
    APIKey                NVARCHAR(255),
    IsAutoApproveSenderId BIT,
    Password              NVARCHAR(255),
    ProviderCompany       INT,
    UserName              NVARCHAR(255),
    eStatus               INT,
    Email                 NVARCHAR(255),
    IsPromotional         BIT,
    IsTransactional       BIT,
    Remarks               NVARCHAR(MAX),
    SMSProviderName       NVARCHAR(255),
    Website               NVARCHAR(255)
);

CREATE TABLE SMSSenderName
(
    SMSSenderNameId INT IDENTITY(1,1) PRIMARY KEY,
    ClientId        INT,
    SMSProviderId   INT,
    SenderIdName    NVARCHAR(255),
    SenderIdPurpose NVARCHAR(255),
    eApprovalStatus INT,
    eStatus         INT
);

CREATE TABLE SMSDeliveryResponse
(
    SMSDeliveryResponseId INT IDENTITY(1,1) PRIMARY KEY,
    DeliveryResponseName  NVARCHAR(MAX),
    IsRefundable          BIT,
    SMSProviderId         INT
);

CREATE TABLE SMSLog
(
    SMSLogId           INT IDENTITY(1,1) PRIMARY KEY,
    ClientId           INT,
    DeliveryResponseId INT,
    InsertDate         DATETIME,
    IsUnicode          BIT,
    MessageId          NVARCHAR(255),
    MobileNo           NVARCHAR(255),
    Response           NVARCHAR(MAX),
    SMSDeduction       INT,
    SMSProviderId      INT,
    SMSSendTime        DATETIME,
    SMSText            NVARCHAR(MAX),
    ScheduleTime       DATETIME,
    SenderName         NVARCHAR(255),
    eRouteType         INT,
    eSMSDisplayType    INT,
    eSMSResponse       INT,
    eSMSSource         INT,
    eSMSStatus         INT
);

CREATE TABLE SMSAutoLog
(
    SMSAutoLogId       INT IDENTITY(1,1) PRIMARY KEY,
    ClientId           INT,
    DeliveryResponseId INT,
    EventId            INT,
    InsertDate         DATETIME,
    IsUnicode          BIT,
    MessageId          NVARCHAR(255),
    MobileNo           NVARCHAR(255),
    Response           NVARCHAR(MAX),
    SMSDeduction       INT,
    SMSProviderId      INT,
    SMSSendTime        DATETIME,
    SMSTemplateId      INT,
    SMSText            NVARCHAR(MAX),
    SenderName         NVARCHAR(255),
    eRouteType         INT,
    eSMSDisplayType    INT,
    eSMSResponse       INT,
    eSMSSource         INT,
    eSMSStatus         INT
);

CREATE TABLE SMSClientEvent
(
    SMSClientEventId INT IDENTITY(1,1) PRIMARY KEY,
    ClientId         INT,
    SMSDate          DATETIME,
    SMSEventName     NVARCHAR(255),
    SMSTemplateId    INT,
    eAutoWish        INT,
    eStatus          INT,
    eWishStatus      INT
);

CREATE TABLE SMSTemplate
(
    SMSTemplateId    INT IDENTITY(1,1) PRIMARY KEY,
    ClientId         INT,
    EventId          INT,
    FileExtention    NVARCHAR(255),
    SMSMemberGroupId INT,
    SMSText          NVARCHAR(MAX),
    TemplateName     NVARCHAR(255),
    eApprovalStatus  INT,
    eSMSLanguage     INT,
    eStatus          INT,
    eUnicode         INT
);

CREATE TABLE SMSMemberGroup
(
    SMSMemberGroupId   INT IDENTITY(1,1) PRIMARY KEY,
    ClientId           INT,
    IsAutoEventWish    BIT,
    SMSMemberGroupName NVARCHAR(255),
    eStatus            INT,
    eWishBirthday      INT
);

CREATE TABLE SMSMember
(
    SMSMemberId      INT IDENTITY(1,1) PRIMARY KEY,
    ClientId         INT,
    DOB              DATETIME,
    LastBirthdayWish DATETIME,
    MemberName       NVARCHAR(255),
    MobileNo         NVARCHAR(255),
    SMSMemberGroupId INT,
    eStatus          INT
);

CREATE TABLE SMSFiles
(
    FilesId       INT IDENTITY(1,1) PRIMARY KEY,
    ClientId      INT,
    FileExtention NVARCHAR(255),
    FileName      NVARCHAR(255),
    FileShortCode NVARCHAR(255),
    FileType      INT,
    UploadTime    DATETIME,
    ViewCount     INT,
    eStatus       INT
);

CREATE TABLE ZohoOrganization
(
    ZohoOrganizationId INT IDENTITY(1,1) PRIMARY KEY,
    ClientId           INT,
    OrgAddressId       INT,
    OrganizationId     NVARCHAR(255),
    OrganizationName   NVARCHAR(255)
);

CREATE TABLE ZohoContact
(
    ContactId      INT IDENTITY(1,1) PRIMARY KEY,
    ContactName    NVARCHAR(255),
    Email          NVARCHAR(255),
    OrganizationId NVARCHAR(255),
    ZohoContactId  NVARCHAR(255),
    eContactType   INT,
    eStatus        INT
);

CREATE TABLE ZohoItem
(
    ItemId         INT IDENTITY(1,1) PRIMARY KEY,
    ItemName       NVARCHAR(255),
    OrganizationId NVARCHAR(255),
    SKU            NVARCHAR(255),
    ZohoItemId     NVARCHAR(255),
    eStatus        INT
);

CREATE TABLE ZohoAuthToken
(
    AuthTokenId    INT IDENTITY(1,1) PRIMARY KEY,
    AuthToken      NVARCHAR(MAX),
    BooksAuthToken NVARCHAR(MAX),
    ClientId       INT,
    ClientSecret   NVARCHAR(MAX),
    GrantToken     NVARCHAR(MAX),
    RefreshToken   NVARCHAR(MAX),
    ZohoClientId   NVARCHAR(255),
    eZohoApp       INT
);

CREATE TABLE ZohoNotificationText
(
    ZohoNotificationId INT IDENTITY(1,1) PRIMARY KEY,
    NotificationText   NVARCHAR(MAX),
    OrganizationId     NVARCHAR(255),
    SentCount          INT,
    eModule            INT,
    eStatus            INT,
    eWhatsAppSendTo    BIGINT,
    TemplateName       NVARCHAR(255),
    eDownloadPDF       INT
);

CREATE TABLE ZohoWhatsAppMsg
(
    ZohoWhatsAppMsgId INT IDENTITY(1,1) PRIMARY KEY,
    ClientId          INT,
    InsertTime        DATETIME,
    LastUpdateTime    DATETIME,
    MobileNo          NVARCHAR(255),
    NotificationText  NVARCHAR(MAX),
    OrganizationId    NVARCHAR(255),
    TryCount          INT,
    ZPara             NVARCHAR(MAX),
    eDownloadPDF      INT,
    eWhatsAppStatus   INT,
    ModuleId          NVARCHAR(255),
    ScheduleTime      DATETIME,
    SentTime          DATETIME,
    WAGroupIdOrName   NVARCHAR(255),
    eModule           INT
);

CREATE TABLE ChequeSetting
(
    ChequeSettingId INT IDENTITY(1,1) PRIMARY KEY,
    AmountLeft      INT,
    AmountTop       INT,
    AmountWordLeft  INT,
    AmountWordTop   INT,
    BearerLeft      INT,
    BearerPrint     INT,
    BearerTop       INT,
    BoxHeight       INT,
    BoxWidth        INT,
    ClientId        INT,
    DateFormat      NVARCHAR(255),
    DateLeft        INT,
    DateSpacing     INT,
    DateTop         INT,
    IsDefault       INT,
    IsHorizontal    INT,
    OtherLeft       INT,
    OtherPrint      INT,
    OtherTop        INT,
    PayeeLeft       INT,
    PayeeTop        INT,
    SettingName     NVARCHAR(255),
    TypeLeft        INT,
    TypeTop         INT,
    eStatus         INT
);

CREATE TABLE ConfigApprovals
(
    ConfigApprovalsId INT IDENTITY(1,1) PRIMARY KEY,
    OrganizationId    NVARCHAR(255),
    eFeature          INT,
    eStatus           INT
);

CREATE TABLE ApprovalLog
(
    ApprovalLogId    INT IDENTITY(1,1) PRIMARY KEY,
    ClientId         INT,
    FeatureId        INT,
    LogTime          DATETIME,
    ModuleId         NVARCHAR(255),
    Note             NVARCHAR(MAX),
    OrganizationId   NVARCHAR(255),
    eFeature         INT,
    eModule          INT,
    eZApprovalStatus INT
);

CREATE TABLE Contacts
(
    ContactId    INT IDENTITY(1,1) PRIMARY KEY,
    ContactName  NVARCHAR(255),
    ContactText  NVARCHAR(MAX),
    ParentId     INT,
    eContactType INT,
    eParentType  INT
);

CREATE TABLE Display
(
    DisplayId INT IDENTITY(1,1) PRIMARY KEY,
    DisplayNo INT
);

CREATE TABLE EwayBillLog
(
    EwayBillLogId       INT IDENTITY(1,1) PRIMARY KEY,
    ClientEmail         NVARCHAR(255),
    EwayBillNo          NVARCHAR(255),
    FilePath            NVARCHAR(MAX),
    GSTIN               NVARCHAR(255),
    InsertTime          DATETIME,
    OrganizationId      NVARCHAR(255),
    PrinteWayBillPageNo NVARCHAR(255),
    Response            NVARCHAR(MAX)
);

CREATE TABLE EwayBillSubscription
(
    EwayBillSubscriptionId INT IDENTITY(1,1) PRIMARY KEY,
    AssignBalance          INT,
    EndDate                DATETIME,
    InsertTime             DATETIME,
    InsertUserId           INT,
    LastUpdateTime         DATETIME,
    LastUpdateUserId       INT,
    OrganizationId         NVARCHAR(255),
    Remarks                NVARCHAR(MAX),
    StartDate              DATETIME,
    TotalAmount            DECIMAL(18,2),
    UsedBalance            INT,
    eStatus                INT
);

CREATE TABLE QCColumn
(
    QCColumnId       INT IDENTITY(1,1) PRIMARY KEY,
    ColumnName       NVARCHAR(255),
    LineItemId       NVARCHAR(255),
    ModuleId         NVARCHAR(255),
    QCColumnHeaderId INT,
    QCRowId          INT,
    eModule          INT
);

CREATE TABLE QCColumnHeader
(
    QCColumnHeaderId INT IDENTITY(1,1) PRIMARY KEY,
    QCHeaderId       INT
);

CREATE TABLE QCHeader
(
    QCHeaderId INT IDENTITY(1,1) PRIMARY KEY,
    HeaderSrNo INT,
    QCReportId INT
);

CREATE TABLE QCParagraph
(
    QCParagraphId  INT IDENTITY(1,1) PRIMARY KEY,
    LineItemId     NVARCHAR(255),
    ModuleId       NVARCHAR(255),
    ParagraphValue NVARCHAR(MAX),
    QCHeaderId     INT,
    eModule        INT
);

CREATE TABLE QCReport
(
    QCReportId     INT IDENTITY(1,1) PRIMARY KEY,
    OrganizationId NVARCHAR(255)
);

CREATE TABLE SMSGroupDetail
(
    SMSGroupDetailId       INT IDENTITY(1,1) PRIMARY KEY,
    DetailInfo             NVARCHAR(MAX),
    SMSGroupDetailMasterId INT,
    SMSMemberId            INT
);

CREATE TABLE SMSGroupDetailMaster
(
    SMSGroupDetailMasterId INT IDENTITY(1,1) PRIMARY KEY,
    ClientId               INT,
    DetailName             NVARCHAR(MAX),
    SMSMemberGroupId       INT,
    SerialNo               INT,
    eStatus                INT
);

CREATE TABLE SMSPurchase
(
    SMSPurchaseId     INT IDENTITY(1,1) PRIMARY KEY,
    BasicAmount       DECIMAL(18,2),
    BillFileExtention NVARCHAR(255),
    NetAmount         DECIMAL(18,2),
    PurchaseDate      DATETIME,
    PurchaseNote      NVARCHAR(MAX),
    Quantity          INT,
    SMSProviderId     INT,
    TaxAmount         DECIMAL(18,2),
    eRouteType        INT,
    eStatus           INT
);

CREATE TABLE Template
(
    TemplateId INT IDENTITY(1,1) PRIMARY KEY,
    ClientId   INT,
    eStatus    INT
);

CREATE TABLE ZohoItemGroup
(
    ItemGroupId INT IDENTITY(1,1) PRIMARY KEY,
    GroupName   NVARCHAR(255),
    ProfitPerc  DECIMAL(18,2)
);

CREATE TABLE ZohoRFQ
(
    RFQId                   INT IDENTITY(1,1) PRIMARY KEY,
    ApprovedMailTemplateId  INT,
    ClientId                INT,
    ModuleId                NVARCHAR(255),
    OrganizationId          NVARCHAR(255),
    PurchaseNote            NVARCHAR(MAX),
    RFQDate                 DATETIME,
    RFQNumber               NVARCHAR(255),
    RequestMailTemplateId   INT,
    SalesNote               NVARCHAR(MAX),
    SubmittedMailTemplateId INT,
    eModule                 INT,
    eStatus                 INT
);

CREATE TABLE ZohoRFQItem
(
    RFQItemId             INT IDENTITY(1,1) PRIMARY KEY,
    DeliveryDate          DATETIME,
    ItemAdditionalDetails NVARCHAR(MAX),
    ItemDescription       NVARCHAR(MAX),
    ItemGroupId           INT,
    ItemMake              NVARCHAR(255),
    ItemModelNo           NVARCHAR(255),
    ItemPartNo            NVARCHAR(255),
    RFQId                 INT
);

CREATE TABLE ZohoRFQItemVendor
(
    RFQItemVendorId INT IDENTITY(1,1) PRIMARY KEY,
    RFQItemId       INT,
    VendorRate      DECIMAL(18,2),
    eAccepted       INT,
    eVendorResponse INT
);

CREATE TABLE TimeSchedule
(
    TimeScheduleId INT IDENTITY(1,1) PRIMARY KEY,
    ClientId       INT,
    FromTime       DATETIME,
    ToTime         DATETIME
);
