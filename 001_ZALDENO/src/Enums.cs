using System.ComponentModel;

namespace ZALDENO
{
    // Enums of ZALDENO. Values that the SQL texts (Queries*.cs) or the callers fix are noted at the
    // enum; the others only need to be distinct. Where two names stand for one thing they share one
    // value, and the name .NET/Mono gives back from ToString() for that value is the one noted.

    #region Zoho

    /// <summary>
    /// Zoho product of a token or request; the number is sent to the product web service (CF=1/2)
    /// and stored in ZohoAuthToken.eZohoApp. DALTATRA's SysConfig default SysZohoApp "1" is Books.
    /// Books, ZBooks and books (002_DALTATRA) are ZohoBooks, invoices is ZohoInvoices; ToString()
    /// gives ZohoBooks and ZohoInvoices.
    /// </summary>
    public enum eZohoApp
    {
        [Description("Zoho Books")]
        Books = 1,
        [Description("Zoho Books")]
        ZBooks = 1,
        [Description("Zoho Books")]
        ZohoBooks = 1,
        [Description("Zoho Books")]
        books = 1,
        [Description("Zoho Invoice")]
        ZohoInvoices = 2,
        [Description("Zoho Invoice")]
        invoices = 2,
        [Description("Zoho Inventory")]
        ZohoInventory = 3,
        [Description("Zoho CRM")]
        ZohoCRM = 4,
        [Description("Zoho Analytics")]
        ZohoAnalytics = 5,
        /// <summary>Analytics API v2; tokens are those of ZohoAnalytics.</summary>
        [Description("Zoho Analytics")]
        ZohoAnalyticsV2 = 6,
        [Description("Zoho Cliq")]
        ZohoCliq = 7,
        [Description("Zoho People")]
        ZohoPeople = 8,
        [Description("Zoho WorkDrive")]
        ZohoWorkDrive = 9,
        [Description("Zoho Expense")]
        ZohoExpenses = 10
    }

    /// <summary>
    /// Zoho module. The lower-case names are the Zoho Books API module paths (ZU.GetZOHOLinkURL).
    /// Numbers 1-18 as in Queries.15 (qry ZohoRFQ); 0 = not applicable (ApprovalLog default).
    /// DescriptionWithValue: Description = caption, Value = Zoho entity (Value + "_number" is the
    /// document number field, also the custom field entity), Value2 = placeholder prefix
    /// (##Prefix_field##, as in ZU.GetDefaultNotificationText).
    /// </summary>
    public enum eModule
    {
        [DescriptionWithValue("N/A", "", "")]
        N_A = 0,
        [DescriptionWithValue("Invoice", "invoice", "Inv")]
        invoices = 1,
        [DescriptionWithValue("Sales Order", "salesorder", "SO")]
        salesorders = 2,
        [DescriptionWithValue("Customer", "contact", "CU")]
        customer = 3,
        [DescriptionWithValue("Item", "item", "Item")]
        items = 4,
        [DescriptionWithValue("Credit Note", "creditnote", "CN")]
        creditnotes = 5,
        [DescriptionWithValue("Debit Note", "vendor_credit", "VC")]
        vendorcredits = 6,
        [DescriptionWithValue("Payment Received", "customer_payment", "Rec")]
        paymentsreceived = 7,
        [DescriptionWithValue("Purchase Order", "purchaseorder", "PO")]
        purchaseorders = 8,
        [DescriptionWithValue("Payment Made", "vendor_payment", "Pay")]
        paymentsmade = 9,
        [DescriptionWithValue("Bills", "bill", "Bill")]
        bills = 10,
        [DescriptionWithValue("Packages", "package", "Pkg")]
        packages = 11,
        [DescriptionWithValue("Transfer Orders", "transfer_order", "TO")]
        transferorders = 12,
        [DescriptionWithValue("Estimate", "estimate", "Est")]
        quotes = 13,
        [DescriptionWithValue("Vendors", "contact", "VE")]
        vendors = 14,
        [DescriptionWithValue("Contact", "contact", "Con")]
        contacts = 15,
        [DescriptionWithValue("Expense", "expense", "Exp")]
        expenses = 16,
        [DescriptionWithValue("Batches", "batch", "Batch")]
        batches = 17,
        [DescriptionWithValue("Picklist", "picklist", "PL")]
        picklists = 18,
        [DescriptionWithValue("Delivery Challan", "deliverychallan", "DC")]
        deliverychallans = 19,
        [DescriptionWithValue("Banner", "", "")]
        Banner = 20,
        [DescriptionWithValue("Client Advertisement", "", "")]
        ClientAdvertice = 21,
        [DescriptionWithValue("Client Banners", "", "")]
        ClientBanners = 22,
        [DescriptionWithValue("College Advertisement", "", "")]
        CollegeAdvertice = 23,
        [DescriptionWithValue("File", "", "")]
        File = 24,
        [DescriptionWithValue("Organization Advertisement", "", "")]
        OrganizationAdvertice = 25,
        [DescriptionWithValue("Organization Banners", "", "")]
        OrganizationBanners = 26
    }

