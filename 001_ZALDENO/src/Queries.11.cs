/*
 * Builds parameterized SQL Server batches, returned as strings, for SMS purchases, sender names,
 * subscriptions and their logs, SMS templates, and QC reports with their headers. Every optional
 * filter follows the pattern (@P IS NULL OR column = @P), so a NULL parameter switches that filter
 * off. Each parameter named in the text must still be supplied to the command, or SQL Server
 * rejects the batch as an undeclared variable. The paged queries select into #SM with a RowIndex,
 * then slice that table by @FromRow and @ToRow while attaching the unsliced count as TotalRecord.
 * Some methods splice in text from GetINQuery, FullAddress, AddressJoin and AddressGroupBy.
 */
namespace ZALDENO
{
    public partial class Queries
    {
        public static string qry_SMSPurchas()
        {
            // RouteType comes from eRouteType: 1 gives 'Transactional' and 2 gives 'Promotional'.
            // Any other value, including NULL, yields NULL because the CASE has no ELSE. @FromDate
            // and @ToDate are both inclusive bounds on PurchaseDate. @SMSProviderNameLike and
            // @MasterSearch are wrapped in % so they match substrings, and a % or _ inside them
            // acts as a LIKE wildcard. The ORDER BY sorts by eStatus, then provider, with the
            // newest purchases first within each provider.
            return @"
Select
	SMSProvider.SMSProviderId,
	SMSProvider.SMSProviderName,
	SMSProvider.Website,
	SMSProvider.Email,
	SMSProvider.ProviderCompany,
	SMSProvider.Remarks,
	SMSProvider.UserName,
	SMSProvider.Password,
	SMSProvider.IsPromotional,
	SMSProvider.IsTransactional,
	SMSProvider.IsAutoApproveSenderId,
	
	SMSPurchase.SMSPurchaseId,
	SMSPurchase.PurchaseDate,
	SMSPurchase.Quantity,
	SMSPurchase.BasicAmount,
	SMSPurchase.TaxAmount,
	SMSPurchase.NetAmount,
	SMSPurchase.PurchaseNote,
	SMSPurchase.eRouteType,
	SMSPurchase.BillFileExtention,
	SMSPurchase.eStatus,

    CASE WHEN SMSPurchase.eRouteType = 1 THEN 'Transactional'
		 WHEN SMSPurchase.eRouteType = 2 THEN 'Promotional' END As RouteType
	

From SMSPurchase
	INNER Join SMSProvider On SMSProvider.SMSProviderId	= SMSPurchase.SMSProviderId
	
	
Where
		(@SMSPurchaseId			IS NULL OR SMSPurchase.SMSPurchaseId	= @SMSPurchaseId)
	AND	(@eRouteType			IS NULL OR SMSPurchase.eRouteType		= @eRouteType)
	AND	(@SMSProviderId			IS NULL OR SMSProvider.SMSProviderId	= @SMSProviderId)
    AND (@SMSProviderName		IS NULL OR SMSProvider.SMSProviderName	= @SMSProviderName)
    AND (@SMSProviderNameLike   IS NULL OR SMSProvider.SMSProviderName	LIKE '%' + @SMSProviderNameLike +'%')

    AND (@IsPromotional			IS NULL OR SMSProvider.IsPromotional	= @IsPromotional)
    AND (@IsTransactional		IS NULL OR SMSProvider.IsTransactional	= @IsTransactional)
    AND (@IsAutoApproveSenderId	IS NULL OR SMSProvider.IsAutoApproveSenderId = @IsAutoApproveSenderId)
    AND (@ProviderCompany   	IS NULL OR SMSProvider.ProviderCompany	= @ProviderCompany)

    AND	(@MasterSearch		    IS NULL OR SMSProvider.SMSProviderName	LIKE '%' + @MasterSearch +'%'
										OR SMSProvider.Website			LIKE '%' + @MasterSearch +'%'
										OR SMSProvider.Email			LIKE '%' + @MasterSearch +'%'
										OR SMSProvider.Remarks			LIKE '%' + @MasterSearch +'%'
										OR SMSProvider.Website			LIKE '%' + @MasterSearch +'%'
                                        OR SMSProvider.UserName			LIKE '%' + @MasterSearch +'%')

    AND (@FromDate		        IS NULL OR SMSPurchase.PurchaseDate   >= @FromDate)
    AND (@ToDate		        IS NULL OR SMSPurchase.PurchaseDate   <= @ToDate)

    AND (@eStatus 				IS NULL OR SMSPurchase.eStatus	= @eStatus)
    AND (@eStatusNot 			IS NULL OR SMSPurchase.eStatus	<> @eStatusNot)

ORDER BY SMSPurchase.eStatus, SMSProvider.SMSProviderId, SMSPurchase.PurchaseDate DESC
";
        }

