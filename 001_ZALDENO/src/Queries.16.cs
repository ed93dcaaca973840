/*
 * Builds parameterised T-SQL text for cheque settings, cheque books and leaves, notification and
 * mail templates, SKU properties, Excel templates, RFQ scheduling and queued WhatsApp messages,
 * and returns it as a string for a caller to execute. Almost every filter uses the form "@P IS
 * NULL OR column = @P", so the caller must bind every parameter named in the text, passing null to
 * switch a filter off. Some queries put the text from GetINQuery in front, and their WHERE clauses
 * then read ids from the matching #...In temp table. Paged queries first fill #SM, numbered by
 * ROW_NUMBER as RowIndex, then return the @FromRow..@ToRow window with a TotalRecord count.
 */
using System;


namespace ZALDENO
{
    public partial class Queries
    {

        #region COMMON

        /// <summary>
        /// Returns cheque settings with an optional client name. The LEFT JOIN keeps settings whose
        /// ClientId has no Client row, and SettingFullName adds the client name in parentheses only
        /// when ClientId is not 0.
        /// </summary>
        public static string qry_ChequeSetting()
        {
            // When @MasterChaque is 1, the organization and client filters also let through shared
            // rows, meaning OrganizationId '0' or ClientId 0. For example, @ClientId 5 with
            // @MasterChaque 1 returns client 5's settings and also every ClientId 0 setting. The
            // client test checks ChequeSetting.ClientId = 0 and not Client.ClientId, because the
            // joined Client columns may be NULL for such rows.
            string str = @"
--qry_ChequeSetting

Select

	ChequeSetting.*,


    CASE WHEN ChequeSetting.ClientId = 0 THEN ChequeSetting.SettingName
		 ELSE ChequeSetting.SettingName + ' (' + Client.ClientName + ')' END As SettingFullName,

	ChequeSetting.ClientId,
	Client.ClientName

From ChequeSetting
    LEFT JOIN Client ON Client.ClientId = ChequeSetting.ClientId      
        
WHERE
	(@ChequeSettingId	IS NULL OR ChequeSetting.ChequeSettingId = @ChequeSettingId)

AND	(@OrganizationId    IS NULL OR (ChequeSetting.OrganizationId = @OrganizationId
								OR (@MasterChaque = 1 AND ChequeSetting.OrganizationId = '0')))
AND	(@ClientId			IS NULL OR (Client.ClientId = @ClientId
								OR (@MasterChaque = 1 AND ChequeSetting.ClientId = 0)))

AND (@eStatus 			IS NULL OR ChequeSetting.eStatus = @eStatus)
AND (@eStatusNot 		IS NULL OR ChequeSetting.eStatus <> @eStatusNot)

AND	(@MasterSearch		IS NULL OR ChequeSetting.SettingName LIKE '%' + @MasterSearch +'%')
";

            return str;
        }


        /// <summary>
        /// Returns cheque books with their setting name, ordered by that name. The INNER JOIN
        /// leaves out any book whose ChequeSettingId has no ChequeSetting row.
        /// </summary>
        public static string qry_ChequeBook()
        {
            // IsDefaultName is 'Yes' only when IsDefault is 1; a 0 or NULL gives 'No'.
            // @MasterSearch matches a substring of either the book name or the setting name.
            string str = @"
SELECT 
ChequeBook.ChequeBookId,
ChequeBook.ChequeSettingId,
ChequeBook.ClientId,
ChequeBook.OrganizationId,
ChequeBook.ChequeBookName,
CASE 
    WHEN ChequeBook.IsDefault = 1 THEN 'Yes'
    ELSE 'No'
END AS IsDefaultName,
ChequeBook.IsDefault,
ChequeSetting.SettingName
FROM ChequeBook
INNER JOIN ChequeSetting ON ChequeBook.ChequeSettingId = ChequeSetting.ChequeSettingId
WHERE 
		(@ChequeBookId          IS NULL OR ChequeBook.ChequeBookId              = @ChequeBookId)
    AND (@ClientId              IS NULL OR ChequeBook.ClientId                  = @ClientId)
    AND (@OrganizationId        IS NULL OR ChequeBook.OrganizationId            = @OrganizationId)
    AND (@ChequeBookName        IS NULL OR ChequeBook.ChequeBookName            = @ChequeBookName)
    AND (@SettingName           IS NULL OR ChequeSetting.SettingName            = @SettingName)
    AND (@ChequeSettingId       IS NULL OR ChequeBook.ChequeSettingId           = @ChequeSettingId)
    AND (@IsDefault             IS NULL OR ChequeBook.IsDefault                 = @IsDefault)
    AND	(@MasterSearch		    IS NULL OR ChequeBook.ChequeBookName	        LIKE '%' + @MasterSearch + '%'
                                        OR ChequeSetting.SettingName	        LIKE '%' + @MasterSearch + '%')
ORDER BY
ChequeSetting.SettingName
";
            return str;
        }