    /// <summary>Zoho Analytics v2 API module paths (ToString() is sent as ModuleName).</summary>
    public enum eZAModuleName
    {
        reportdata = 1,
        bulkdata = 2,
        datasources = 3,
        rows = 4
    }

    /// <summary>Status names for ZU.ChangeStatus; the Description is the API status name.</summary>
    public enum eZohoStatus
    {
    }

    /// <summary>Approval actions for ZU.ChangeApprovalStatus (the Description, lower case, is the API action).</summary>
    public enum eZohoApprovalStatus
    {
        [Description("Submit")]
        Submit = 1,
        [Description("Approve")]
        Approve = 2
    }

    /// <summary>Approval state stored in ApprovalLog.eZApprovalStatus (1 Draft, 2 Pending, 3 Approved).</summary>
    public enum eZApprovalStatus
    {
        Draft = 1,
        Approved = 3
    }

    /// <summary>Approval feature stored in ApprovalLog/ConfigApprovals.eFeature.</summary>
    public enum eFeature
    {
    }

    /// <summary>Zoho contact type; ToString() is sent as contact_type.</summary>
    public enum eContactType
    {
        customer = 1,
        vendor = 2
    }

    /// <summary>Whom a WhatsApp notification goes to (ZohoNotificationText.eWhatsAppSendTo).</summary>
    public enum WhatsAppSendTo
    {
        Customer = 1,
        Vendor = 2
    }

    /// <summary>
    /// State of a WhatsApp message (ZohoWhatsAppMsg.eWhatsAppStatus); 1 = pending, as the queries
    /// in Queries.17 pick the messages to send.
    /// </summary>
    public enum eWhatsAppStatus
    {
        [Description("Pending")]
        Pending = 1,
        [Description("Sent")]
        SentSuccess = 2,
        [Description("Failed")]
        SentFail = 3,
        [Description("Skipped")]
        Skip = 4,
        [Description("Inactive")]
        UnActive = 5
    }

    /// <summary>Books items grouped by a custom view (ZU.GetItemCustomView).</summary>
    public enum eItemCustomView
    {
        GroupNumberAssigned = 1,
        NoSKUGenerated = 2
    }

    /// <summary>Books customers custom view (ZU.GetCustomerCustomView).</summary>
    public enum eCustomerCustomView
    {
        ReceivableCustomer = 1
    }

    /// <summary>Books sales orders custom view (ZU.GetSalesOrderCustomView).</summary>
    public enum eSalesOrderCustomView
    {
        OpenOrPartiallyInvoiced = 1
    }

    /// <summary>
    /// Zoho organization ids of clients with their own rules (compared as text with OrgId, ZU.9).
    /// The organization's id is not known here; 0 matches no organization.
    /// </summary>
    public enum eClientOrgId
    {
        MeltezaPipesAndFittingsPvtLtd = 0
    }

    /// <summary>Keys of BookNameValue.BookNameId (per organization settings).</summary>
    public enum eBookNameValue
    {
        ItemAccountId = 1
    }

    #endregion

    #region Status and flags

    /// <summary>Row status (eStatus columns): 1 = active, as the queries test; Delete and Deleted are one.</summary>
    public enum eStatus
    {
        Active = 1,
        Delete = 3,
        Deleted = 3
    }

    /// <summary>Row status of Zoho tables and clients (same numbers as eStatus).</summary>
    public enum DbStatus
    {
        Active = 1,
        Delete = 3
    }

    /// <summary>Active flag (eStatus = 1).</summary>
    public enum eActive
    {
        Active = 1,
        Yes = 1
    }

    /// <summary>Yes/No flag, Yes = 1, No = 2 (as the static Yes/No in BU.10).</summary>
    public enum eBoolean
    {
        Yes = 1
    }

