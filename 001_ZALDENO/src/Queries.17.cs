/*
 * Returns SQL text for WhatsApp message logs and pending counts, client and authority lookups,
 * e-way bill subscriptions, balances and logs, and a list of requests the server is running. Each
 * method only returns a string, so every @ parameter it names must be declared by whoever runs it.
 * Most filters follow the pattern '@X IS NULL OR column = @X', so passing NULL turns that filter
 * off. Paged listings first fill a temp table #SM, then return the slice between @FromRow and
 * @ToRow along with a TotalRecord count of all matches.
 */
using System.Web;

namespace ZALDENO
{
    public partial class Queries
    {
        #region Wati Message API

        public static string qry_Get_ZohoWhatsAppMsg_for_Log()
        {
            // The SQL reads #MobileNoIn.Id, so the prepended GetINQuery("MobileNoIn") text has to
            // leave that table in place before the SELECT runs. @MobileNo and @MasterSearch match
            // a fragment of the number or of WAGroupIdOrName, while @MobileNoIn matches either
            // column exactly. The TOP 1 subquery joins a single ZohoOrganization row, so several
            // rows sharing one OrganizationId do not repeat a message.
            return GetINQuery("MobileNoIn") + @"
SELECT CONVERT(int, ROW_NUMBER() OVER (ORDER BY ZBMsg.InsertTime DESC)) as RowIndex,
	ZBMsg.ZohoWhatsAppMsgId,
	ZBMsg.OrganizationId,
	ZBMsg.MobileNo,
    ZBMsg.WAGroupIdOrName,
	ZBMsg.NotificationText,
	ZBMsg.ModuleId,
	ZBMsg.eModule,
	ZBMsg.eWhatsAppStatus,
    ZBMsg.TryCount,
    ZBMsg.eDownloadPDF,
    ZBMsg.ZPara,
    ZBMsg.InsertTime,
    FORMAT(ZBMsg.InsertTime,'dd-MM-yyyy HH:mm:ss') InsertTimeFormatted,
    ZBMsg.LastUpdateTime,
    FORMAT(ZBMsg.LastUpdateTime,'dd-MM-yyyy HH:mm:ss') LastUpdateTimeFormatted,
    ZBMsg.SentTime,
    FORMAT(ZBMsg.SentTime,'dd-MM-yyyy HH:mm:ss') SentTimeFormatted,
    ZBMsg.ScheduleTime,
    FORMAT(ZBMsg.ScheduleTime,'dd-MM-yyyy HH:mm:ss') ScheduleTimeFormatted,
    ZOrg.OrganizationName,
    Client.ClientName ClientName,
    IsNull(ZOrg.OrganizationName,'') + ' (' + Client.ClientName + ')' Org_ClientName
INTO #SM
FROM ZohoWhatsAppMsg ZBMsg
    LEFT JOIN ZohoOrganization ZOrg ON ZOrg.ZohoOrganizationId = (SELECT TOP 1 ZohoOrganizationId FROM ZohoOrganization WHERE OrganizationId = ZBMsg.OrganizationId)
    LEFT JOIN Client Client ON Client.ClientId = ZBMsg.ClientId
WHERE
	(@ZohoWhatsAppMsgId IS NULL OR ZBMsg.ZohoWhatsAppMsgId = @ZohoWhatsAppMsgId)
AND (@OrganizationId	IS NULL OR ZBMsg.OrganizationId = @OrganizationId)
AND (@ClientId			IS NULL OR ZBMsg.ClientId = @ClientId)
AND (@eModule			IS NULL OR ZBMsg.eModule = @eModule)
AND (@ModuleId			IS NULL OR ZBMsg.ModuleId = @ModuleId)
AND (@eWhatsAppStatus	IS NULL OR ZBMsg.eWhatsAppStatus = @eWhatsAppStatus)
AND (@eWhatsAppStatusNot IS NULL OR ZBMsg.eWhatsAppStatus <> @eWhatsAppStatusNot)
AND	(@MobileNo		    IS NULL OR ZBMsg.MobileNo    LIKE '%' + @MobileNo +'%'
                                OR ZBMsg.WAGroupIdOrName LIKE '%' + @MobileNo +'%')
AND	(@MobileNoIn        IS NULL OR ZBMsg.MobileNo IN (SELECT #MobileNoIn.Id FROM #MobileNoIn)
                                OR ZBMsg.WAGroupIdOrName IN (SELECT #MobileNoIn.Id FROM #MobileNoIn))

AND ((@FromDate IS NOT NULL AND ZBMsg.InsertTime >= @FromDate AND ZBMsg.InsertTime <= @ToDate)
OR (@FromSentTime IS NOT NULL AND ZBMsg.SentTime >= @FromSentTime AND ZBMsg.SentTime <= @ToSentTime)
OR (@FromScheduleTime IS NOT NULL AND ZBMsg.ScheduleTime >= @FromScheduleTime AND ZBMsg.ScheduleTime <= @ToScheduleTime))

AND	(@MasterSearch		IS NULL OR ZBMsg.NotificationText LIKE '%' + @MasterSearch +'%'
                                OR ZBMsg.MobileNo LIKE '%' + @MasterSearch +'%'
                                OR ZBMsg.WAGroupIdOrName LIKE '%' + @MasterSearch +'%')

ORDER BY ZBMsg.InsertTime DESC, ZBMsg.ScheduleTime DESC
SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE 
    (@FromRow Is NULL OR RowIndex >= @FromRow)
AND (@ToRow   Is NULL OR RowIndex <= @ToRow)
";
        }
        //--------------------------------------------------------------------------
        public static string qry_Count_ZohoWhatsAppMsg_OrgWise()
        {
            // Counts messages with eWhatsAppStatus 1 whose ScheduleTime is NULL or not later than
            // the server clock; a message scheduled an hour ahead stays out until that hour
            // passes. The #OrganizationIdIn and #ClientIdIn lists come from the prepended
            // GetINQuery texts, and each list filter is skipped when its parameter is NULL.
            return GetINQuery("OrganizationIdIn") + GetINQuery("ClientIdIn") + @"
SELECT COUNT(1) TotalPending FROM ZohoWhatsAppMsg
WHERE
    (ZohoWhatsAppMsg.eWhatsAppStatus = 1)
AND	(@OrganizationId	IS NULL OR ZohoWhatsAppMsg.OrganizationId = @OrganizationId)
AND	(@OrganizationIdIn  IS NULL OR ZohoWhatsAppMsg.OrganizationId IN(SELECT #OrganizationIdIn.Id FROM #OrganizationIdIn))
AND (@ClientId			IS NULL OR ZohoWhatsAppMsg.ClientId = @ClientId)
AND	(@ClientIdIn        IS NULL OR ZohoWhatsAppMsg.ClientId IN(SELECT #ClientIdIn.Id FROM #ClientIdIn))
AND (ZohoWhatsAppMsg.ScheduleTime IS NULL OR ZohoWhatsAppMsg.ScheduleTime <= GETDATE())
";
        }
        //--------------------------------------------------------------------------
        public static string qry_Get_ZohoWhatsAppMsg_for_LogSummary()
        {
            // Uses the log query's filters, without paging, IN lists or the WAGroupIdOrName match.
            // When no organization row joins, ISNULL falls back to the client's id and name. At
            // least one date lower bound must be set here too, or no row is returned.
            return @"
SELECT
	ZBMsg.ZohoWhatsAppMsgId,
	ZBMsg.eWhatsAppStatus,
	ZBMsg.TryCount,
	
    ISNULL(ZOrg.OrganizationId,Client.ClientId) OrganizationId,
    ISNULL(ZOrg.OrganizationName,Client.ClientName) OrganizationName

FROM ZohoWhatsAppMsg ZBMsg
    LEFT JOIN ZohoOrganization ZOrg ON ZOrg.ZohoOrganizationId = (SELECT TOP 1 ZohoOrganizationId FROM ZohoOrganization WHERE OrganizationId = ZBMsg.OrganizationId)
    LEFT JOIN Client ON Client.ClientId = ZBMsg.ClientId
WHERE
	(@ZohoWhatsAppMsgId IS NULL OR ZBMsg.ZohoWhatsAppMsgId = @ZohoWhatsAppMsgId)
AND (@OrganizationId	IS NULL OR ZBMsg.OrganizationId = @OrganizationId)
AND (@ClientId			IS NULL OR ZBMsg.ClientId = @ClientId)
AND (@eModule			IS NULL OR ZBMsg.eModule = @eModule)
AND (@ModuleId			IS NULL OR ZBMsg.ModuleId = @ModuleId)
AND (@eWhatsAppStatus	IS NULL OR ZBMsg.eWhatsAppStatus = @eWhatsAppStatus)
AND (@eWhatsAppStatusNot IS NULL OR ZBMsg.eWhatsAppStatus <> @eWhatsAppStatusNot)
AND	(@MobileNo		    IS NULL OR ZBMsg.MobileNo    LIKE '%' + @MobileNo +'%')

AND ((@FromDate IS NOT NULL AND ZBMsg.InsertTime >= @FromDate AND ZBMsg.InsertTime <= @ToDate)
OR (@FromSentTime IS NOT NULL AND ZBMsg.SentTime >= @FromSentTime AND ZBMsg.SentTime <= @ToSentTime)
OR (@FromScheduleTime IS NOT NULL AND ZBMsg.ScheduleTime >= @FromScheduleTime AND ZBMsg.ScheduleTime <= @ToScheduleTime))

AND	(@MasterSearch		IS NULL OR ZBMsg.NotificationText LIKE '%' + @MasterSearch +'%'
                                OR ZBMsg.MobileNo LIKE '%' + @MasterSearch +'%')
";
        }
        //--------------------------------------------------------------------------
        public static string qry_Get_Client_For_WA()
        {
            // Lists clients with eStatus 1 that have a ZohoOrganization row. The INNER JOIN drops
            // clients without one, and a client linked to several organization rows comes back
            // once per row. #OrganizationIdIn comes from the prepended GetINQuery text.
            return GetINQuery("OrganizationIdIn") + @"
SELECT 
    Client.ClientId,
    Client.ClientName,
    Client.MobileNo,
    Client.Email
    	
From Client 
	INNER JOIN ZohoOrganization ZOrg ON ZOrg.ClientId = Client.ClientId
WHERE
	(@ClientId			IS NULL OR Client.ClientId  = @ClientId)
AND (@OrganizationId	IS NULL OR ZOrg.OrganizationId = @OrganizationId)
AND	(@OrganizationIdIn  IS NULL OR ZOrg.OrganizationId IN(SELECT #OrganizationIdIn.Id FROM #OrganizationIdIn))
AND (Client.eStatus		= 1)
";
        }
        public static string qry_Get_ClientAuthority_For_WA()
        {
            return GetINQuery("ClientIdIn") + @"
SELECT 
    CA.ClientAuthorityId,
    CA.ClientId,
    CA.eAuthority,
    CA.ExpiryDate
    	
From ClientAuthority CA
WHERE
	(@ClientId	 IS NULL OR CA.ClientId  = @ClientId)
AND	(@ClientIdIn IS NULL OR CA.ClientId IN(SELECT #ClientIdIn.Id FROM #ClientIdIn))
AND	(CA.eAuthority  = 301)
AND	(CA.IsAllowView  = 1)
";
        }
        //--------------------------------------------------------------------------
        public static string qry_Pending_WhatsAppMsg_Client()
        {
            // Returns, once per ClientId, each client that has a message with eWhatsAppStatus 1
            // due within the next three minutes. At 10:00 a message scheduled for 10:02 counts and
            // one for 10:04 does not, and unscheduled messages always count. NULL ClientIds group
            // into a single NULL row.
            return @"
SELECT ZohoWhatsAppMsg.ClientId
FROM ZohoWhatsAppMsg
WHERE
    (ZohoWhatsAppMsg.eWhatsAppStatus = 1)
AND (ZohoWhatsAppMsg.ScheduleTime IS NULL OR ZohoWhatsAppMsg.ScheduleTime <= DATEADD(minute,3,GETDATE()))
GROUP BY ZohoWhatsAppMsg.ClientId
";
        }
        #endregion

        #region EwayBill Balance API
        public static string qry_EwayBillSubscription_Running()
        {
            return @"
SELECT 
    EwayBillSubscription.EwayBillSubscriptionId,
	EwayBillSubscription.OrganizationId,
	EwayBillSubscription.StartDate,
	EwayBillSubscription.EndDate,
	ISNULL(EwayBillSubscription.AssignBalance,0) AS AssignBalance,
    ISNULL(EwayBillSubscription.UsedBalance,0) AS UsedBalance

FROM EwayBillSubscription 
WHERE 
    EwayBillSubscription.eStatus = 1
AND (@OrganizationId 	IS NULL OR EwayBillSubscription.OrganizationId	    = @OrganizationId)
AND (@TodayTime         IS NULL OR (EwayBillSubscription.StartDate <= @TodayTime AND EwayBillSubscription.EndDate >= @TodayTime))
";
        }
        /// <summary>
        /// Adds the deduction to the stored value in one statement, treating NULL as 0: NULL plus 2
        /// stores 2, and 10 plus 2 stores 12. Because the sum is computed from the stored value, no
        /// prior read of the balance is needed.
        /// </summary>
        public static string qry_Custom_Update_EwayBillSubscription_Balance()
        {
            return @"
UPDATE EwayBillSubscription
SET
    UsedBalance = ISNULL(UsedBalance,0) + @PrintEwayBillDeduction
WHERE
    EwayBillSubscriptionId = @EwayBillSubscriptionId
";
        }

        public static string qry_EwayBillSubscription()
        {
            // The INNER JOIN keeps only subscriptions whose OrganizationId exists in
            // ZohoOrganization, and @ClientId filters through that organization's ClientId. GROUP
            // BY lists every selected column, so rows the joins repeat collapse into one before
            // ROW_NUMBER numbers them.
            return @"
SELECT 
    CASE WHEN (@FromRow IS NULL AND @ToRow IS NULL)	THEN 0 ELSE ROW_NUMBER() OVER (ORDER BY EwayBillSubscription.eStatus, ZohoOrganization.OrganizationName,  EwayBillSubscription.StartDate DESC) END as RowIndex,

	EwayBillSubscription.EwayBillSubscriptionId,
	EwayBillSubscription.StartDate,
	EwayBillSubscription.EndDate,
    ISNULL(EwayBillSubscription.AssignBalance,0) AS AssignBalance,
    ISNULL(EwayBillSubscription.UsedBalance,0) AS UsedBalance,
    ISNULL(EwayBillSubscription.AssignBalance,0) - ISNULL(EwayBillSubscription.UsedBalance,0) AS ReamingBalance,
    EwayBillSubscription.TotalAmount,
    EwayBillSubscription.Remarks,
    EwayBillSubscription.LastUpdateTime,
    EwayBillSubscription.LastUpdateUserId,
    EwayBillSubscription.InsertTime,
    EwayBillSubscription.InsertUserId,
    EwayBillSubscription.eStatus,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName,
	ZohoOrganization.OrganizationName + CASE WHEN  ISNULL(ZohoOrganization.OrganizationId,'') != '' THEN ' - ' +   ZohoOrganization.OrganizationId ELSE '' END FULLOrganizationName

INTO #SM
FROM EwayBillSubscription
	INNER JOIN ZohoOrganization ON ZohoOrganization.OrganizationId  = EwayBillSubscription.OrganizationId
	LEFT JOIN Client            ON Client.ClientId                  = ZohoOrganization.ClientId
	
WHERE
    (@EwayBillSubscriptionId    IS NULL OR EwayBillSubscription.EwayBillSubscriptionId	    = @EwayBillSubscriptionId)
AND (@OrganizationId 	        IS NULL OR ZohoOrganization.OrganizationId	                = @OrganizationId)
AND (@ClientId	                IS NULL OR Client.ClientId	                                = @ClientId)

AND	(@MasterSearch              IS NULL OR ZohoOrganization.OrganizationName                LIKE '%' + @MasterSearch +'%'
                                        OR ZohoOrganization.OrganizationId                  LIKE '%' + @MasterSearch +'%')

AND (@eStatus 	                IS NULL OR EwayBillSubscription.eStatus	                    = @eStatus)
AND (@eStatusNot                IS NULL OR EwayBillSubscription.eStatus	                    != @eStatusNot)

GROUP BY
    EwayBillSubscription.EwayBillSubscriptionId,
	EwayBillSubscription.StartDate,
	EwayBillSubscription.EndDate,
    EwayBillSubscription.AssignBalance,
    EwayBillSubscription.UsedBalance,
    EwayBillSubscription.TotalAmount,
    EwayBillSubscription.Remarks,
    EwayBillSubscription.LastUpdateTime,
    EwayBillSubscription.LastUpdateUserId,
    EwayBillSubscription.InsertTime,
    EwayBillSubscription.InsertUserId,
    EwayBillSubscription.eStatus,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

---------------------------------------------------------------------------------------------------------------

SELECT 
	#SM.*,
	(SELECT COUNT(1) FROM #SM) TotalRecord

FROM #SM
WHERE 
    (@FromRow   IS NULL OR RowIndex >= @FromRow)
AND (@ToRow     IS NULL OR RowIndex <= @ToRow)
";
        }

        public static string qry_EwayBillLog()
        {
            // @MasterSearch matches a fragment of seven columns, from the organization name to the
            // page number. A non-null @ClientId drops entries with no organization, because their
            // Client.ClientId is NULL.
            return @"

SELECT 
    CASE WHEN (@FromRow IS NULL AND @ToRow IS NULL)	THEN 0 ELSE ROW_NUMBER() OVER (ORDER BY EwayBillLog.InsertTime DESC) END as RowIndex,

	EwayBillLog.EwayBillLogId,
	EwayBillLog.GSTIN,
	EwayBillLog.EwayBillNo,
	EwayBillLog.FilePath,
	EwayBillLog.Response,
	EwayBillLog.PrinteWayBillPageNo,
	EwayBillLog.ClientEmail,
	EwayBillLog.InsertTime,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName,
	ZohoOrganization.OrganizationName + CASE WHEN  ISNULL(ZohoOrganization.OrganizationId,'') != '' THEN ' - ' +   ZohoOrganization.OrganizationId ELSE '' END FULLOrganizationName

INTO #SM
FROM EwayBillLog
	LEFT JOIN ZohoOrganization  ON ZohoOrganization.OrganizationId  = EwayBillLog.OrganizationId
	LEFT JOIN Client            ON Client.ClientId                  = ZohoOrganization.ClientId
	
WHERE
    (@EwayBillLogId			IS NULL OR EwayBillLog.EwayBillLogId	            = @EwayBillLogId)
AND (@OrganizationId 	    IS NULL OR EwayBillLog.OrganizationId	            = @OrganizationId)
AND (@ClientId	            IS NULL OR Client.ClientId	                        = @ClientId)
AND (@FromDate              IS NULL OR EwayBillLog.InsertTime                   >= @FromDate)
AND (@ToDate		        IS NULL OR EwayBillLog.InsertTime                   <= @ToDate)

AND	(@MasterSearch          IS NULL OR ZohoOrganization.OrganizationName        LIKE '%' + @MasterSearch +'%'
                                    OR EwayBillLog.OrganizationId               LIKE '%' + @MasterSearch +'%'
                                    OR EwayBillLog.GSTIN                        LIKE '%' + @MasterSearch +'%'
                                    OR EwayBillLog.EwayBillNo                   LIKE '%' + @MasterSearch +'%'
                                    OR EwayBillLog.ClientEmail                  LIKE '%' + @MasterSearch +'%'
                                    OR EwayBillLog.Response                     LIKE '%' + @MasterSearch +'%'
                                    OR EwayBillLog.PrinteWayBillPageNo          LIKE '%' + @MasterSearch +'%')
GROUP BY
    EwayBillLog.EwayBillLogId,
	EwayBillLog.GSTIN,
	EwayBillLog.EwayBillNo,
	EwayBillLog.FilePath,
	EwayBillLog.Response,
	EwayBillLog.PrinteWayBillPageNo,
	EwayBillLog.ClientEmail,
	EwayBillLog.InsertTime,

    ZohoOrganization.OrganizationId,
    ZohoOrganization.OrganizationName

----------------------------------------------------------------------------------------------

SELECT 
	#SM.*,
	(SELECT COUNT(1) FROM #SM) TotalRecord

FROM #SM
WHERE 
    (@FromRow   IS NULL OR RowIndex >= @FromRow)
AND (@ToRow     IS NULL OR RowIndex <= @ToRow)
";
        }

        #endregion



        /// <summary>
        /// Lists each request running on the server right now, with its session, status, command,
        /// CPU time, elapsed time and SQL text; the request running this query is included. CROSS
        /// APPLY keeps only requests for which sys.dm_exec_sql_text returns a row.
        /// </summary>
        public static string qry_Current_Executing_Qry()
        {
            return @"
SELECT sqltext.TEXT,
req.session_id,
req.status,
req.command,
req.cpu_time,
req.total_elapsed_time
FROM sys.dm_exec_requests req
CROSS APPLY sys.dm_exec_sql_text(sql_handle) AS sqltext

";
        }


    }
}