        /// <summary>
        /// Lists the leaf id and cheque number of a book's leaves, filtered by cheque status,
        /// ascending by ChequeNumber. Leaves whose ChequeBookId matches no ChequeBook row drop out
        /// because of the INNER JOIN.
        /// </summary>
        public static string qry_ChequePrint()
        {
            string str = @"
SELECT
    ChequeLeaf.ChequeLeafId,
	ChequeLeaf.ChequeNumber
From ChequeLeaf
INNER JOIN ChequeBook ON ChequeBook.ChequeBookId = ChequeLeaf.ChequeBookId
Where
    (@eChequeStatus             IS NULL OR ChequeLeaf.eChequeStatus          = @eChequeStatus)
AND (@ChequeBookId             IS NULL OR ChequeLeaf.ChequeBookId          = @ChequeBookId)
AND (@eStatusNot             IS NULL OR ChequeLeaf.eStatus          <> @eStatusNot)
ORDER BY ChequeLeaf.ChequeNumber
";
            return str;
        }

        public static string qry_ZohoNotificationText()
        {
            string str = @"
SELECT
    ZNT.ZohoNotificationId,
ZNT.OrganizationId,
ZNT.eModule,
ZNT.TemplateName,
ZNT.NotificationText,
ZNT.SentCount,
ZNT.eWhatsAppSendTo,
ZNT.eDownloadPDF,
    ZNT.eStatus
   
From ZohoNotificationText ZNT

Where
(@ZohoNotificationId IS NULL OR ZNT.ZohoNotificationId = @ZohoNotificationId)
AND (@OrganizationId IS NULL OR ZNT.OrganizationId = @OrganizationId)
AND (@eModule IS NULL OR ZNT.eModule = @eModule)
AND (@TemplateName     IS NULL OR ZNT.TemplateName = @TemplateName)
AND (@TemplateNameLike      IS NULL OR ZNT.TemplateName LIKE '%' + @TemplateNameLike +'%')

AND (@eStatus IS NULL OR ZNT.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ZNT.eStatus <> @eStatusNot)

ORDER BY ZNT.eStatus, ZNT.eModule, ZNT.TemplateName
";
            return str;
        }

        #endregion COMMON



        #region SKU
        public static string qry_SKUPropertyValue()
        {
            string str = @"
SELECT
	PV.PropertyValueId,
	PV.MainPropertyId,
	PV.SubPropertyId,
	PV.RangeFrom,
	PV.RangeTo,
	PV.DisplayValue,
	PV.NamePart,
	PV.SKUPart,
	PV.DescriptionPart,
	PV.PropertyIndex,
	PV.ValueIndex,
	PV.NameFormula,
	PV.SKUFormula,
	PV.DescriptionFormula,

	PP.ProductPropertyId,
	PP.OrganizationId,
	PP.PropertyName,
	PP.PropertyUnit,
	PP.eProductType,
	PP.eValueType

FROM SKUPropertyValue PV
	INNER JOIN SKUProductProperty PP ON PP.ProductPropertyId = PV.SubPropertyId
WHERE 
    (@MainPropertyId IS NULL OR PV.MainPropertyId = @MainPropertyId)
AND (@OrganizationId IS NULL OR PP.OrganizationId = @OrganizationId)
AND (@eStatus 	 IS NULL OR PV.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR PV.eStatus <> @eStatusNot)

";
            return str;
        }