    /// <summary>Yes/No flag (eAutoWish: 1 ON, 2 OFF, Queries.4).</summary>
    public enum eYN
    {
        YES = 1,
        NO = 2
    }

    /// <summary>Data type of a custom field or item parameter (eFieldDataType, numbers as in Queries.15).</summary>
    public enum eFieldDataType
    {
        [Description("Text Box (Single Line)")]
        String_ = 1,
        [Description("Email")]
        Email = 2,
        [Description("URL")]
        URL = 3,
        [Description("Phone")]
        Phone = 4,
        [Description("Number")]
        Number = 5,
        [Description("Decimal")]
        Decimal_ = 6,
        [Description("Amount")]
        Amount = 7,
        [Description("Percentage")]
        Percent = 8,
        [Description("Date")]
        Date = 9,
        [Description("Dropdown")]
        dropdown = 12,
        [Description("Text Box (Multi-line)")]
        Multiline = 15,
        [Description("Attachment")]
        attachment = 16,
        [Description("Text Box (Comma Separate)")]
        CommaSeparate = 17
    }

    /// <summary>Yes/No answer of a vendor (eAccepted: 1 Yes, 2 No, Queries.15).</summary>
    public enum eResponsePara
    {
        Yes = 1
    }

    /// <summary>Operation logged by DX (eOperation).</summary>
    public enum eCRUD
    {
        Insert = 1,
        Update = 2
    }

    /// <summary>
    /// What a list built from an enum is for (BU.GetEnumDt, ZU.Set*ddl): Search adds an "--All X--"
    /// row with Id 0, Select a "--Select X--" row. 002_DALTATRA's Filter lists everything with an
    /// all row (Id 0 = no filter, FrmWAViewLog), so Filter is Search.
    /// </summary>
    public enum eUsePurpuse
    {
        Filter = 1,
        Search = 1,
        Select = 2,
        OnlyEnum = 3
    }

    /// <summary>Approval of SMS sender ids, templates and events (1 Pending, 2 Approved, Queries.11).</summary>
    public enum eApproveStatus
    {
        Pending = 1,
        Approve = 2
    }

    /// <summary>Approval status (1 Pending, 2 Approved, Queries.11).</summary>
    public enum eApprovalStatus
    {
        Pending = 1,
        Approved = 2
    }

    /// <summary>Auto-wish state of an SMS client event.</summary>
    public enum eWishStatus
    {
        Pending = 1,
        WishSent = 2
    }

    /// <summary>Vendor's answer to an RFQ (1 Refused, 2 Accepted, 3 Attempt Later, Queries.15).</summary>
    public enum eVendorResponse
    {
        Refused = 1,
        Accepted = 2,
        AttemptLater = 3
    }

    #endregion

    #region Clients, users and notifications

    /// <summary>Client.DesignationId (1 Admin, 2 Client, Queries.cs).</summary>
    public enum eDesignation
    {
        Admin = 1,
        Client = 2,
        MasterUser = 3
    }

    /// <summary>Client.DesignationId (1 Admin).</summary>
    public enum eDesignationType
    {
        Admin = 1
    }

    /// <summary>Client.DesignationId (1 Admin).</summary>
    public enum eUserRights
    {
        Admin = 1
    }

    /// <summary>Client.eDisplayReport.</summary>
    public enum eDisplayReport
    {
        On = 1
    }

    /// <summary>
    /// Rights of a client (ClientAuthority.eAuthority). The SMS rights are 1-8, as
    /// BU.CheckPageAuthority records them; the WhatsApp right is 301 (Queries.17), and
    /// WhatsAppIntegration is the same right as BooksWhatsApp (ZU.4 reads the rows of one and
    /// checks the other). Description = caption in the authority list.
    /// </summary>
    public enum eAuthority
    {
        [Description("Compose SMS")]
        SMSCompose = 1,
        [Description("SMS Template")]
        SMSTemplate = 2,
        [Description("SMS Member")]
        SMSMember = 3,
        [Description("SMS Media")]
        SMSMedia = 4,
        [Description("SMS Log")]
        SMSLog = 5,
        [Description("SMS Client Event")]
        SMSClientEvent = 6,
        [Description("SMS Sender Id")]
        SMSSenderId = 7,
        [Description("SMS Subscription")]
        SMSViewSubscription = 8,