        public static string qry_SMSSenderName()
        {
            // When both @FromRow and @ToRow are NULL, RowIndex is 0 for every row and the outer
            // WHERE lets all rows through. If either is set, ROW_NUMBER numbers the rows from 1,
            // and because window functions run after GROUP BY it counts the grouped rows. Example:
            // @FromRow 11 and @ToRow 20 return rows 11 to 20, while TotalRecord still gives the
            // full count in #SM, say 57, so the caller can work out the pages. The sort order
            // lives only in RowIndex. ApprovalStatus maps 1 to 'Pending' and 2 to 'Approved'.
            return @"
SELECT 
    Case When (@FromRow Is Null AND @ToRow Is Null)	Then 0
		Else ROW_NUMBER() OVER (ORDER BY SMSSenderName.eStatus, SMSSenderName.eApprovalStatus, Client.ClientName, SMSProvider.SMSProviderName, SMSSenderName.SenderIdName) END as RowIndex,
	
    SMSSenderName.SMSSenderNameId,
	SMSSenderName.SenderIdName,
	SMSSenderName.eApprovalStatus,
	SMSSenderName.eStatus,
    	
    Client.ClientId,
    Client.ClientName,

    SMSProvider.SMSProviderId,
    SMSProvider.SMSProviderName,

	CASE WHEN SMSSenderName.eApprovalStatus = 1 THEN 'Pending'
		 WHEN SMSSenderName.eApprovalStatus = 2 THEN 'Approved' END As ApprovalStatus,
    SMSSenderName.SenderIdPurpose

INTO #SM
From SMSSenderName
	INNER JOIN Client       On Client.ClientId  = SMSSenderName.ClientId
	INNER JOIN SMSProvider  On SMSProvider.SMSProviderId  = SMSSenderName.SMSProviderId
	
Where
		(@SMSSenderNameId	IS NULL OR SMSSenderName.SMSSenderNameId	= @SMSSenderNameId)
    AND (@SenderIdName	    IS NULL OR SMSSenderName.SenderIdName	= @SenderIdName)
    AND (@SenderIdNameLike  IS NULL OR SMSSenderName.SenderIdName	LIKE '%' + @SenderIdNameLike +'%')

    AND (@ClientId			IS NULL OR Client.ClientId	            = @ClientId)
    AND (@SMSProviderId		IS NULL OR SMSProvider.SMSProviderId	= @SMSProviderId)
	AND (@IsSMSClient		IS NULL OR Client.IsSMSClient			= @IsSMSClient)

    AND	(@MasterSearch		IS NULL OR SMSSenderName.SenderIdName	LIKE '%' + @MasterSearch +'%'
							        OR SMSProvider.SMSProviderName	LIKE '%' + @MasterSearch +'%'
                                    OR Client.ClientName	        LIKE '%' + @MasterSearch +'%')

    AND (@eApprovalStatus	IS NULL OR SMSSenderName.eApprovalStatus    = @eApprovalStatus)

    AND (@eStatus 			IS NULL OR SMSSenderName.eStatus	= @eStatus)
    AND (@eStatusNot 		IS NULL OR SMSSenderName.eStatus	<> @eStatusNot)

Group By

    SMSSenderName.SMSSenderNameId,
	SMSSenderName.SenderIdName,
	SMSSenderName.eApprovalStatus,
	SMSSenderName.eStatus,
    	
    Client.ClientId,
    Client.ClientName,

    SMSProvider.SMSProviderId,
    SMSProvider.SMSProviderName,
    SMSSenderName.SenderIdPurpose

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)

--ORDER BY SMSSenderName.eStatus, SMSSenderName.eApprovalStatus, Client.ClientName, SMSProvider.SMSProviderName, SMSSenderName.SenderIdName
";
        }