        /// <summary>
        /// Returns the head property values, those whose PropertyValueId equals their
        /// MainPropertyId, one page at a time. GetINQuery("OrganizationIdIn") is placed first so
        /// that #OrganizationIdIn exists before the WHERE clause reads it.
        /// </summary>
        public static string qry_Master_SKUPropertyValue()
        {
            // The TOP 1 subquery joins at most one ZohoOrganization row per OrganizationId, so
            // duplicate organization rows do not multiply values. When an organization filter is
            // set, values with no matching organization row drop out. Grouping by every selected
            // column folds identical rows together before ROW_NUMBER numbers them by eStatus and
            // then ValueIndex.
            string str = GetINQuery("OrganizationIdIn") + @"
--qry_Master_SKUPropertyValue
SELECT ROW_NUMBER() OVER (ORDER BY PV.eStatus, PV.ValueIndex) as RowIndex,
	PV.PropertyValueId,
	PV.DisplayValue,
	PV.NamePart,
	PV.SKUPart,
	PV.DescriptionPart,
	PV.eStatus,
	PV.ValueIndex,
	
	PP.ProductPropertyId,
	PP.PropertyName,
	PP.PropertyUnit,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

INTO #SM
From SKUPropertyValue PV
    INNER JOIN SKUProductProperty PP ON PP.ProductPropertyId = PV.SubPropertyId
    LEFT JOIN ZohoOrganization ON ZohoOrganization.ZohoOrganizationId = (SELECT TOP 1 ZohoOrganizationId FROM ZohoOrganization WHERE OrganizationId = PP.OrganizationId)
        
WHERE
	(PV.PropertyValueId = PV.MainPropertyId)
AND	(@PropertyValueId	IS NULL OR PV.PropertyValueId = @PropertyValueId)
AND	(@ProductPropertyId IS NULL OR PP.ProductPropertyId = @ProductPropertyId)

AND	(@OrganizationId	IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)
AND (@OrganizationIdIn  IS NULL OR ZohoOrganization.OrganizationId IN(SELECT #OrganizationIdIn.Id FROM #OrganizationIdIn))

AND	(@MasterSearch		IS NULL OR PP.PropertyName	LIKE '%' + @MasterSearch +'%'
								OR PV.DisplayValue	LIKE '%' + @MasterSearch +'%'
								OR PV.NamePart		LIKE '%' + @MasterSearch +'%'
								OR PV.SKUPart		LIKE '%' + @MasterSearch +'%'
								OR PV.DescriptionPart LIKE '%' + @MasterSearch +'%')

AND (@eStatus 	 IS NULL OR PV.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR PV.eStatus <> @eStatusNot)

GROUP BY
	PV.PropertyValueId,
	PV.DisplayValue,
	PV.NamePart,
	PV.SKUPart,
	PV.DescriptionPart,
	PV.eStatus,
	PV.ValueIndex,
	
	PP.ProductPropertyId,
	PP.PropertyName,
	PP.PropertyUnit,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE 
    (@FromRow Is NULL OR RowIndex >= @FromRow)
AND (@ToRow   Is NULL OR RowIndex <= @ToRow)
";
            return str;
        }

        public static string qry_SKUProductProperty()
        {
            // ValueType turns eValueType 1 into 'Range' and 2 into 'Manual'; any other value gives
            // NULL.
            string str = @"
SELECT ROW_NUMBER() OVER (ORDER BY PP.eStatus, PP.ProductPropertyId) as RowIndex,
	PP.ProductPropertyId,
	PP.PropertyName,
	PP.PropertyUnit,
	PP.eProductType,
	PP.eValueType,
	PP.eStatus,

    CASE WHEN PP.eValueType = 1 THEN 'Range'
	     WHEN PP.eValueType = 2 THEN 'Manual' END As ValueType,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

INTO #SM
From SKUProductProperty PP
    LEFT JOIN ZohoOrganization ON ZohoOrganization.ZohoOrganizationId = (SELECT TOP 1 ZohoOrganizationId FROM ZohoOrganization WHERE OrganizationId = PP.OrganizationId)
        
WHERE
	(@ProductPropertyId IS NULL OR PP.ProductPropertyId = @ProductPropertyId)
AND	(@OrganizationId	IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)

AND	(@PropertyName     	IS NULL OR PP.PropertyName = @PropertyName)

AND	(@MasterSearch		IS NULL OR PP.PropertyName	LIKE '%' + @MasterSearch +'%'
								OR PP.PropertyUnit	LIKE '%' + @MasterSearch +'%')

AND (@eStatus 	 IS NULL OR PP.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR PP.eStatus <> @eStatusNot)

GROUP BY
	PP.ProductPropertyId,
	PP.PropertyName,
	PP.PropertyUnit,
	PP.eProductType,
	PP.eValueType,
	PP.eStatus,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE 
    (@FromRow Is NULL OR RowIndex >= @FromRow)
AND (@ToRow   Is NULL OR RowIndex <= @ToRow)
";
            return str;
        }

        public static string qry_ZohoExcelTemplate()
        {
            string str = @"
SELECT
	ET.ZohoExcelTemplateId,
	ET.OrganizationId,
	ET.TemplateName,
	ET.eStatus,

    ETM.ZohoExcelTemplateMapId,
    ETM.eModuleField,
    ETM.ModuleFieldName,
    ETM.ColumnName,
    ETM.eTemplateMapFieldType,
    ETM.MapFieldFormate,
    ETM.MapFieldValue

From ZohoExcelTemplate ET
    INNER JOIN ZohoExcelTemplateMap ETM ON ETM.ZohoExcelTemplateId = ET.ZohoExcelTemplateId
        
WHERE
	(@ZohoExcelTemplateId IS NULL OR ET.ZohoExcelTemplateId = @ZohoExcelTemplateId)
AND	(@ZohoExcelTemplateIdNot IS NULL OR ET.ZohoExcelTemplateId <> @ZohoExcelTemplateIdNot)
AND	(@OrganizationId IS NULL OR ET.OrganizationId = @OrganizationId)
AND	(@eModule IS NULL OR ET.eModule = @eModule)

AND (@eStatus 	 IS NULL OR ET.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ET.eStatus <> @eStatusNot)
";
            return str;
        }


        #endregion SKU



        #region RFQ


        /// <summary>
        /// Picks RFQs that still have at least one vendor row whose eVendorResponse is NULL, 0 or
        /// 3, and counts items, vendors and responses for each RFQ using correlated subqueries. A
        /// second statement then works out RFQStatus from those counts.
        /// </summary>
        public static string qry_ZohoRFQ_For_ScheduleMail()
        {
            // TotalRefusedVendor and RefusedResponse both count eVendorResponse = 1. The response
            // columns pair NULL or 0 with PendingResponse, 1 with RefusedResponse, 2 with
            // AcceptedResponse and 3 with AttemptLaterResponse. Grouping by RFQId gives one row
            // per RFQ in #SM.
            string str = @"
SELECT
	ZohoRFQ.RFQId,

    (SELECT COUNT(1) FROM ZohoRFQItem WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId) as TotalItem, 
	(SELECT COUNT(1) FROM ZohoRFQItemVendor INNER JOIN  ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId) as TotalVendor,
	(SELECT COUNT(1) FROM ZohoRFQItemVendor INNER JOIN  ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eAccepted = 1) as TotalAcceptedVendor,
	(SELECT COUNT(1) FROM ZohoRFQItemVendor INNER JOIN  ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.VendorRate > 0) as TotalRateedVendor,
    (SELECT COUNT(1) FROM ZohoRFQItemVendor INNER JOIN  ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eVendorResponse = 1) as TotalRefusedVendor,

    (SELECT COUNT(1) FROM ZohoRFQItemVendor 
							INNER JOIN ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId 
						WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND (ZohoRFQItemVendor.eVendorResponse IS NULL OR ZohoRFQItemVendor.eVendorResponse = 0)) as PendingResponse,

	(SELECT COUNT(1) FROM ZohoRFQItemVendor 
							INNER JOIN ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId 
						WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eVendorResponse = 1) as RefusedResponse,

	(SELECT COUNT(1) FROM ZohoRFQItemVendor 
							INNER JOIN ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId 
						WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eVendorResponse = 2) as AcceptedResponse,

	(SELECT COUNT(1) FROM ZohoRFQItemVendor 
							INNER JOIN ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId 
						WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId AND ZohoRFQItemVendor.eVendorResponse = 3) as AttemptLaterResponse

INTO #SM
From ZohoRFQ
    LEFT JOIN Client ON Client.ClientId = ZohoRFQ.ClientId
    LEFT JOIN ZohoOrganization ON ZohoOrganization.ZohoOrganizationId = (SELECT TOP 1 ZohoOrganizationId FROM ZohoOrganization WHERE OrganizationId = ZohoRFQ.OrganizationId)
      
WHERE
	(@RFQId	            IS NULL OR ZohoRFQ.RFQId = @RFQId)
AND	(@OrganizationId	IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)

AND (@FromDate          IS NULL OR ZohoRFQ.RFQDate   >= @FromDate)
AND (@ToDate		    IS NULL OR ZohoRFQ.RFQDate   <= @ToDate)

AND (@eStatus 	 IS NULL OR ZohoRFQ.eStatus = @eStatus)
AND (@eStatusNot IS NULL OR ZohoRFQ.eStatus <> @eStatusNot)

AND ((SELECT COUNT(1) FROM ZohoRFQItemVendor
				INNER JOIN ZohoRFQItem ON ZohoRFQItem.RFQItemId = ZohoRFQItemVendor.RFQItemId 
				WHERE ZohoRFQItem.RFQId = ZohoRFQ.RFQId 
				AND (ZohoRFQItemVendor.eVendorResponse IS NULL OR ZohoRFQItemVendor.eVendorResponse = 0 OR ZohoRFQItemVendor.eVendorResponse = 3)) > 0)

Group By
    ZohoRFQ.RFQId

SELECT 
	#SM.*,
    CASE WHEN #SM.TotalItem <= #SM.TotalAcceptedVendor THEN 6
	     WHEN #SM.TotalAcceptedVendor > 0 THEN 5 
		 WHEN (#SM.TotalVendor > 0 AND #SM.TotalRefusedVendor = #SM.TotalVendor) THEN 7
	     WHEN (#SM.TotalVendor > 0 AND #SM.TotalRateedVendor = #SM.TotalVendor) THEN 4
	     WHEN #SM.TotalRateedVendor > 0 THEN 3
	     WHEN #SM.TotalVendor > 0 THEN 2
		 Else 1 END As RFQStatus
FROM #SM
";
            // The first WHEN that matches sets RFQStatus, so the order of the branches matters.
            // For example, TotalItem 2 with TotalAcceptedVendor 2 gives 6, and TotalItem 3 with
            // TotalAcceptedVendor 1 gives 5. With no accepted vendors and 4 of 4 vendors refused
            // it gives 7; 4 of 4 rated gives 4; some rated gives 3; vendors with no rate give 2;
            // no vendors gives 1.
            return str;
        }

        #endregion RFQ





        #region ZOHO MASTER


        /// <summary>
        /// Lists active clients linked to one organization, with a display name of the form "name
        /// (email)".
        /// </summary>
        public static string qry_Client_For_Authority()
        {
            // These filters use IS NOT NULL AND, so both @OrganizationId and @eStatus are
            // required. If either is null, no rows come back. A client appears once for each
            // ZohoOrganization row that links it to the organization.
            string str = @"
SELECT
	Client.ClientId,
	Client.ClientName,
	Client.ClientName +' ('+ Client.Email +')' AS ClientFullName

FROM Client
	INNER JOIN ZohoOrganization Org ON Org.ClientId = Client.ClientId
WHERE 
	(@OrganizationId IS NOT NULL AND Org.OrganizationId = @OrganizationId)
AND (@eStatus IS NOT NULL AND Client.eStatus = @eStatus)
";
            return str;
        }


        public static string qry_Client_For_WA()
        {
            string str = @"
SELECT
	Client.ClientId,
	Client.ClientName,
	Client.ClientName +' ('+ Client.Email +')' AS ClientFullName

FROM Client
    LEFT JOIN ZohoOrganization Org ON Org.ClientId = Client.ClientId
WHERE 
	(@OrganizationId IS NULL OR Org.OrganizationId = @OrganizationId)
AND (@eStatus IS NULL OR Client.eStatus = @eStatus)
GROUP BY
    Client.ClientId,
	Client.ClientName,
    Client.Email
";
            return str;
        }



        public static string qry_MailTemplate()
        {
            string str = @"
SELECT	
    MailTemplate.MailTemplateId,
    MailTemplate.TemplateName,
    MailTemplate.eMailTemplateFor,
    MailTemplate.MailSubject,
    MailTemplate.MailBody,
    MailTemplate.eStatus,
    MailTemplate.IsDefault,

	ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

From MailTemplate
    LEFT JOIN ZohoOrganization ON ZohoOrganization.ZohoOrganizationId = (SELECT TOP 1 ZohoOrganizationId FROM ZohoOrganization WHERE OrganizationId = MailTemplate.OrganizationId)

WHERE
	(@MailTemplateId	IS NULL OR MailTemplate.MailTemplateId = @MailTemplateId)
AND	(@OrganizationId	IS NULL OR ZohoOrganization.OrganizationId = @OrganizationId)
AND	(@eMailTemplateFor	IS NULL OR MailTemplate.eMailTemplateFor = @eMailTemplateFor)

AND (@eStatus 			IS NULL OR MailTemplate.eStatus = @eStatus)
AND (@eStatusNot		IS NULL OR MailTemplate.eStatus <> @eStatusNot)

AND	(@MasterSearch		IS NULL OR MailTemplate.TemplateName LIKE '%' + @MasterSearch +'%'
                                OR MailTemplate.MailSubject LIKE '%' + @MasterSearch +'%')

GROUP BY
    MailTemplate.MailTemplateId,
    MailTemplate.TemplateName,
    MailTemplate.eMailTemplateFor,
    MailTemplate.MailSubject,
    MailTemplate.MailBody,
    MailTemplate.eStatus,
    MailTemplate.IsDefault,

	ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

ORDER BY MailTemplate.eMailTemplateFor, MailTemplate.MailSubject

";
            return str;
        }

        #endregion ZOHO MASTER


        /// <summary>
        /// Returns queued WhatsApp messages that are due for sending, one page at a time. The
        /// GetINQuery text for eWhatsAppStatusNotIn and ClientIdIn is placed first so both temp
        /// tables exist before the WHERE clause reads them.
        /// </summary>
        public static string qry_Get_ZohoWhatsAppMsg_for_SentAPI()
        {
            // RowIndex is converted to int and numbers the messages by ScheduleTime and then
            // InsertTime. The page therefore follows that order even though SELECT INTO does not
            // keep the ORDER BY.
            string str = GetINQuery("eWhatsAppStatusNotIn") + GetINQuery("ClientIdIn") + @"
SELECT CONVERT(int, ROW_NUMBER() OVER (ORDER BY ZBMsg.ScheduleTime, ZBMsg.InsertTime)) as RowIndex,
	ZBMsg.ZohoWhatsAppMsgId,
	ZBMsg.OrganizationId,
	ZBMsg.MobileNo,
    ZBMsg.WAGroupIdOrName,
	ZBMsg.NotificationText,
	ZBMsg.ModuleId,
	ZBMsg.eModule,
	ZBMsg.InsertTime,
	ZBMsg.LastUpdateTime,
	ZBMsg.eWhatsAppStatus,
	ZBMsg.SentTime,
	ZBMsg.TryCount,
    ZBMsg.eDownloadPDF,
    ZBMsg.ZPara,
	ZBMsg.ClientId,
	ZBMsg.ScheduleTime
INTO #SM
FROM ZohoWhatsAppMsg ZBMsg
WHERE
	(@ZohoWhatsAppMsgId IS NULL OR ZBMsg.ZohoWhatsAppMsgId = @ZohoWhatsAppMsgId)
AND (@OrganizationId	IS NULL OR ZBMsg.OrganizationId = @OrganizationId)
AND (@ClientId			IS NULL OR ZBMsg.ClientId = @ClientId)
AND	(@ClientIdIn        IS NULL OR ZBMsg.ClientId IN (SELECT #ClientIdIn.Id FROM #ClientIdIn))
AND (@eModule			IS NULL OR ZBMsg.eModule = @eModule)
AND (@ModuleId			IS NULL OR ZBMsg.ModuleId = @ModuleId)
AND (@eWhatsAppStatus	IS NULL OR ZBMsg.eWhatsAppStatus = @eWhatsAppStatus)
AND (@eWhatsAppStatusNot IS NULL OR ZBMsg.eWhatsAppStatus <> @eWhatsAppStatusNot)
AND	(@eWhatsAppStatusNotIn  IS NULL OR ZBMsg.eWhatsAppStatus NOT IN (SELECT #eWhatsAppStatusNotIn.Id FROM #eWhatsAppStatusNotIn))

AND	(@MobileNo		    IS NULL OR ZBMsg.MobileNo        LIKE '%' + @MobileNo +'%'
                                OR ZBMsg.WAGroupIdOrName LIKE '%' + @MobileNo +'%')

AND (@FromDate          IS NULL OR ZBMsg.InsertTime >= @FromDate)
AND (@ToDate            IS NULL OR ZBMsg.InsertTime <= @ToDate)
AND (ZBMsg.ScheduleTime IS NULL OR ZBMsg.ScheduleTime <= GETDATE())

ORDER BY ZBMsg.ScheduleTime, ZBMsg.InsertTime
SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM
WHERE 
    (@FromRow Is NULL OR RowIndex >= @FromRow)
AND (@ToRow   Is NULL OR RowIndex <= @ToRow)
";
            return str;

        }


    }
}