        [Description("Contact")]
        BooksContact = 101,
        [Description("Item")]
        BooksItem = 102,
        [Description("SKU Master")]
        SolmefenSKUMaster = 103,
        [Description("SKU Generator")]
        SolmefenSKUGenerator = 104,
        [Description("Bundle")]
        BooksBundle = 105,
        [Description("View Item Stock")]
        BooksViewItemStock = 106,
        [Description("Sales Order")]
        BooksSalesOrder = 107,
        [Description("Sales Order Print")]
        BooksSOPrint = 108,
        [Description("Sales Order to Purchase Order")]
        BooksSOtoPO = 109,
        [Description("Packages")]
        BooksPackages = 110,
        [Description("Invoice")]
        BooksInvoice = 111,
        [Description("Invoice Print")]
        BooksInvoicePrint = 112,
        [Description("Payment")]
        BooksPayment = 113,
        [Description("Bill")]
        BooksBill = 114,
        [Description("Bill Print")]
        BooksBillPrint = 115,
        [Description("Purchase Order")]
        BooksPurchaseOrder = 116,
        [Description("Purchase Order Print")]
        BooksPOPrint = 117,
        [Description("Delivery Challan Print")]
        BooksDCPrint = 118,
        [Description("Transfer Order Print")]
        BooksTOPrint = 119,
        [Description("Cheque Printing")]
        BooksChequePrinting = 120,
        [Description("QC Report")]
        BooksQCReport = 121,
        [Description("Estimate Print")]
        BooksEstimatePrint = 122,
        [Description("Quick Bank Reconciliation")]
        BooksQuickBankReconciliation = 123,
        [Description("Company Profile")]
        BooksCompanyProfile = 124,
        [Description("Company Facility")]
        BooksCompanyFacility = 125,
        [Description("Issue Return")]
        BooksIssueReturn = 126,
        [Description("Inward Outward")]
        BooksInwardOutward = 127,
        [Description("Print Barcode")]
        PrintBarcode = 128,
        [Description("Item Group")]
        BookItemGroup = 129,
        [Description("RFQ Sales")]
        BookRFQSales = 130,
        [Description("RFQ Purchase")]
        BookRFQPurchase = 131,
        [Description("Custom Function")]
        BooksCustomFunction = 132,

        [Description("Transfer Order")]
        InventoryTransferOrder = 201,
        [Description("Loading Slip")]
        InventoryLoadingSlip = 202,
        [Description("Loading Slip Process Status")]
        InventoryLoadingSlipProcessStatus = 203,
        [Description("Loading Slip Approval Status")]
        InventoryLoadingSlipApprovalStatus = 204,
        [Description("Purchase Receive")]
        InventoryPurchaseReceive = 205,
        [Description("Purchase Receive Print")]
        InventoryPRPrint = 206,
        [Description("Purchase Receive Pending")]
        InventoryPurchaseReceivePending = 207,

        [Description("WhatsApp")]
        BooksWhatsApp = 301,
        [Description("WhatsApp")]
        WhatsAppIntegration = 301,

        [Description("CRM Custom Function")]
        CRMCustomFunction = 401,

        [Description("Organization")]
        ZBOrganization = 501,
        [Description("Standalone Cheque Print")]
        StandaloneChequePrint = 502,
        [Description("Set User Authority")]
        SetUserAuthority = 503,
        [Description("Zoho Books to Tally")]
        ZBtoTally = 504,
        [Description("Excel Utility")]
        ExcelUtility = 505,

        [Description("Eway Bill Subscription")]
        EwayBillViewSubscription = 601,
        [Description("Eway Bill Log")]
        EwayBillLog = 602
    }

    /// <summary>
    /// Notification.eNotificationType (3 Client Reminder, 4 Client Contact, 6 RFQ Sales, Queries.2).
    /// </summary>
    public enum eNotificationType
    {
        ClientReminder = 3,
        ClientContact = 4,
        BookRFQSales = 6,
        SMSSend = 7,
        BirthDay = 8,
        Anniversy = 9,
        NewItem = 10
    }

    /// <summary>Read/view state of a notification (eReadStatus: 1 Read, 2 Unread, 3 WithHold, Queries.2).</summary>
    public enum eNotification
    {
        UnRead = 2,
        Close = 4
    }

    /// <summary>Notification.eComponantType (1 Client, 2 Display, Queries.2).</summary>
    public enum eComponantType
    {
        Client = 1,
        ZohoRFQ = 3
    }

    /// <summary>Contacts.eParentType.</summary>
    public enum eParentType
    {
        Client = 1
    }