        /// <summary>
        /// Pairs each subscription with its payment detail rows. The INNER JOIN to
        /// SMSSubscriptionPaymentDetail yields one row per detail, so a subscription with two
        /// details appears twice and one with none is left out. The Group By lists every selected
        /// column, so it only folds rows that are identical in all of them.
        /// </summary>
        public static string qry_SMSSubscription()
        {
            // @FromDate and @ToDate bound the payment's SubscriptionDate inclusively, not the
            // subscription's StartDate or EndDate. @MasterSearch looks only at the client name.
            // RowIndex orders by eStatus, then client name, then the latest StartDate first.
            // Paging works as in qry_SMSSenderName, so TotalRecord counts detail rows rather than
            // distinct subscriptions.
            return @"
SELECT 
    Case When (@FromRow Is Null AND @ToRow Is Null)	Then 0
		Else ROW_NUMBER() OVER (ORDER BY SMSSubscription.eStatus, Client.ClientName, SMSSubscription.StartDate DESC) END as RowIndex,

	SMSSubscription.SMSSubscriptionId,
	SMSSubscription.StartDate,
	SMSSubscription.EndDate,
	SMSSubscription.MaxSMS,
    SMSSubscription.UsedSMS,
    SMSSubscription.CalculatedSMS,
    SMSSubscription.AssignSMS,
    SMSSubscription.PreviousSMS,
    SMSSubscription.ForwardSMS,
    SMSSubscription.LastUpdateTime,
    SMSSubscription.InsertTime,
    SMSSubscription.InsertClientId,
    SMSSubscription.Remarks,
    SMSSubscription.eStatus,

    SSPD.SMSSubscriptionPaymentDetailId,
    SSPD.SubscriptionAmount,
    SSPD.SubscriptionDate,
    SSPD.SMSRate,
    SSPD.IsTaxAdded,
    SSPD.IsShowTaxNo,
    SSPD.IsPaymentReceive,
    SSPD.TaxRate,
    SSPD.TaxAmount,
    SSPD.TotalAmount,
    SSPD.DiscountAmount,
            	
    Client.ClientId,
    Client.ClientName

INTO #SM
From SMSSubscription
	INNER JOIN Client   On Client.ClientId  = SMSSubscription.ClientId
	INNER JOIN SMSSubscriptionPaymentDetail as SSPD On SSPD.SMSSubscriptionId  = SMSSubscription.SMSSubscriptionId
Where
		(@SMSSubscriptionId IS NULL OR SMSSubscription.SMSSubscriptionId	= @SMSSubscriptionId)
    AND (@ClientId	IS NULL OR Client.ClientId	            = @ClientId)
    AND (@FromDate  IS NULL OR SSPD.SubscriptionDate   >= @FromDate)
    AND (@ToDate	IS NULL OR SSPD.SubscriptionDate   <= @ToDate)
    AND (@eStatus 	IS NULL OR SMSSubscription.eStatus	= @eStatus)

    AND	(@MasterSearch  IS NULL OR Client.ClientName	LIKE '%' + @MasterSearch +'%')
    AND (@eStatusNot    IS NULL OR SMSSubscription.eStatus	<> @eStatusNot)
    AND (@SMSSubscriptionPaymentDetailId    IS NULL OR SSPD.SMSSubscriptionPaymentDetailId  = @SMSSubscriptionPaymentDetailId)

Group By
SMSSubscription.SMSSubscriptionId,
	SMSSubscription.StartDate,
	SMSSubscription.EndDate,
	SMSSubscription.MaxSMS,
    SMSSubscription.UsedSMS,
    SMSSubscription.CalculatedSMS,
    SMSSubscription.AssignSMS,
    SMSSubscription.PreviousSMS,
    SMSSubscription.ForwardSMS,
    SMSSubscription.LastUpdateTime,
    SMSSubscription.InsertTime,
    SMSSubscription.InsertClientId,
    SMSSubscription.Remarks,
    SMSSubscription.eStatus,

    SSPD.SMSSubscriptionPaymentDetailId,
    SSPD.SubscriptionAmount,
    SSPD.SubscriptionDate,
    SSPD.SMSRate,
    SSPD.IsTaxAdded,
    SSPD.IsShowTaxNo,
    SSPD.IsPaymentReceive,
    SSPD.TaxRate,
    SSPD.TaxAmount,
    SSPD.TotalAmount,
    SSPD.DiscountAmount,
            	
    Client.ClientId,
    Client.ClientName

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)

--ORDER BY SMSSubscription.eStatus, Client.ClientName, SMSSubscription.StartDate DESC
";
        }

        public static string qry_SMSSubscription_Running()
        {
            // Both ends of the period are inclusive, so a subscription whose EndDate equals
            // @TodayTime still matches. With @TodayTime NULL the date check is skipped, and every
            // subscription with eStatus 1 is returned regardless of its period. No joins, paging
            // or ordering apply, so one row comes back per matching subscription.
            return @"
SELECT 
    SMSSubscription.ClientId,
	SMSSubscription.SMSSubscriptionId,
	SMSSubscription.StartDate,
	SMSSubscription.EndDate,
	SMSSubscription.MaxSMS,
    SMSSubscription.UsedSMS

From SMSSubscription
Where SMSSubscription.eStatus = 1
  AND (@TodayTime IS NULL OR (SMSSubscription.StartDate <= @TodayTime AND SMSSubscription.EndDate >= @TodayTime))
";
        }

        public static string qry_SMSSubscriptionLog()
        {
            // The join to SMSSubscription returns no subscription columns. Its effect is to drop
            // entries whose subscription row is missing, and it gives @SMSSubscriptionId the
            // subscription key to match. Entries whose InsertClientId matches no client are also
            // dropped by the INNER JOIN to Client.
            return @"
SELECT  
SMSSubscriptionLog.SMSSubscriptionLogId,
SMSSubscriptionLog.SMSSubscriptionId,
SMSSubscriptionLog.LogDate,
SMSSubscriptionLog.AssignSMS,
SMSSubscriptionLog.Remark,
SMSSubscriptionLog.eOperation,
SMSSubscriptionLog.InsertClientId,
	
Client.ClientId,
Client.ClientName
     
FROM  SMSSubscriptionLog 
	INNER JOIN Client ON Client.ClientId = SMSSubscriptionLog.InsertClientId 
	INNER JOIN SMSSubscription ON SMSSubscription.SMSSubscriptionId = SMSSubscriptionLog.SMSSubscriptionId 
    
WHERE 
		(@SMSSubscriptionLogId IS NULL OR SMSSubscriptionLog.SMSSubscriptionLogId = @SMSSubscriptionLogId)
	AND (@SMSSubscriptionId IS NULL OR SMSSubscription.SMSSubscriptionId = @SMSSubscriptionId)
	AND (@ClientId IS NULL OR Client.ClientId Like @ClientId)
";
        }

        public static string qry_SMSTemplate()
        {
            // The WHERE reads #EventIdIn and #SMSMemberGroupIdIn, so the GetINQuery text naming
            // them is concatenated ahead of the main SELECT. @EventId 0 matches templates whose
            // EventId is 0 or NULL, while @EventId 5 matches only EventId 5. A nonzero
            // @IsEventTemplate keeps only templates with EventId above 0, while 0 keeps all of
            // them, the same as NULL. SMSLength is LEN of SMSText, which ignores trailing spaces.
            // eSMSLanguage values 1, 2 and 3 map to 'Gujarati', 'English' and 'Hindi', and any
            // other value to NULL.
            return GetINQuery("SMSMemberGroupIdIn") + GetINQuery("EventIdIn") + @"
SELECT 
    Case When (@FromRow Is Null AND @ToRow Is Null)	Then 0
		Else ROW_NUMBER() OVER (ORDER BY SMSTemplate.eStatus, SMSTemplate.TemplateName, SMSTemplate.eSMSLanguage) END as RowIndex,
	
    SMSTemplate.SMSTemplateId,
	SMSTemplate.TemplateName,
	SMSTemplate.SMSText,
	SMSTemplate.eApprovalStatus,
	SMSTemplate.eUnicode,
	SMSTemplate.eSMSLanguage,
    SMSTemplate.eStatus,
    LEN(SMSTemplate.SMSText) SMSLength,

	SMSClientEvent.SMSClientEventId,
	SMSClientEvent.SMSEventName,

    CASE WHEN SMSTemplate.eSMSLanguage = 1 THEN 'Gujarati'
         WHEN SMSTemplate.eSMSLanguage = 2 THEN 'English'
		 WHEN SMSTemplate.eSMSLanguage = 3 THEN 'Hindi' END As SMSLanguage,

	CASE WHEN SMSTemplate.eApprovalStatus = 1 THEN 'Pending'
		 WHEN SMSTemplate.eApprovalStatus = 2 THEN 'Approved' END As ApprovalStatus,

    SMSMemberGroup.SMSMemberGroupId,
	SMSMemberGroup.SMSMemberGroupName,
	SMSMemberGroup.IsAutoEventWish,
    	
    SMSTemplate.ClientId,
    Client.ClientName

INTO #SM
From SMSTemplate
	INNER JOIN Client           On Client.ClientId  = SMSTemplate.ClientId
	LEFT JOIN SMSMemberGroup    On SMSMemberGroup.SMSMemberGroupId = SMSTemplate.SMSMemberGroupId
	LEFT JOIN SMSClientEvent    On SMSClientEvent.SMSClientEventId = SMSTemplate.EventId
	
Where
	    (@SMSTemplateId	        IS NULL OR SMSTemplate.SMSTemplateId	= @SMSTemplateId)
	AND	(@eApprovalStatus		IS NULL OR SMSTemplate.eApprovalStatus	= @eApprovalStatus)
	AND	(@eUnicode		        IS NULL OR SMSTemplate.eUnicode	        = @eUnicode)
	AND	(@EventId		        IS NULL OR ((SMSTemplate.EventId	    = @EventId) OR (@EventId = 0 AND (SMSTemplate.EventId = 0 OR SMSTemplate.EventId IS NULL))))
    AND	(@EventIdIn	            IS NULL OR SMSTemplate.EventId          IN(SELECT #EventIdIn.Id FROM #EventIdIn))
	AND	(@eSMSLanguage		    IS NULL OR SMSTemplate.eSMSLanguage	    = @eSMSLanguage)
    AND (@TemplateName		    IS NULL OR SMSTemplate.TemplateName	    = @TemplateName)
    AND (@TemplateNameLike      IS NULL OR SMSTemplate.TemplateName	    LIKE '%' + @TemplateNameLike +'%')

    AND	(@SMSClientEventId    	IS NULL OR SMSClientEvent.SMSClientEventId  = @SMSClientEventId)
    AND	(@SMSEventName    		IS NULL OR SMSClientEvent.SMSEventName	    = @SMSEventName)

    AND	(@SMSMemberGroupId		IS NULL OR SMSTemplate.SMSMemberGroupId	    = @SMSMemberGroupId)
    AND	(@SMSMemberGroupIdIn    IS NULL OR SMSTemplate.SMSMemberGroupId     IN(SELECT #SMSMemberGroupIdIn.Id FROM #SMSMemberGroupIdIn))
    AND (@IsAutoEventWish		IS NULL OR SMSMemberGroup.IsAutoEventWish	= @IsAutoEventWish)
    AND (@IsEventTemplate		IS NULL OR ((@IsEventTemplate <> 0 AND SMSTemplate.EventId > 0) OR (@IsEventTemplate = 0)))

    AND (@ClientId			    IS NULL OR Client.ClientId	                = @ClientId)

    AND	(@MasterSearch		    IS NULL OR SMSMemberGroup.SMSMemberGroupName    LIKE '%' + @MasterSearch +'%'
                                        OR SMSTemplate.TemplateName	            LIKE '%' + @MasterSearch +'%'
                                        OR SMSTemplate.SMSText	                LIKE '%' + @MasterSearch +'%'
                                        OR SMSClientEvent.SMSEventName	        LIKE '%' + @MasterSearch +'%'
                                        OR Client.ClientName	                LIKE '%' + @MasterSearch +'%')

    AND (@eStatus 				IS NULL OR SMSTemplate.eStatus	= @eStatus)
    AND (@eStatusNot 			IS NULL OR SMSTemplate.eStatus	<> @eStatusNot)

Group By
    SMSTemplate.SMSTemplateId,
	SMSTemplate.TemplateName,
	SMSTemplate.SMSText,
	SMSTemplate.eApprovalStatus,
	SMSTemplate.eUnicode,
	SMSTemplate.eSMSLanguage,
    SMSTemplate.eStatus,

	SMSClientEvent.SMSClientEventId,
	SMSClientEvent.SMSEventName,

    SMSMemberGroup.SMSMemberGroupId,
	SMSMemberGroup.SMSMemberGroupName,
	SMSMemberGroup.IsAutoEventWish,
    	
    SMSTemplate.ClientId,
    Client.ClientName

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)

--ORDER BY SMSTemplate.eStatus, SMSTemplate.TemplateName, SMSTemplate.eSMSLanguage

";
        }

        /// <summary>
        /// Lists QC reports with their optional client, template group and client address, paged
        /// through #SM. Under the GROUP BY, any column added to the select list needs a matching
        /// Group By entry. The FullAddress text sits in the select and the AddressGroupBy text sits
        /// in the Group By, so the two must stay in step.
        /// </summary>
        public static string qry_QCReport()
        {
            // eApproveStatus maps 1 to 'Approved' and 2 to 'Pending', the opposite order from
            // eApprovalStatus in the SMS queries. For approved reports, ApproveDate is the latest
            // QCReportApprover ApproveTime, formatted by CONVERT style 105 as dd-mm-yyyy, or NULL
            // if there is no approver row. Pending reports get an empty string and other statuses
            // get NULL. AddressJoin's text is spliced between the template-group join and Where.
            // Client is a LEFT JOIN, so reports without a client are listed unless @ClientId is
            // set.
            return @"
SELECT 
    Case When (@FromRow Is Null AND @ToRow Is Null)	Then 0
		Else ROW_NUMBER() OVER (ORDER BY QCReport.eStatus, QCReport.ReportName) END as RowIndex,
	
    QCReport.QCReportId,
	QCReport.ReportName,
	QCReport.ReportTitle,
	QCReport.IsDefault,
    QCReport.eStatus, 
    QCReport.eModule, 
    QCReport.eApproveStatus, 
    QCReport.CreationTime, 
    QCReport.IsPrintApproval, 
    QCReport.IsAllowEditAfterSent, 
    QCReport.TopMargin, 
    QCReport.BottomMargin, 
    QCReport.LeftMargin, 
    QCReport.RightMargin, 
    QCReport.SOPNumber, 
    QCReport.TemplateNumber, 
    QCReport.QCReportTags, 

	CASE WHEN QCReport.eApproveStatus = 1 THEN 'Approved'
		 WHEN QCReport.eApproveStatus = 2 THEN 'Pending' END As ApproveStatus,

    CASE WHEN QCReport.eApproveStatus = 1 THEN
            (SELECT TOP(1) CONVERT(Varchar,QCApprover.ApproveTime,105) FROM QCReportApprover QCApprover
                    WHERE QCApprover.QCReportId = QCReport.QCReportId ORDER BY QCApprover.ApproveTime DESC)
		 WHEN QCReport.eApproveStatus = 2 THEN '' END ApproveDate,

	Client.ClientId,
    Client.ClientName,
    Client.MobileNo,
    Client.Email,

    QCTemplateGroup.QCTemplateGroupId,
    QCTemplateGroup.TemplateGroupName,

	" + FullAddress() + @" 

INTO #SM
From QCReport
	LEFT JOIN Client On Client.ClientId  = QCReport.ClientId
    LEFT JOIN QCTemplateGroup On QCTemplateGroup.QCTemplateGroupId  = QCReport.QCTemplateGroupId" + AddressJoin("Client.ClientAddressId") + @" Where
		(@QCReportId	        IS NULL OR QCReport.QCReportId	= @QCReportId)
    AND (@OrganizationId 		IS NULL OR QCReport.OrganizationId	    = @OrganizationId)
    AND (@ClientId			    IS NULL OR Client.ClientId	    = @ClientId)
    AND (@eModule 				IS NULL OR QCReport.eModule	    = @eModule)
    AND (@ReportName			IS NULL OR QCReport.ReportName	= @ReportName)
    AND	(@MasterSearch		    IS NULL OR QCReport.ReportName  LIKE '%' + @MasterSearch +'%')
    AND (@eApproveStatus 		IS NULL OR QCReport.eApproveStatus	    = @eApproveStatus)
    AND (@QCTemplateGroupId 	IS NULL OR QCReport.QCTemplateGroupId	= @QCTemplateGroupId)

    AND (@eStatus 				IS NULL OR QCReport.eStatus	= @eStatus)
    AND (@eStatusNot 			IS NULL OR QCReport.eStatus	<> @eStatusNot)

Group By
    QCReport.QCReportId,
	QCReport.ReportName,
	QCReport.ReportTitle,
	QCReport.IsDefault,
    QCReport.eStatus,
    QCReport.eModule,
    QCReport.eApproveStatus, 
    QCReport.CreationTime, 
    QCReport.IsPrintApproval, 
    QCReport.IsAllowEditAfterSent, 
    QCReport.TopMargin, 
    QCReport.BottomMargin, 
    QCReport.LeftMargin, 
    QCReport.RightMargin, 
    QCReport.SOPNumber, 
    QCReport.TemplateNumber, 
    QCReport.QCReportTags, 

    Client.ClientId,
    Client.ClientName,
	Client.MobileNo,
    Client.Email,

    QCTemplateGroup.QCTemplateGroupId,
    QCTemplateGroup.TemplateGroupName,

    " + AddressGroupBy() + @"

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)

--ORDER BY QCReport.eStatus, QCReport.ReportName

";
        }

        /// <summary>
        /// Returns the same report and template-group columns as qry_QCReport for printing. It
        /// leaves out the client, address, approval date, paging and TotalRecord, and keeps only
        /// the report id, organization, module and status filters.
        /// </summary>
        public static string qry_QCReport_For_Print()
        {
            // Template group is a LEFT JOIN, so a report without a group is still returned, with
            // NULL group columns. The Group By lists every selected column and only folds
            // identical rows. With no ORDER BY, the row order is not fixed.
            return @"
SELECT 
    QCReport.QCReportId,
	QCReport.ReportName,
	QCReport.ReportTitle,
	QCReport.IsDefault,
    QCReport.eStatus, 
    QCReport.eModule, 
    QCReport.eApproveStatus, 
    QCReport.CreationTime, 
    QCReport.IsPrintApproval, 
    QCReport.IsAllowEditAfterSent, 
    QCReport.TopMargin, 
    QCReport.BottomMargin, 
    QCReport.LeftMargin, 
    QCReport.RightMargin, 
    QCReport.SOPNumber, 
    QCReport.TemplateNumber, 
    QCReport.QCReportTags, 

    QCTemplateGroup.QCTemplateGroupId,
    QCTemplateGroup.TemplateGroupName

From QCReport
    LEFT JOIN QCTemplateGroup On QCTemplateGroup.QCTemplateGroupId  = QCReport.QCTemplateGroupId

Where
	(@QCReportId	        IS NULL OR QCReport.QCReportId	    = @QCReportId)
AND (@OrganizationId 		IS NULL OR QCReport.OrganizationId	= @OrganizationId)
AND (@eModule 				IS NULL OR QCReport.eModule	        = @eModule)

AND (@eStatus 				IS NULL OR QCReport.eStatus	= @eStatus)
AND (@eStatusNot 			IS NULL OR QCReport.eStatus	<> @eStatusNot)

Group By
    QCReport.QCReportId,
	QCReport.ReportName,
	QCReport.ReportTitle,
	QCReport.IsDefault,
    QCReport.eStatus, 
    QCReport.eModule, 
    QCReport.eApproveStatus, 
    QCReport.CreationTime, 
    QCReport.IsPrintApproval, 
    QCReport.IsAllowEditAfterSent, 
    QCReport.TopMargin, 
    QCReport.BottomMargin, 
    QCReport.LeftMargin, 
    QCReport.RightMargin, 
    QCReport.SOPNumber, 
    QCReport.TemplateNumber, 
    QCReport.QCReportTags, 

    QCTemplateGroup.QCTemplateGroupId,
    QCTemplateGroup.TemplateGroupName
";
        }

        /// <summary>
        /// Returns the headers of QC reports, each with its HeaderName, RowHeaderName and owning
        /// QCReportId. Results can be filtered by report, by header id or by a substring of
        /// HeaderName.
        /// </summary>
        public static string qry_QCHeader()
        {
            // The INNER JOIN to QCReport drops headers whose report row is missing and lets
            // @QCReportId test the report table's key. The leading --qry_QCHeader line is an SQL
            // comment and does not affect the result.
            return @"
--qry_QCHeader

Select

QCHeader.QCHeaderId,
QCHeader.HeaderName,
QCHeader.RowHeaderName,

QCReport.QCReportId

From QCHeader
    INNER JOIN QCReport ON QCReport.QCReportId = QCHeader.QCReportId      
        
WHERE
		(@QCReportId   IS NULL OR QCReport.QCReportId = @QCReportId)
	AND	(@QCHeaderId   IS NULL OR QCHeader.QCHeaderId = @QCHeaderId)

    AND	(@MasterSearch IS NULL OR QCHeader.HeaderName LIKE '%' + @MasterSearch +'%')
";
        }

        public static string qry_QCColumnHeader()
        {
            // Both joins are INNER, so a column header is dropped when its header, or that
            // header's report, is missing. @MasterSearch matches a substring of the column
            // header's own HeaderName, not the parent header's.
            return @"
--qry_QCColumnHeader

Select

QCColumnHeader.QCColumnHeaderId,
QCColumnHeader.HeaderName,

QCHeader.QCHeaderId,
QCReport.QCReportId

From QCColumnHeader
    INNER JOIN QCHeader ON QCHeader.QCHeaderId = QCColumnHeader.QCHeaderId      
    INNER JOIN QCReport ON QCReport.QCReportId = QCHeader.QCReportId      
        
WHERE
	(@QCReportId		IS NULL OR QCReport.QCReportId = @QCReportId)
AND	(@QCHeaderId		IS NULL OR QCHeader.QCHeaderId = @QCHeaderId)
AND	(@QCColumnHeaderId  IS NULL OR QCColumnHeader.QCColumnHeaderId = @QCColumnHeaderId)

AND	(@MasterSearch IS NULL OR QCColumnHeader.HeaderName LIKE '%' + @MasterSearch +'%')
";
        }
    }
}
