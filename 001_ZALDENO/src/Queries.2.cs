/*
 * Builds T-SQL batch text as static strings for notification lists, SMS log lists, SMS balance and
 * serial-number lookups, and a set of address fragments meant to be spliced into other queries.
 * Each filter parameter is optional: a NULL value skips its condition. The two notification
 * queries and the SMS log query share one shape: matching rows go into the temp table #SM with an
 * optional row number, then a second SELECT pages #SM and attaches the total match count. The
 * address helpers must be used together: AddressJoin brings in the tables that FullAddress,
 * AddressMasterSearch, AddressCondition and AddressGroupBy refer to.
 */
using System;
using System.Data.SqlClient;

namespace ZALDENO
{
    public partial class Queries
    {
        #region qry_Notification
        /// <summary>
        /// Returns the full notification batch with sender, recipient and display columns; callers
        /// must bind every parameter it names, passing NULL for unused filters.
        /// </summary>
        public static string qry_Notification()
        {
            // The GetINQuery prefixes go ahead of the main SELECT, whose IN filters read
            // #eNotificationTypeIn, #eReadStatusIn and #eViewStatusIn. RowIndex is 0 when neither
            // @FromRow nor @ToRow is given, so the paging filter lets every row through; otherwise
            // rows are numbered newest first, and @FromRow 11 with @ToRow 20 returns the 11th to
            // 20th newest. TotalRecord counts all of #SM, so each page row carries the full match
            // count.
            return        
            GetINQuery("eNotificationTypeIn")
            + GetINQuery("eReadStatusIn")
            + GetINQuery("eViewStatusIn")

            + @"
--qry_Notification
    SELECT 
        Case When (@FromRow Is Null AND @ToRow Is Null)	Then 0
		Else ROW_NUMBER() OVER (ORDER BY InsertTime DESC) END as RowIndex,

    Notification.NotificationId,
    Notification.ComponantId,
    Notification.eComponantType,
    Notification.NotificationText,
    Notification.eNotificationType,
    Notification.InsertTime,
    Notification.ReadTime,
    Notification.eReadStatus,
    Notification.eViewStatus,

    Notification.NotificationText FullNotificationText,

	Client.ClientName ToClientName,
	Client.MobileNo ToClientMobileNo,
	
	FromClient.ClientName FromClientName,
	FromClient.MobileNo FromClientMobileNo,
	
	FromDisplay.DisplayNo FromDisplayNo,
	FromDisplay.GlobalIP FromDisplayGlobalIP,
	FromDisplay.LastConnectionError FromDisplayLastConnectionError,

    CASE WHEN Notification.eNotificationType = 1 THEN 'Display Lost Connection'
		 WHEN Notification.eNotificationType = 2 THEN 'Display Error'
		 WHEN Notification.eNotificationType = 3 THEN 'Client Reminder'
		 WHEN Notification.eNotificationType = 4 THEN 'Client Contact'
		 WHEN Notification.eNotificationType = 5 THEN 'RFQ Purchase'
		 WHEN Notification.eNotificationType = 6 THEN 'RFQ Sales' END As NotificationType,
	
	Client.ClientId,
	FromDisplay.DisplayId,
	FromDisplay.DisplayNo

INTO #SM
From Notification
	LEFT Join Client On Client.ClientId = Notification.ClientId
	LEFT Join Client FromClient On FromClient.ClientId = Notification.ComponantId AND Notification.eComponantType = 1		--1:Client
	LEFT Join Display FromDisplay On FromDisplay.DisplayId = Notification.ComponantId AND Notification.eComponantType = 2	--2:Display
	
Where	(@NotificationId	    IS NULL OR Notification.NotificationId  = @NotificationId)
    AND (@ClientId	            IS NULL OR Client.ClientId			= @ClientId)
	
    AND (@FromTime	            IS NULL OR Notification.InsertTime  >= @FromTime)
    AND (@ToTime	            IS NULL OR Notification.InsertTime  <= @ToTime)
    AND (@NotificationText      IS NULL OR Notification.NotificationText    LIKE '%' + @NotificationText +'%')
	AND (@eNotificationType	    IS NULL OR Notification.eNotificationType  = @eNotificationType)
    AND	(@eNotificationTypeIn	IS NULL OR Notification.eNotificationType   IN(SELECT #eNotificationTypeIn.Id FROM #eNotificationTypeIn))
    AND	(@eReadStatusIn	        IS NULL OR Notification.eReadStatus         IN(SELECT #eReadStatusIn.Id FROM #eReadStatusIn))
    AND	(@eViewStatusIn	        IS NULL OR Notification.eViewStatus         IN(SELECT #eViewStatusIn.Id FROM #eViewStatusIn))
	AND (@eViewStatus	        IS NULL OR Notification.eViewStatus     = @eViewStatus)
	
	AND (@ComponantId	        IS NULL OR Notification.ComponantId     = @ComponantId)
	AND (@eComponantType        IS NULL OR Notification.eComponantType  = @eComponantType)

    AND (@IsNotify	            IS NULL OR (@IsNotify = 0) 
                                OR (@IsNotify <> 0 
                                    AND Notification.NotificationId >= 
                                    (CASE When (SELECT COUNT(1)
												FROM Notification N 
												WHERE (@ClientId IS NULL OR N.ClientId	= Client.ClientId)
						                        AND	  (N.eReadStatus = 2 OR N.eReadStatus = 3)) = 0
											THEN (SELECT MAX(N.NotificationId) 
                                                  FROM Notification N
                                                  WHERE (@ClientId IS NULL OR N.ClientId = Client.ClientId)
						                          ) - 4
											Else (SELECT MIN(N.NotificationId)
												FROM Notification N
												WHERE (@ClientId IS NULL OR N.ClientId	= Client.ClientId)
						                        AND	  (N.eReadStatus = 2 OR N.eReadStatus = 3)) END)))

                                    --(SELECT MIN(NotiFy.NotificationId)
						            --FROM Notification NotiFy 
						            --WHERE (@ClientId IS NULL OR NotiFy.ClientId	= @ClientId)
						            --AND	  (eReadStatus = 2 OR eReadStatus = 3)))) --Read = 1, Unread = 2, WithHold = 3),

Group By
    Notification.NotificationId,
    Notification.ComponantId,
    Notification.eComponantType,
    Notification.NotificationText,
    Notification.eNotificationType,
    Notification.InsertTime,
    Notification.ReadTime,
    Notification.eReadStatus,
    Notification.eViewStatus,

	Client.ClientName,
	Client.MobileNo,
	
	FromClient.ClientName,
	FromClient.MobileNo,
	
	FromDisplay.DisplayNo,
	FromDisplay.GlobalIP,
	FromDisplay.LastConnectionError,
	
	Client.ClientId,
	FromDisplay.DisplayId,
	FromDisplay.DisplayNo

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)

--ORDER BY InsertTime DESC
";
        }
        #endregion qry_Notification

        #region qry_NotificationCompact
        /// <summary>
        /// Returns a slimmer notification list with a type label, read status and separately
        /// formatted date and time columns, using the same filters and paging as qry_Notification.
        /// </summary>
        public static string qry_NotificationCompact()
        {
            // The @IsNotify filter keeps rows with an Id at or above a cutoff. If the client has
            // no notifications with eReadStatus 2 or 3, the cutoff is the highest Id minus 4: with
            // a top Id of 120 that keeps Ids 116 to 120. Otherwise the cutoff is the lowest Id
            // still in status 2 or 3. When @ClientId is NULL the subqueries range over all
            // notifications. CONVERT styles 5 and 108 yield the date and time text columns, and
            // FullNotificationText is placed ahead of the #SM columns.
            return
            GetINQuery("eNotificationTypeIn")
             + GetINQuery("eReadStatusIn")
             + GetINQuery("eViewStatusIn")

             + @"
--qry_NotificationCompact
SELECT 
    Case When (@FromRow Is Null AND @ToRow Is Null)	Then 0
	Else ROW_NUMBER() OVER (ORDER BY InsertTime DESC) END as RowIndex,
    Notification.NotificationId,
    Notification.eNotificationType,
    Notification.InsertTime,
    
    CASE WHEN Notification.eNotificationType = 1 THEN 'Display Lost Connection'
		 WHEN Notification.eNotificationType = 2 THEN 'Display Error'
		 WHEN Notification.eNotificationType = 3 THEN 'Reminder'
		 WHEN Notification.eNotificationType = 4 THEN 'Client Contact'
		 WHEN Notification.eNotificationType = 5 THEN 'RFQ Purchase'
		 WHEN Notification.eNotificationType = 6 THEN 'RFQ Sales' END As NotificationType,
    
    Notification.NotificationText,
    Notification.eReadStatus,
    
	CONVERT(VARCHAR(8), Notification.InsertTime, 5) NotificationDate,
	convert(varchar(10), Notification.InsertTime, 108) NotificationTime 

INTO #SM
From Notification
	LEFT Join Client On Client.ClientId = Notification.ClientId
	LEFT Join Client FromClient On FromClient.ClientId = Notification.ComponantId AND Notification.eComponantType = 1		--1:Client
	LEFT Join Display FromDisplay On FromDisplay.DisplayId = Notification.ComponantId AND Notification.eComponantType = 2	--2:Display
	
Where	(@NotificationId	    IS NULL OR Notification.NotificationId  = @NotificationId)
    AND (@ClientId	            IS NULL OR Client.ClientId			= @ClientId)
	
    AND (@FromTime	            IS NULL OR Notification.InsertTime  >= @FromTime)
    AND (@ToTime	            IS NULL OR Notification.InsertTime  <= @ToTime)
    AND (@NotificationText      IS NULL OR Notification.NotificationText    LIKE '%' + @NotificationText +'%')
	AND (@eNotificationType	    IS NULL OR Notification.eNotificationType  = @eNotificationType)
    AND	(@eNotificationTypeIn	IS NULL OR Notification.eNotificationType   IN(SELECT #eNotificationTypeIn.Id FROM #eNotificationTypeIn))
    AND	(@eReadStatusIn	        IS NULL OR Notification.eReadStatus         IN(SELECT #eReadStatusIn.Id FROM #eReadStatusIn))
    AND	(@eViewStatusIn	        IS NULL OR Notification.eViewStatus         IN(SELECT #eViewStatusIn.Id FROM #eViewStatusIn))
	AND (@eViewStatus	        IS NULL OR Notification.eViewStatus     = @eViewStatus)
	
	AND (@ComponantId	        IS NULL OR Notification.ComponantId     = @ComponantId)
	AND (@eComponantType        IS NULL OR Notification.eComponantType  = @eComponantType)

    AND (@IsNotify	            IS NULL OR (@IsNotify = 0) 
                                OR (@IsNotify <> 0 
                                    AND Notification.NotificationId >= 
                                    (CASE When (SELECT COUNT(1)
												FROM Notification N 
												WHERE (@ClientId IS NULL OR N.ClientId	= Client.ClientId)
						                        AND	  (N.eReadStatus = 2 OR N.eReadStatus = 3)) = 0
											THEN (SELECT MAX(N.NotificationId) 
                                                  FROM Notification N
                                                  WHERE (@ClientId IS NULL OR N.ClientId = Client.ClientId)
						                          ) - 4
											Else (SELECT MIN(N.NotificationId)
												FROM Notification N
												WHERE (@ClientId IS NULL OR N.ClientId	= Client.ClientId)
						                        AND	  (N.eReadStatus = 2 OR N.eReadStatus = 3)) END)))
Group By
    Notification.NotificationId,
    Notification.NotificationText,
    Notification.eNotificationType,
    Notification.InsertTime,

    FromDisplay.DisplayNo,
    Notification.eReadStatus  

SELECT 
    NotificationText FullNotificationText,
	#SM.*,
	(Select Count(1) From #SM) TotalRecord
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)

--ORDER BY InsertTime DESC
";
        }
        #endregion qry_NotificationCompact

        #region qry_Address_Join
        /// <summary>
        /// Returns LEFT JOINs from the given address key expression to Address and its Area, City,
        /// State and Country rows, so rows without an address are kept with NULL address columns.
        /// </summary>
        static string AddressJoin(string AddressFK)
        {
            // AddressFK is pasted into the SQL text as given, so it must be a column expression
            // valid in the caller's FROM clause. The Area, City, State and Country joins read
            // Address columns, so they have to follow the Address join.
            return " LEFT JOIN Address   ON Address.AddressId    = " + AddressFK + @" LEFT JOIN Area      ON Area.AreaId          = Address.AreaId
    LEFT JOIN City      ON City.CityId          = Address.CityId
    LEFT JOIN State     ON State.StateId        = Address.StateId
    LEFT JOIN Country   ON Country.CountryId    = Address.CountryId ";
        }
        #endregion qry_Address_Join

        #region qry_Address_FullAddress
        /// <summary>
        /// Returns a select-list fragment with no leading or trailing comma, so the caller places
        /// commas around it; it needs the tables joined by AddressJoin.
        /// </summary>
        static string FullAddress()
        {
            // Both computed columns skip NULL or empty parts and add ", " after each part they
            // keep. Address1 'A1' with an empty Address2 gives Address 'A1, '. Adding area 'AR',
            // city 'CT' and pincode 123 gives FullAddress 'A1, AR, CT,  - 123', since the pincode
            // part begins with ' - ' after the city's trailing comma and space. State and country
            // names do not appear in FullAddress.
            return @"Address.Pincode,
    Address.Address1,
    Address.Address2,
    Address.Latitude,
    Address.Longitude,

    Area.AreaName,
    Area.Pincode as AreaPincode,

    City.CityId,
    City.CityName,

    State.StateName,
    State.StateId,

    Country.CountryName,
    Country.CountryId,
    Country.CurrencyCode,
    Case When Address.Address1 Is NULL Or Address.Address1 = '' Then '' Else Address.Address1 + ', ' End
    + Case When Address.Address2 Is NULL Or Address.Address2 = '' Then '' Else Address.Address2 + ', ' End As Address,

    Case When Address.Address1 Is NULL Or Address.Address1 = '' Then '' Else Address.Address1 + ', ' End
    + Case When Address.Address2 Is NULL Or Address.Address2 = '' Then '' Else Address.Address2 + ', ' End
    + Case When Area.AreaName Is NULL Or Area.AreaName = '' Then '' Else Area.AreaName + ', ' End
    + Case When City.CityName Is NULL Or City.CityName = '' Then '' Else City.CityName + ', ' End
    + Case When Area.Pincode  Is NULL Or Area.Pincode = '' Then '' Else ' - ' + Convert(varchar, Area.Pincode) End As FullAddress ";
        }
        #endregion qry_Address_FullAddress

        #region qry_Address_Condition
        /// <summary>
        /// Returns OR clauses for a substring search over address, area, city, state and country
        /// names.
        /// </summary>
        static string AddressMasterSearch()
        {
            // The fragment starts with OR, so it must follow an existing condition inside the
            // caller's parenthesised @MasterSearch group; outside such a group, the OR would
            // loosen the whole WHERE clause.
            return @" OR Address.Pincode	 LIKE '%' + @MasterSearch +'%'
                  OR Address.Address1	 LIKE '%' + @MasterSearch +'%'
                  OR Address.Address2	 LIKE '%' + @MasterSearch +'%'
                  OR Area.AreaName	     LIKE '%' + @MasterSearch +'%'
                  OR City.CityName	     LIKE '%' + @MasterSearch +'%'
                  OR State.StateName	 LIKE '%' + @MasterSearch +'%'
                  OR Country.CountryName LIKE '%' + @MasterSearch +'%' ";
        }
        #endregion qry_Address_Condition

        #region qry_Address_RestCondition
        /// <summary>
        /// Returns AND clauses for exact-match address filters, to be appended after an existing
        /// WHERE condition.
        /// </summary>
        static string AddressCondition()
        {
            // Each clause passes when its parameter is NULL. @Pincode matches either the address's
            // own pincode or its area's pincode, so one value finds rows through either column.
            return @" AND	(@AddressId	            IS NULL OR Address.AddressId	    = @AddressId)
	AND	(@AreaId	            IS NULL OR Area.AreaId	            = @AreaId)
	AND	(@CityId	            IS NULL OR City.CityId	            = @CityId)
    AND (@StateId	            IS NULL OR State.StateId	        = @StateId)
    AND (@CountryId	            IS NULL OR Country.CountryId	    = @CountryId)

	AND (@AreaName		        IS NULL OR Area.AreaName	        = @AreaName)
	AND (@Pincode			    IS NULL OR Address.Pincode			= @Pincode
                                        OR Area.Pincode	            = @Pincode)
    AND (@CityName		        IS NULL OR City.CityName	        = @CityName)
    AND (@StateName		        IS NULL OR State.StateName	        = @StateName)
    AND (@CountryName		    IS NULL OR Country.CountryName	    = @CountryName) ";
        }
        #endregion qry_Address_RestCondition

        #region qry_Address_GroupBy
        /// <summary>
        /// Returns the plain address columns from FullAddress for use in a GROUP BY. The computed
        /// Address and FullAddress columns are built only from these columns, so grouping by this
        /// list keeps them valid in an aggregated query.
        /// </summary>
        static string AddressGroupBy()
        {
            // The list has no leading or trailing comma, so the caller supplies the comma that
            // joins it to the rest of the GROUP BY.
            return @"Address.Address1,
    Address.Address2,
    Address.Pincode,
    Address.Latitude,
    Address.Longitude,

    Area.AreaName,
    Area.Pincode,

    City.CityId,
    City.CityName,

    State.StateName,
    State.StateId,

    Country.CountryName,
    Country.CountryId,
    Country.CurrencyCode";
        }
        #endregion qry_Address_GroupBy

        #region qry_Custom_Update_SMSSubscription_Balance
        /// <summary>
        /// Returns an UPDATE that charges SMS usage to one subscription row.
        /// </summary>
        public static string qry_Custom_Update_SMSSubscription_Balance()
        {
            // The addition is done inside the UPDATE, so the database reads and writes UsedSMS in
            // one statement instead of the caller reading the value first. A negative
            // @SMSDeduction lowers the count, and a NULL UsedSMS stays NULL after the addition.
            return @"
UPDATE SMSSubscription
	SET
		UsedSMS = UsedSMS + @SMSDeduction
	WHERE
		SMSSubscriptionId = @SMSSubscriptionId
";
        }
        #endregion qry_Custom_Update_SMSSubscription_Balance

        #region qry_GetMaxSMSGroupDetailMasterSerialNo
        /// <summary>
        /// Returns the highest SerialNo among SMSGroupDetailMaster rows that match the optional
        /// client, group and status filters.
        /// </summary>
        public static string qry_GetMaxSMSGroupDetailMasterSerialNo()
        {
            // MAX over no matching rows gives a single row with NULL SerialNo, not an empty
            // result, so callers must handle NULL. @eStatus keeps one status and @eStatusNot drops
            // one; both can be set at once. RETURN ends the batch after the SELECT.
            return @"
SELECT MAX(SerialNo) as SerialNo

From SMSGroupDetailMaster
Where 
	(@ClientId		    IS NULL OR SMSGroupDetailMaster.ClientId	        = @ClientId)
AND	(@SMSMemberGroupId	IS NULL OR SMSGroupDetailMaster.SMSMemberGroupId	= @SMSMemberGroupId)

AND	(@eStatus			IS NULL OR SMSGroupDetailMaster.eStatus		    = @eStatus)
AND	(@eStatusNot		IS NULL OR SMSGroupDetailMaster.eStatus		    <> @eStatusNot)
RETURN
";
        }
        #endregion qry_GetMaxSMSGroupDetailMasterSerialNo

        #region qry_SMSAutoLog
        /// <summary>
        /// Returns the paged SMS log list with text labels for the status, response, source and
        /// route codes, plus client, provider, event and delivery-response details.
        /// </summary>
        public static string qry_SMSAutoLog()
        {
            // The GetINQuery prefix comes before the SELECT, whose @SMSAutoLogIdIn filter reads
            // #SMSAutoLogIdIn. Client and SMSProvider are INNER JOINs, so a log row without a
            // matching client or provider is left out; event and delivery-response rows are
            // optional. SMSEventName uses the event's name when an event row joined and
            // 'BirthdayWish' when none joined and eSMSSource is 9. Rows are numbered newest first
            // by SMSSendTime, and @FromDate and @ToDate are inclusive bounds on that column.
            // TotalRecord and TotalDeduction are computed over all of #SM before paging, so they
            // report totals for every match and not just the returned page.
            return GetINQuery("SMSAutoLogIdIn") +
@"
--qry_SMSAutoLog
SELECT 
    Case When (@FromRow Is Null AND @ToRow Is Null)	Then 0
	Else ROW_NUMBER() OVER (ORDER BY SMSAutoLog.SMSSendTime DESC) END as RowIndex,

	SMSAutoLog.SMSAutoLogId,
	SMSAutoLog.SMSText,
	SMSAutoLog.MobileNo,
	SMSAutoLog.eSMSStatus,
	SMSAutoLog.eSMSResponse,
	SMSAutoLog.InsertDate,
	SMSAutoLog.SMSSendTime,
	SMSAutoLog.eSMSSource,
	SMSAutoLog.SMSDeduction,
	SMSAutoLog.SenderName,
	SMSAutoLog.eRouteType,
	SMSAutoLog.MessageId,
	SMSAutoLog.IsUnicode,
	SMSAutoLog.SMSTemplateId,
	
	Case When SMSAutoLog.eSMSStatus = 1 Then 'Null'
		 When SMSAutoLog.eSMSStatus = 2 Then 'PendingSubmission'
		 When SMSAutoLog.eSMSStatus = 3 Then 'Submitted'
		 When SMSAutoLog.eSMSStatus = 4 Then 'InProgress'
		 When SMSAutoLog.eSMSStatus = 5 Then 'Completed'
		 When SMSAutoLog.eSMSStatus = 6 Then 'Responded' END Status,
		 
	Case When SMSAutoLog.eSMSResponse = 1 Then 'Null'
		 When SMSAutoLog.eSMSResponse = 2 Then 'Pending'
		 When SMSAutoLog.eSMSResponse = 3 Then 'Succeeded'
		 When SMSAutoLog.eSMSResponse = 4 Then 'Fail' END Response,
		 
	Case When SMSAutoLog.eSMSSource = 1 Then 'Null'
		 When SMSAutoLog.eSMSSource = 2 Then 'HttpRequest'
		 When SMSAutoLog.eSMSSource = 3 Then 'ServiceCallSingle'
		 When SMSAutoLog.eSMSSource = 4 Then 'ServiceCallMulti'
		 When SMSAutoLog.eSMSSource = 5 Then 'WebSite'
		 When SMSAutoLog.eSMSSource = 6 Then 'SMSApplication' END Source,
		 
	Case When SMSAutoLog.eRouteType = 1 Then 'Transactional'
		 When SMSAutoLog.eRouteType = 2 Then 'Promotional' END Route,
	
	Client.ClientId,
	Client.ClientName,
	
	SMSProvider.SMSProviderId,
	SMSProvider.SMSProviderName,

    SMSClientEvent.SMSCLientEventId,
    Case When SMSClientEvent.SMSCLientEventId Is Not Null Then SMSClientEvent.SMSEventName
         When eSMSSource = 9 Then 'BirthdayWish' End SMSEventName,
	SMSClientEvent.SMSDate,

	SMSDeliveryResponse.SMSDeliveryResponseId,
	SMSDeliveryResponse.DeliveryResponseName

INTO #SM
From SMSAutoLog
	INNER JOIN Client ON Client.ClientId = SMSAutoLog.ClientId
	INNER JOIN SMSProvider ON SMSProvider.SMSProviderId = SMSAutoLog.SMSProviderId
	LEFT JOIN SMSDeliveryResponse ON SMSDeliveryResponse.SMSDeliveryResponseId = SMSAutoLog.DeliveryResponseId 
	LEFT JOIN SMSClientEvent ON SMSClientEvent.SMSClientEventId = SMSAutoLog.EventId

Where
		(@SMSAutoLogId		IS NULL OR SMSAutoLog.SMSAutoLogId	= @SMSAutoLogId)
	AND	(@eSMSStatus		IS NULL OR SMSAutoLog.eSMSStatus	= @eSMSStatus)
	AND	(@eSMSResponse		IS NULL OR SMSAutoLog.eSMSResponse	= @eSMSResponse)
    AND (@eSMSSource		IS NULL OR SMSAutoLog.eSMSSource	= @eSMSSource)
    AND (@eRouteType		IS NULL OR SMSAutoLog.eRouteType	= @eRouteType)
	AND (@SenderIdName      IS NULL OR SMSAutoLog.SenderName LIKE '%' + @SenderIdName + '%')

    AND (@IsUnicode			IS NULL OR SMSAutoLog.IsUnicode		        = @IsUnicode)
    AND (@SMSClientEventId	IS NULL OR SMSClientEvent.SMSClientEventId	= @SMSClientEventId)
    AND (@SMSEventName		IS NULL OR SMSClientEvent.SMSEventName		= @SMSEventName)
    
    AND (@ClientId				IS NULL OR Client.ClientId	= @ClientId)
    AND (@SMSProviderId			IS NULL OR SMSProvider.SMSProviderId	= @SMSProviderId)
    AND (@SMSDeliveryResponseId	IS NULL OR SMSDeliveryResponse.SMSDeliveryResponseId	= @SMSDeliveryResponseId)
    AND (@DeliveryResponseName  IS NULL OR SMSDeliveryResponse.DeliveryResponseName	= @DeliveryResponseName)
    AND	(@SMSAutoLogIdIn        IS NULL OR SMSAutoLog.SMSAutoLogId   IN(SELECT #SMSAutoLogIdIn.Id FROM #SMSAutoLogIdIn))

    AND	(@MasterSearch		    IS NULL OR SMSAutoLog.SMSText					LIKE '%' + @MasterSearch +'%'
										OR SMSAutoLog.MobileNo					LIKE '%' + @MasterSearch +'%'
										OR SMSAutoLog.SenderName				LIKE '%' + @MasterSearch +'%'
										OR SMSAutoLog.Response					LIKE '%' + @MasterSearch +'%'
										OR Client.ClientName				LIKE '%' + @MasterSearch +'%'
										OR SMSProvider.SMSProviderName		LIKE '%' + @MasterSearch +'%'
                                        OR SMSDeliveryResponse.DeliveryResponseName		LIKE '%' + @MasterSearch +'%')

    AND (@FromDate		        IS NULL OR SMSAutoLog.SMSSendTime   >= @FromDate)
    AND (@ToDate		        IS NULL OR SMSAutoLog.SMSSendTime   <= @ToDate)

Group By 
SMSAutoLog.SMSAutoLogId,
	SMSAutoLog.SMSText,
	SMSAutoLog.MobileNo,
	SMSAutoLog.eSMSStatus,
	SMSAutoLog.eSMSResponse,
	SMSAutoLog.InsertDate,
	SMSAutoLog.SMSSendTime,
	SMSAutoLog.eSMSSource,
	SMSAutoLog.SMSDeduction,
	SMSAutoLog.SenderName,
	SMSAutoLog.eRouteType,
	SMSAutoLog.MessageId,
	SMSAutoLog.IsUnicode,
	SMSAutoLog.SMSTemplateId,
	
    Client.ClientId,
	Client.ClientName,
	
	SMSProvider.SMSProviderId,
	SMSProvider.SMSProviderName,

    SMSClientEvent.SMSCLientEventId,
	SMSClientEvent.SMSEventName,
	SMSClientEvent.SMSDate,

	SMSDeliveryResponse.SMSDeliveryResponseId,
	SMSDeliveryResponse.DeliveryResponseName

SELECT 
	#SM.*,
	(Select Count(1) From #SM) TotalRecord,
	(Select Sum(#SM.SMSDeduction) From #SM) TotalDeduction
FROM #SM

WHERE (@FromRow Is NULL OR RowIndex >= @FromRow)
	AND (@ToRow Is NULL OR RowIndex <= @ToRow)

--ORDER BY SMSAutoLog.SMSSendTime DESC
";
        }
        #endregion qry_SMSAutoLog
    }
}