    /// <summary>Mail box a mail is sent from (MailBox.eMailBoxFor).</summary>
    public enum eMailBoxFor
    {
        Personal = 1,
        RFQ = 2
    }

    /// <summary>Kind of stock issue (Issue.eIssueType).</summary>
    public enum eIssueType
    {
        JobWork = 1
    }

    /// <summary>Keys of NameValue.NameId (settings with defaults in BU.GetDefaultValue).</summary>
    public enum eNameValue
    {
        ForgotPasswordSMSText = 1,
        OTPValidMinute = 2,
        SMSSenderID = 3,
        SMSAPIKey = 4,
        SMSUsername = 5,
        SMSPassword = 6,
        StaticSMSStatus = 7,
        ReportFont = 8,
        ReportFontSize = 9,
        EmailFromEmailId = 10,
        EmailFromEmailIdPassword = 11,
        EmailFromHost = 12,
        EmailFromPort = 13,
        EmailFromUseSSL = 14,
        EmailFromUserName = 15,
        EmailFromCC = 16,
        EmailFromBCC = 17,
        BarcodeWidth = 18,
        BarcodeHeight = 19,
        WASendingSpeed = 20
    }

    /// <summary>Language (SMSTemplate.eSMSLanguage: 1 Gujarati, 2 English, 3 Hindi, Queries.11).</summary>
    public enum eLanguage
    {
        Gujarati = 1,
        English = 2,
        Hindi = 3
    }

    #endregion

    #region SMS

    /// <summary>SMS log status (1 null, 2 pending submission, 3 submitted, 4 in progress, 5 completed, 6 responded, Queries.10).</summary>
    public enum eSMSStatus
    {
        Null = 1,
        Sending = 2,
        Sent = 3,
        InProgress = 4,
        Completed = 5,
        Responded = 6
    }

    /// <summary>SMS send result (3 succeeded, 4 fail, Queries.10).</summary>
    public enum eSMSResponse
    {
        Sent = 3,
        Fail = 4,
        NotSent = 5,
        ClientMsgNotSent = 6
    }

    /// <summary>
    /// Gateway delivery responses; ToString() is looked up as SMSDeliveryResponse.DeliveryResponseName.
    /// </summary>
    public enum eDeliveryResponse
    {
        SUBMITTED = 1,
        PENDINGZ = 2,
        NOTSENT = 3,
        PARA_MISS = 4,
        OBlackListed = 5,
        OSpamKeyword = 6,
        UNDELIV = 7,
        NORESPONSE = 8,
        REPEAT_SMS = 9,
        INVALIDMOBILEZ = 10
    }

    /// <summary>Where an SMS came from (2 HttpRequest, 5 WebSite, 9 BirthdayWish, Queries.2/10).</summary>
    public enum eSMSSource
    {
        HttpRequest = 2,
        WebSite = 5,
        EventWish = 7,
        EventWishSummary = 8,
        BirthdayWish = 9,
        ZOHO = 10
    }

    /// <summary>SMS route (1 Transactional, 2 Promotional, Queries.10); Client.eRouteType defaults to 1.</summary>
    public enum eRouteType
    {
        Transactional = 1,
        Promotional = 2
    }

    /// <summary>SMS display type (SMSLog.eSMSDisplayType).</summary>
    public enum eSMSDisplayType
    {
        Normal = 1,
        Flash = 2
    }

    /// <summary>Send now or queue.</summary>
    public enum eSMSTreatment
    {
        Direct = 1,
        Buffered = 2
    }

    /// <summary>Running subscription / active client (eStatus = 1, Queries.11).</summary>
    public enum eSMSSubscriptionStatus
    {
        Running = 1
    }

    /// <summary>Active SMS member (eStatus = 1, Queries.10).</summary>
    public enum eSMSMemberStatus
    {
        Active = 1
    }

    /// <summary>
    /// SMS provider companies (SMSProvider.ProviderCompany): SMSUtilities sends through MobileADZ
    /// for 2, BulkSMSIndia for 3 and the gateway otherwise.
    /// </summary>
    public enum eSMSProvider
    {
        Gateway = 1,
        MobileADZ = 2,
        BulkSMSIndia = 3
    }

    /// <summary>SMSProvider.ProviderCompany (see eSMSProvider).</summary>
    public enum eProviderCompany
    {
        MobileADZ = 2
    }

    #endregion

    #region Files, pages and messages

