/*
 * Builds the T-SQL text for SMS log, member, member-group and provider lookups. Each method here
 * only returns a string, so the caller must supply every @name the text uses, passing NULL for any
 * optional filter it wants to ignore. The three paged queries share one shape: optional IN-list
 * text from GetINQuery, then a filtered SELECT INTO #SM, then a second SELECT that keeps rows
 * @FromRow through @ToRow and adds totals over the whole filtered set. The count queries pair with
 * row queries: qry_SMSLog_Count matches the @IsSchedule/@IsEven filters of
 * qry_SMSLog_Mobile_RowNumber, and qry_SMSLogCountModulowise matches the @Modulo of
 * qry_SMSLogModulowise.
 */
using System.Web;

namespace ZALDENO
{
    public partial class Queries
    {
        /// <summary>
        /// Returns the full SMS log search, one row per log with client, provider and
        /// delivery-response details, numeric codes turned into text labels, and paging plus
        /// totals.
        /// </summary>
        public static string qry_SMSLog()
        {
            // The GetINQuery text comes first because the @SMSLogIdIn filter reads #SMSLogIdIn.Id.
            // Client and SMSProvider are inner-joined, so a log without a matching client or
            // provider is never returned. SMSDeliveryResponse is left-joined, so logs with no
            // response still appear, but they drop out once @SMSDeliveryResponseId or
            // @DeliveryResponseName is set. A code the CASE lists do not cover, such as eSMSStatus
            // 7, gives a NULL label. When both @FromRow and @ToRow are NULL, every RowIndex is 0
            // and both page tests pass, so the whole set comes back. With 11 and 20, the 11th to
            // 20th newest sends by SMSSendTime are kept, while TotalRecord and TotalDeduction
            // still cover every row in #SM.
            var qry = GetINQuery("SMSLogIdIn") + @"

SELECT 
    Case When (@FromRow Is Null AND @ToRow Is Null)	Then 0
		Else ROW_NUMBER() OVER (ORDER BY SMSLog.SMSSendTime DESC) END as RowIndex,

	SMSLog.SMSLogId,
	SMSLog.SenderName,
	Client.ClientName,
	SMSLog.SMSText,
	SMSLog.MobileNo,
	SMSLog.SMSSendTime,
	SMSLog.SMSDeduction,

	SMSLog.eSMSStatus,
	SMSLog.eSMSResponse,
	SMSLog.InsertDate,
	SMSLog.ScheduleTime,
	SMSLog.eSMSSource,
	SMSLog.eRouteType,
	SMSLog.MessageId,
	SMSLog.IsUnicode,
	SMSLog.eSMSDisplayType,
	
	Case When SMSLog.eSMSStatus = 1 Then 'Null'
		 When SMSLog.eSMSStatus = 2 Then 'PendingSubmission'
		 When SMSLog.eSMSStatus = 3 Then 'Submitted'
		 When SMSLog.eSMSStatus = 4 Then 'InProgress'
		 When SMSLog.eSMSStatus = 5 Then 'Completed'
		 When SMSLog.eSMSStatus = 6 Then 'Responded' END Status,
		 
	Case When SMSLog.eSMSResponse = 1 Then 'Null'
		 When SMSLog.eSMSResponse = 2 Then 'Pending'
		 When SMSLog.eSMSResponse = 3 Then 'Succeeded'
		 When SMSLog.eSMSResponse = 4 Then 'Fail' END Response,
		 
	Case When SMSLog.eSMSSource = 1 Then 'Null'
		 When SMSLog.eSMSSource = 2 Then 'HttpRequest'
		 When SMSLog.eSMSSource = 3 Then 'ServiceCallSingle'
		 When SMSLog.eSMSSource = 4 Then 'ServiceCallMulti'
		 When SMSLog.eSMSSource = 5 Then 'WebSite'
		 When SMSLog.eSMSSource = 6 Then 'SMSApplication' END Source,
		 
	Case When SMSLog.eRouteType = 1 Then 'Transactional'
		 When SMSLog.eRouteType = 2 Then 'Promotional' END Route,
	
	Client.ClientId,
	
	SMSProvider.SMSProviderId,
	SMSProvider.SMSProviderName,

	SMSDeliveryResponse.SMSDeliveryResponseId,
	SMSDeliveryResponse.DeliveryResponseName

INTO #SM
FROM SMSLog
	INNER JOIN Client ON Client.ClientId = SMSLog.ClientId
	INNER JOIN SMSProvider ON SMSProvider.SMSProviderId = SMSLog.SMSProviderId
	LEFT JOIN SMSDeliveryResponse ON SMSDeliveryResponse.SMSDeliveryResponseId = SMSLog.DeliveryResponseId 
	
WHERE
    (@SMSLogId			IS NULL OR SMSLog.SMSLogId		= @SMSLogId)
AND	(@eSMSStatus		IS NULL OR SMSLog.eSMSStatus	= @eSMSStatus)
AND	(@eSMSResponse		IS NULL OR SMSLog.eSMSResponse	= @eSMSResponse)
AND (@eSMSSource		IS NULL OR SMSLog.eSMSSource	= @eSMSSource)
AND (@eRouteType		IS NULL OR SMSLog.eRouteType	= @eRouteType)
AND (@SenderIdName      IS NULL OR SMSLog.SenderName LIKE '%' + @SenderIdName + '%')
AND	(@SMSLogIdIn        IS NULL OR SMSLog.SMSLogId   IN(SELECT #SMSLogIdIn.Id FROM #SMSLogIdIn))

AND (@IsUnicode			IS NULL OR SMSLog.IsUnicode		= @IsUnicode)

AND (@ClientId			IS NULL OR Client.ClientId	= @ClientId)
AND (@SMSProviderId		IS NULL OR SMSProvider.SMSProviderId	= @SMSProviderId)
AND (@SMSDeliveryResponseId	IS NULL OR SMSDeliveryResponse.SMSDeliveryResponseId	= @SMSDeliveryResponseId)
AND (@DeliveryResponseName IS NULL OR SMSDeliveryResponse.DeliveryResponseName	= @DeliveryResponseName)

AND	(@MasterSearch      IS NULL OR SMSLog.SMSText				LIKE '%' + @MasterSearch +'%'
									OR SMSLog.MobileNo				LIKE '%' + @MasterSearch +'%'
									OR SMSLog.SenderName			LIKE '%' + @MasterSearch +'%'
									OR SMSLog.Response				LIKE '%' + @MasterSearch +'%'
									OR Client.ClientName			LIKE '%' + @MasterSearch +'%'
									OR SMSProvider.SMSProviderName		LIKE '%' + @MasterSearch +'%'
                                    OR SMSDeliveryResponse.DeliveryResponseName		LIKE '%' + @MasterSearch +'%')

AND (@FromDate      IS NULL OR SMSLog.SMSSendTime   >= @FromDate)
AND (@ToDate		IS NULL OR SMSLog.SMSSendTime   <= @ToDate)
AND (@IsSchedule    IS NULL OR (@IsSchedule = 0 AND SMSLog.ScheduleTime IS NULL) OR	
                               (@IsSchedule <> 0 AND SMSLog.ScheduleTime IS NOT NULL))

GROUP BY 
    SMSLog.SMSLogId,
	SMSLog.SMSText,
	SMSLog.MobileNo,
	SMSLog.eSMSStatus,
	SMSLog.eSMSResponse,
	SMSLog.InsertDate,
	SMSLog.ScheduleTime,
	SMSLog.SMSSendTime,
	SMSLog.eSMSSource,
	SMSLog.SMSDeduction,
	SMSLog.SenderName,
	SMSLog.eRouteType,
	SMSLog.MessageId,
	SMSLog.IsUnicode,
	SMSLog.eSMSDisplayType,
	
	Client.ClientId,
	Client.ClientName,
	
	SMSProvider.SMSProviderId,
	SMSProvider.SMSProviderName,

	SMSDeliveryResponse.SMSDeliveryResponseId,
	SMSDeliveryResponse.DeliveryResponseName

----------------------------------------------------------------------------------------------

SELECT 
	#SM.*,
	(SELECT COUNT(1) FROM #SM) TotalRecord,
	(SELECT SUM(#SM.SMSDeduction) FROM #SM) TotalDeduction

FROM #SM

WHERE 
    (@FromRow   IS NULL OR RowIndex >= @FromRow)
AND (@ToRow     IS NULL OR RowIndex <= @ToRow)

--ORDER BY SMSLog.SMSSendTime DESC
";

            return qry;
        }

        /// <summary>
        /// Returns a lighter log search for list display, with mobile/sender and client/response
        /// pairs already joined into single HTML-ready columns. It uses the same paging and totals
        /// as qry_SMSLog.
        /// </summary>
        public static string qry_SMSLogCompact()
        {
            // Two IN lists are prepended here, one for log ids and one for mobile numbers, and
            // #MobileNoIn.Id is compared with SMSLog.MobileNo. SMSProvider is not joined, so
            // @SMSProviderId is tested against SMSLog directly and logs are not dropped for a
            // missing provider row. Mobile_SendrId is NULL when SenderName is NULL, because plain
            // + concatenation yields NULL under SQL Server's default setting. Client_Response uses
            // ISNULL, so a log with no delivery response shows the client name followed by
            // '<br/>'. Master search here skips provider and delivery-response names, and
            // characters such as % or _ inside @MasterSearch act as LIKE wildcards.
            var qry = GetINQuery("SMSLogIdIn") + GetINQuery("MobileNoIn") + @"
--qry_SMSLogCompact
SELECT 
    Case When (@FromRow Is Null AND @ToRow Is Null)	Then 0
		Else ROW_NUMBER() OVER (ORDER BY SMSLog.SMSSendTime DESC) END as RowIndex,

	SMSLog.SMSLogId,
	SMSLog.SenderName,
	SMSLog.ScheduleTime,
	SMSLog.eSMSDisplayType,
    SMSLog.eSMSSource,
	Client.ClientName,
	Client.ClientId,
	SMSLog.SMSText,
	SMSLog.MobileNo,
	SMSLog.MobileNo + '<br/>' + SMSLog.SenderName Mobile_SendrId,
	SMSLog.InsertDate,
	SMSLog.SMSSendTime,
	SMSLog.SMSDeduction,
    Client.ClientName + '<br/>' + ISNULL(SMSDeliveryResponse.DeliveryResponseName, '') Client_Response
INTO #SM
From SMSLog
	INNER JOIN Client ON Client.ClientId = SMSLog.ClientId
	LEFT JOIN SMSDeliveryResponse ON SMSDeliveryResponse.SMSDeliveryResponseId = SMSLog.DeliveryResponseId 
	
Where
		(@SMSLogId			IS NULL OR SMSLog.SMSLogId		= @SMSLogId)
	AND	(@eSMSStatus		IS NULL OR SMSLog.eSMSStatus	= @eSMSStatus)
	AND	(@eSMSResponse		IS NULL OR SMSLog.eSMSResponse	= @eSMSResponse)
    AND (@eSMSSource		IS NULL OR SMSLog.eSMSSource	= @eSMSSource)
    AND (@eRouteType		IS NULL OR SMSLog.eRouteType	= @eRouteType)
	AND (@SenderIdName      IS NULL OR SMSLog.SenderName LIKE '%' + @SenderIdName + '%')
    AND	(@SMSLogIdIn        IS NULL OR SMSLog.SMSLogId   IN(SELECT #SMSLogIdIn.Id FROM #SMSLogIdIn))
    AND	(@MobileNoIn        IS NULL OR SMSLog.MobileNo   IN(SELECT #MobileNoIn.Id FROM #MobileNoIn))
    AND (@SMSProviderId		    IS NULL OR SMSLog.SMSProviderId	= @SMSProviderId)
    AND (@SMSDeliveryResponseId	IS NULL OR SMSDeliveryResponse.SMSDeliveryResponseId	= @SMSDeliveryResponseId)
    AND (@DeliveryResponseName IS NULL OR SMSDeliveryResponse.DeliveryResponseName	= @DeliveryResponseName)

    AND (@IsUnicode			IS NULL OR SMSLog.IsUnicode		= @IsUnicode)
    AND (@ClientId			IS NULL OR Client.ClientId	= @ClientId)
    AND	(@MasterSearch      IS NULL OR SMSLog.SMSText				LIKE '%' + @MasterSearch +'%'
						            OR SMSLog.MobileNo				LIKE '%' + @MasterSearch +'%'
						            OR SMSLog.SenderName			LIKE '%' + @MasterSearch +'%'
						            OR SMSLog.Response				LIKE '%' + @MasterSearch +'%'
						            OR Client.ClientName			LIKE '%' + @MasterSearch +'%')

    AND (@FromDate		IS NULL OR SMSLog.SMSSendTime   >= @FromDate)
    AND (@ToDate		IS NULL OR SMSLog.SMSSendTime   <= @ToDate)
    AND (@IsSchedule    IS NULL OR (@IsSchedule = 0 AND SMSLog.ScheduleTime IS NULL) OR	
	                               (@IsSchedule <> 0 AND SMSLog.ScheduleTime IS NOT NULL))

Group By 
    SMSLog.SMSLogId,
	SMSLog.SenderName,
	SMSLog.ScheduleTime,
	SMSLog.eSMSDisplayType,
    SMSLog.eSMSSource,
	Client.ClientName,
	Client.ClientId,
	SMSLog.SMSText,
	SMSLog.MobileNo,
	SMSLog.InsertDate,
	SMSLog.SMSSendTime,
	SMSLog.SMSDeduction,
    SMSDeliveryResponse.DeliveryResponseName

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord,
	(Select Sum(#SM.SMSDeduction) From #SM) TotalDeduction
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)

--ORDER BY SMSLog.SMSSendTime DESC
";

            return qry;
        }

        /// <summary>
        /// Counts logs by status and delivery-response name. It uses the same filters and join as
        /// qry_SMSLogSubmitted, so it gives that query's row count.
        /// </summary>
        public static string qry_SMSLogSubmittedCount()
        {
            // The plain Join is an inner join, so logs whose DeliveryResponseId has no
            // SMSDeliveryResponse row are never counted, even when both parameters are NULL.
            var qry = @"
Select Count(1) 
From SMSLog 
    Join SMSDeliveryResponse on SMSDeliveryResponse.SMSDeliveryResponseId = SMSLog.DeliveryResponseId
Where (@eSMSStatus			 IS NULL OR SMSLog.eSMSStatus	= @eSMSStatus)
  AND (@DeliveryResponseName IS NULL OR SMSDeliveryResponse.DeliveryResponseName	= @DeliveryResponseName)
";
            return qry;
        }

        /// <summary>
        /// Returns every column of SMSLog and SMSDeliveryResponse for logs matching an optional
        /// status and response name. It has no paging and no ORDER BY.
        /// </summary>
        public static string qry_SMSLogSubmitted()
        {
            // Like the count above, the inner join leaves out logs without a matching delivery
            // response, unlike the LEFT JOIN in qry_SMSLog.
            var qry = @"
Select *
From SMSLog 
    Join SMSDeliveryResponse on SMSDeliveryResponse.SMSDeliveryResponseId = SMSLog.DeliveryResponseId
Where (@eSMSStatus			 IS NULL OR SMSLog.eSMSStatus	= @eSMSStatus)
  AND (@DeliveryResponseName IS NULL OR SMSDeliveryResponse.DeliveryResponseName	= @DeliveryResponseName)
";
            return qry;
        }

        /// <summary>
        /// Returns raw SMSLog rows numbered within each mobile number, so a caller can tell first
        /// and repeat sends to the same number apart.
        /// </summary>
        public static string qry_SMSLog_Mobile_RowNumber()
        {
            // RowNumber restarts for each MobileNo in SMSLogId order. For example, logs 5, 9 and
            // 12 to one number get 1, 2 and 3. @IsSchedule 0 keeps unscheduled logs and any other
            // value keeps scheduled ones. @IsEven 0 keeps odd ids such as 7, and any other value
            // keeps even ids such as 8. Setting @ClientIdNot leaves out one client while keeping
            // all others.
            var qry = @"
SELECT SMSLog.*,
    ROW_NUMBER() OVER (PARTITION BY SMSLog.MobileNo ORDER BY SMSLogId) AS RowNumber
FROM SMSLog
WHERE (@ClientId IS NULL OR SMSLog.ClientId = @ClientId)
  AND (@ClientIdNot IS NULL OR SMSLog.ClientId <> @ClientIdNot)
  AND (@eSMSStatus IS NULL OR SMSLog.eSMSStatus = @eSMSStatus)
  AND (@IsSchedule IS NULL OR 
	  (@IsSchedule = 0 AND SMSLog.ScheduleTime IS NULL) OR	
	  (@IsSchedule <> 0 AND SMSLog.ScheduleTime IS NOT NULL))
AND (@IsEven IS NULL OR 
	  (@IsEven = 0 AND SMSLog.SMSLogId % 2 <> 0 ) OR	
	  (@IsEven <> 0 AND SMSLog.SMSLogId % 2 = 0))	
ORDER BY SMSLog.SMSLogId
";

            return qry;
        }

        /// <summary>
        /// Returns one row with three counts that split matching logs into unscheduled, scheduled
        /// with odd id, and scheduled with even id.
        /// </summary>
        public static string qry_SMSLog_Count()
        {
            // All three subqueries repeat the same client and status filters, so the counts line
            // up with qry_SMSLog_Mobile_RowNumber. NonSchedule matches @IsSchedule 0, OddSchedule
            // matches @IsSchedule 1 with @IsEven 0, and EvenSchedule matches both set to 1. For
            // non-negative ids the three counts add up to all matching logs.
            var qry = @"
Select 
(SELECT Count(1)
FROM SMSLog
WHERE (@ClientId IS NULL OR SMSLog.ClientId = @ClientId)
  AND (@ClientIdNot IS NULL OR SMSLog.ClientId <> @ClientIdNot)
  AND (@eSMSStatus IS NULL OR SMSLog.eSMSStatus = @eSMSStatus)
  AND (SMSLog.ScheduleTime IS NULL)) NonSchedule,  

(SELECT Count(1)
FROM SMSLog
WHERE (@ClientId IS NULL OR SMSLog.ClientId = @ClientId)
  AND (@ClientIdNot IS NULL OR SMSLog.ClientId <> @ClientIdNot)
  AND (@eSMSStatus IS NULL OR SMSLog.eSMSStatus = @eSMSStatus)
  AND (SMSLog.ScheduleTime IS NOT NULL)
  AND (SMSLog.SMSLogId % 2 <> 0)) OddSchedule,

(SELECT Count(1)
FROM SMSLog
WHERE (@ClientId IS NULL OR SMSLog.ClientId = @ClientId)
  AND (@ClientIdNot IS NULL OR SMSLog.ClientId <> @ClientIdNot)
  AND (@eSMSStatus IS NULL OR SMSLog.eSMSStatus = @eSMSStatus)
  AND (SMSLog.ScheduleTime IS NOT NULL)
  AND (SMSLog.SMSLogId % 2 = 0)) EvenSchedule
";

            return qry;
        }

        /// <summary>
        /// Returns the logs with status 2, which the qry_SMSLog labels call PendingSubmission,
        /// whose id falls in one of four buckets by id modulo 4.
        /// </summary>
        public static string qry_SMSLogModulowise()
        {
            // @Modulo picks the bucket, for example id 10 gives 10 % 4 = 2. For non-negative ids,
            // any @Modulo outside 0 to 3 matches nothing.
            var qry = @"
--qry_SMSLogModulowise
Select * 
From SMSLog 
where eSMSStatus = 2 
	AND SMSLogId % 4 = @Modulo
";

            return qry;
        }

        /// <summary>
        /// Counts the status-2 logs in each of the four id-modulo-4 buckets that
        /// qry_SMSLogModulowise selects from.
        /// </summary>
        public static string qry_SMSLogCountModulowise()
        {
            // The ids are copied once into #dtSMSLogId, and each bucket count reads that copy.
            // Because the outer SELECT reads FROM #dtSMSLogId, the same four counts repeat once
            // per pending row, and no row comes back when nothing is pending.
            var qry = @"
--qry_SMSLogCountModulowise
Select SMSLogId 
into #dtSMSLogId
From SMSLog 
where eSMSStatus = 2

SELECT 
	(Select Count(1) From #dtSMSLogId where SMSLogId % 4 = 0) Modulo0,
	(Select Count(1) From #dtSMSLogId where SMSLogId % 4 = 1) Modulo1,
	(Select Count(1) From #dtSMSLogId where SMSLogId % 4 = 2) Modulo2,
	(Select Count(1) From #dtSMSLogId where SMSLogId % 4 = 3) Modulo3
From #dtSMSLogId
";

            return qry;
        }

        /// <summary>
        /// Returns a paged member search with each member's group and client, plus a total over the
        /// filtered set.
        /// </summary>
        public static string qry_SMSMember()
        {
            // #SMSMemberGroupIdIn must come from the prepended GetINQuery text for the group-id IN
            // filter. Paging works as in qry_SMSLog, but rows are numbered by status, client id,
            // group name and member name. Members are reached through their group's ClientId, so a
            // member whose group or client row is missing is not returned. @MemberName matches
            // exactly, while @MemberNameLike matches a substring.
            var qry = GetINQuery("SMSMemberGroupIdIn") + @"

SELECT 
    Case When (@FromRow Is Null AND @ToRow Is Null)	Then 0
		Else ROW_NUMBER() OVER (ORDER BY SMSMember.eStatus, Client.ClientId, SMSMemberGroup.SMSMemberGroupName, SMSMember.MemberName) END as RowIndex,

    SMSMember.SMSMemberId,
    SMSMember.MemberName,
    SMSMember.MobileNo,
    SMSMember.DOB,
    SMSMember.eStatus,

	SMSMemberGroup.SMSMemberGroupId,
	SMSMemberGroup.SMSMemberGroupName,
	SMSMemberGroup.IsAutoEventWish,
    	
    Client.ClientId,
    Client.ClientName

INTO #SM
From SMSMember
	INNER JOIN SMSMemberGroup   On SMSMemberGroup.SMSMemberGroupId  = SMSMember.SMSMemberGroupId
	INNER JOIN Client           On Client.ClientId  = SMSMemberGroup.ClientId
	
Where
		(@SMSMemberId		    IS NULL OR SMSMember.SMSMemberId	    = @SMSMemberId)
	AND	(@MobileNo      		IS NULL OR SMSMember.MobileNo	        = @MobileNo)
    AND (@MemberName		    IS NULL OR SMSMember.MemberName	        = @MemberName)
    AND (@MemberNameLike        IS NULL OR SMSMember.MemberName	LIKE '%' + @MemberNameLike +'%')
	
    AND	(@SMSMemberGroupId		IS NULL OR SMSMemberGroup.SMSMemberGroupId	    = @SMSMemberGroupId)
    AND	(@SMSMemberGroupIdIn	IS NULL OR SMSMemberGroup.SMSMemberGroupId      IN(SELECT #SMSMemberGroupIdIn.Id FROM #SMSMemberGroupIdIn))

    AND (@IsAutoEventWish		IS NULL OR SMSMemberGroup.IsAutoEventWish	= @IsAutoEventWish)
    AND (@SMSMemberGroupName	IS NULL OR SMSMemberGroup.SMSMemberGroupName	= @SMSMemberGroupName)
    AND (@SMSMemberGroupNameLike IS NULL OR SMSMemberGroup.SMSMemberGroupName	LIKE '%' + @SMSMemberGroupNameLike +'%')

    AND (@ClientId			    IS NULL OR Client.ClientId	            = @ClientId)

    AND	(@MasterSearch		    IS NULL OR SMSMember.MemberName	LIKE '%' + @MasterSearch +'%'
                                        OR SMSMember.MobileNo	LIKE '%' + @MasterSearch +'%'
                                        OR SMSMemberGroup.SMSMemberGroupName	LIKE '%' + @MasterSearch +'%'
                                        OR Client.ClientName	        LIKE '%' + @MasterSearch +'%')

    AND (@eStatus 				IS NULL OR SMSMember.eStatus	= @eStatus)
    AND (@eStatusNot 			IS NULL OR SMSMember.eStatus	<> @eStatusNot)

Group By
    SMSMember.SMSMemberId,
    SMSMember.MemberName,
    SMSMember.MobileNo,
    SMSMember.DOB,
    SMSMember.eStatus,

	SMSMemberGroup.SMSMemberGroupId,
	SMSMemberGroup.SMSMemberGroupName,
	SMSMemberGroup.IsAutoEventWish,
    	
    Client.ClientId,
    Client.ClientName

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)

--ORDER BY SMSMember.eStatus, Client.ClientId, SMSMemberGroup.SMSMemberGroupName, SMSMember.MemberName
";

            return qry;
        }

        /// <summary>
        /// Returns the members whose birthday is today and who have not yet been wished today,
        /// together with their group.
        /// </summary>
        public static string qry_SMSMember_Birthday()
        {
            // Birthdays are matched on day and month only, so the birth year does not matter, and
            // a 29 February DOB matches only in leap years. Casting GETDATE() to DATE compares
            // LastBirthdayWish against midnight today, so a wish stamped any time today leaves the
            // member out until tomorrow. Both the group and the member must have eStatus 1, and
            // the group needs eWishBirthday 1.
            var qry = @"
--qry_SMSMember_Birthday
SELECT 
	SMG.SMSMemberGroupId,
	SMG.SMSMemberGroupName,
	SM.SMSMemberId,
	SM.ClientId,
	SM.MemberName,
	SM.MobileNo,
	SM.DOB,
	SM.LastBirthdayWish
From SMSMemberGroup SMG
	INNER JOIN SMSMember SM On SM.SMSMemberGroupId = SMG.SMSMemberGroupId
Where SMG.eWishBirthday = 1
	AND SM.DOB Is NOt Null
	AND (SM.LastBirthdayWish Is Null OR SM.LastBirthdayWish < CAST(GETDATE() AS DATE))
	AND (DATEPART(d, SM.DOB) = DATEPART(d, GETDATE()) AND DATEPART(m, SM.DOB) = DATEPART(m, GETDATE()))
	AND SMG.eStatus = 1 AND SM.eStatus = 1";

            return qry;
        }

        /// <summary>
        /// Returns member groups with their client, a Yes/No label for IsAutoEventWish and a count
        /// of members per group. The rows are sorted, but not paged.
        /// </summary>
        public static string qry_SMSMemberGroup()
        {
            // TotalGroupContact counts every member row in the group whatever its status, so it
            // can be larger than what qry_SMSMember returns when filtered by status. An
            // IsAutoEventWish of NULL matches neither CASE branch, so its label is NULL.
            var qry = @"
Select
	SMSMemberGroup.SMSMemberGroupId,
	SMSMemberGroup.SMSMemberGroupName,
	SMSMemberGroup.IsAutoEventWish,
	SMSMemberGroup.eStatus,
    SMSMemberGroup.eWishBirthday,

    CASE WHEN SMSMemberGroup.IsAutoEventWish = 0 THEN 'No'
		 WHEN SMSMemberGroup.IsAutoEventWish <> 0 THEN 'Yes' END As AutoEventWish,

    (SELECT COUNT(1) FROM SMSMember WHERE SMSMember.SMSMemberGroupId = SMSMemberGroup.SMSMemberGroupId) as TotalGroupContact,
    	
    Client.ClientId,
    Client.ClientName

From SMSMemberGroup
	INNER JOIN Client       On Client.ClientId  = SMSMemberGroup.ClientId
	
Where
		(@SMSMemberGroupId		    IS NULL OR SMSMemberGroup.SMSMemberGroupId	    = @SMSMemberGroupId)
    AND (@IsAutoEventWish		IS NULL OR SMSMemberGroup.IsAutoEventWish	= @IsAutoEventWish)
    AND (@SMSMemberGroupName		IS NULL OR SMSMemberGroup.SMSMemberGroupName	= @SMSMemberGroupName)
    AND (@SMSMemberGroupNameLike    IS NULL OR SMSMemberGroup.SMSMemberGroupName	LIKE '%' + @SMSMemberGroupNameLike +'%')

    AND (@ClientId			        IS NULL OR Client.ClientId	            = @ClientId)

    AND	(@MasterSearch		    IS NULL OR SMSMemberGroup.SMSMemberGroupName	LIKE '%' + @MasterSearch +'%'
                                        OR Client.ClientName	        LIKE '%' + @MasterSearch +'%')

    AND (@eStatus 				IS NULL OR SMSMemberGroup.eStatus	= @eStatus)
    AND (@eStatusNot 			IS NULL OR SMSMemberGroup.eStatus	<> @eStatusNot)

ORDER BY SMSMemberGroup.eStatus, Client.ClientName, SMSMemberGroup.SMSMemberGroupName
";

            return qry;
        }

        /// <summary>
        /// Returns SMS provider rows with Yes/No labels for the three flag columns, filtered by
        /// optional exact, substring and flag parameters. The rows are sorted by status, then
        /// provider company.
        /// </summary>
        public static string qry_SMSProvider()
        {
            // Each label treats 0 as No and any other value as Yes, while NULL gets no label.
            // @SMSProviderName matches exactly and @SMSProviderNameLike matches a substring, and
            // both can be set together.
            var qry = @"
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
	SMSProvider.eStatus,
	SMSProvider.APIKey,

    CASE WHEN SMSProvider.IsPromotional = 0 THEN 'No'
		 WHEN SMSProvider.IsPromotional <> 0 THEN 'Yes' END As Promotional,

    CASE WHEN SMSProvider.IsTransactional = 0 THEN 'No'
		 WHEN SMSProvider.IsTransactional <> 0 THEN 'Yes' END As Transactional,
	
    CASE WHEN SMSProvider.IsAutoApproveSenderId = 0 THEN 'No'
		 WHEN SMSProvider.IsAutoApproveSenderId <> 0 THEN 'Yes' END As AutoApproveSenderId

From SMSProvider
	
Where
		(@SMSProviderId			IS NULL OR SMSProvider.SMSProviderId	= @SMSProviderId)
    AND (@SMSProviderName		IS NULL OR SMSProvider.SMSProviderName	= @SMSProviderName)
    AND (@SMSProviderNameLike   IS NULL OR SMSProvider.SMSProviderName	LIKE '%' + @SMSProviderNameLike +'%')

    AND (@IsPromotional			IS NULL OR SMSProvider.IsPromotional	= @IsPromotional)
    AND (@IsTransactional		IS NULL OR SMSProvider.IsTransactional	= @IsTransactional)
    AND (@IsAutoApproveSenderId	IS NULL OR SMSProvider.IsAutoApproveSenderId = @IsAutoApproveSenderId)
    AND (@ProviderCompany	    IS NULL OR SMSProvider.ProviderCompany	= @ProviderCompany)

    AND	(@MasterSearch		    IS NULL OR SMSProvider.SMSProviderName	LIKE '%' + @MasterSearch +'%'
										OR SMSProvider.Website			LIKE '%' + @MasterSearch +'%'
										OR SMSProvider.Email			LIKE '%' + @MasterSearch +'%'
										OR SMSProvider.Remarks			LIKE '%' + @MasterSearch +'%'
										OR SMSProvider.Website			LIKE '%' + @MasterSearch +'%'
                                        OR SMSProvider.UserName			LIKE '%' + @MasterSearch +'%')

    AND (@eStatus 				IS NULL OR SMSProvider.eStatus	= @eStatus)
    AND (@eStatusNot 			IS NULL OR SMSProvider.eStatus	<> @eStatusNot)

ORDER BY SMSProvider.eStatus, SMSProvider.ProviderCompany
";

            return qry;
        }
    }
}