    /// <summary>Upload folders; ToString() is the folder and file name prefix.</summary>
    public enum eFolder
    {
        ClientProfile = 1,
        RFQVendorResponse = 2,
        WhatsAppMsgFile = 3,
        WhatsAppTemplateDocument = 4
    }

    /// <summary>Photo sizes; a name W{w}xH{h} gives a thumbnail of that size (BU.GetelstPhotoSize).</summary>
    public enum ePhotoSize
    {
        Original = 1,
        W100xH100 = 2
    }

    /// <summary>System images; ToString() is the file name.</summary>
    public enum eSystemImage
    {
        Blank = 1,
        Document = 2
    }

    /// <summary>File kinds, the numbers BU.GeteFileType returns.</summary>
    public enum eFileType
    {
        Video = 1,
        Image = 2,
        DOC = 3,
        Audio = 4,
        MicsMedia = 5,
        PDF = 6,
        URL = 7
    }

    /// <summary>Message kinds of BU.ZMessage.</summary>
    public enum eMsgType
    {
        Success = 1,
        Error = 2,
        Info = 3,
        Warning = 4
    }

    /// <summary>Paging commands (BU.GetPageIndex).</summary>
    public enum ePageIndex
    {
        Next = 1,
        Prev = 2,
        Last = 3,
        Custom = 4,
        AllPage = 5
    }

    /// <summary>Text separators; the Description is the separator (BU.ExportToExcel).</summary>
    public enum eSaperator
    {
        [Description("\t")]
        Tab = 1
    }

    /// <summary>
    /// Currencies for amounts in words; Value = main unit, Value2 = sub unit (BU.ConvertToWords).
    /// None = 0 is what a failed name lookup gives.
    /// </summary>
    public enum eCurrency
    {
        None = 0,
        [DescriptionWithValue("Indian Rupee", "Rupees", "Paise")]
        INR = 1
    }

    #endregion

    #region Custom reports

    /// <summary>Report pages (GridHelper.ePage); ToString() + "PageHeader.html" is the page header file.</summary>
    public enum ePage
    {
        SalesOrderDetail = 1,
        SalesOrderPending = 2,
        SalesOrderSummary = 3,
        invoiceDetail = 4,
        invoiceSummary = 5,
        Outstanding = 6,
        BillDetail = 7,
        BillSummary = 8,
        PurchaseOrderDetail = 9,
        PurchaseOrderPending = 10,
        PurchaseOrderSummary = 11,
        PendingReceive = 12,
        PaymentSummary = 13,
        OutwardSupply = 14,
        InwardSupply = 15,
        MillIssueStockStatus = 16,
        PurchaseReceives = 17,
        CustomerStatement = 18,
        MillInwardStockStatus = 19,
        JobworkIssueStockStatus = 20,
        InvoicePriceHistory = 21,
        BundleCostDetail = 22
    }

    /// <summary>GridHelper column names (ToString() finds the grid column).</summary>
    public enum enumRptFormat
    {
        GridHelperId = 1,
        eShowColumn = 2,
        eGroup = 3,
        eAlignment = 4,
        eSummary = 5,
        eNewPageAfter = 6,
        eGroupSummary = 7,
        eFontStyle = 8,
        eSummaryTitle = 9,
        eSortDirection = 10,
        IsPrintOnEachGroup = 11
    }

    /// <summary>
    /// Column alignment (GridHelper.eAlignment: 0 left, 1 centre, 2 right, as BU.5 stores it);
    /// ToString().ToLower() is the CSS class suffix.
    /// </summary>
    public enum eAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    /// <summary>GridHelper.eFontStyle (default 1).</summary>
    public enum eFontStyle
    {
        Regular = 1,
        Bold = 2
    }

    /// <summary>GridHelper.eSortDirection (default 1).</summary>
    public enum eSortDirection
    {
        Asc = 1,
        Desc = 2
    }

    /// <summary>
    /// Summary of a report column (GridHelper.eSummary, 0 = none); the names are DataTable.Compute
    /// aggregates.
    /// </summary>
    public enum SummaryOperation
    {
        None = 0,
        Sum = 1,
        Avg = 2,
        Count = 3
    }

    /// <summary>Same as SummaryOperation; CustomReport computes ToString() + "(column)".</summary>
    public enum eSummaryOperation
    {
        None = 0,
        Sum = 1,
        Avg = 2,
        Count = 3
    }

    #endregion
}
