/*
 * Builds a two-statement SQL batch that pages through the automatic SMS log, newest send time
 * first. The first statement writes filtered, grouped rows into #SM with a RowIndex; the second
 * returns the requested window together with TotalRecord and TotalDeduction computed over all
 * filtered rows. The GetINQuery prefix comes first because the SMSAutoLogIdIn filter reads
 * #SMSAutoLogIdIn.
 */
namespace ZALDENO
{
    public partial class Queries
    {
        /// <summary>
        /// SMSEventName shows the linked event's name, falls back to BirthdayWish when there is no
        /// event and eSMSSource is 9, and is NULL otherwise; Mobile_SendrId and Client_Response
        /// join two values with a &lt;br/&gt; break, with ISNULL keeping the client name when no
        /// delivery response is linked.
        /// </summary>
        public static string qry_SMSAutoLogCompact()
        {
            // With @FromRow 1, @ToRow 10 and 50 matches, ten rows come back, each carrying
            // TotalRecord 50 and the deduction sum of all 50; with both NULL every RowIndex is 0
            // and all rows return. Event and delivery-response filters exclude logs lacking those
            // links, since both tables are left-joined.
            return GetINQuery("SMSAutoLogIdIn") + @"
--qry_SMSAutoLogCompact
SELECT 
    Case When (@FromRow Is Null AND @ToRow Is Null)	Then 0
		Else ROW_NUMBER() OVER (ORDER BY SMSAutoLog.SMSSendTime DESC) END as RowIndex,

	SMSAutoLog.SMSAutoLogId,
	SMSAutoLog.SMSText,
	SMSAutoLog.SenderName,
	SMSAutoLog.SMSTemplateId,
    SMSAutoLog.eSMSSource,

	Client.ClientName,
	Client.ClientId,
	SMSAutoLog.MobileNo,
	SMSAutoLog.SMSSendTime,
	SMSAutoLog.SMSDeduction,
    SMSClientEvent.SMSCLientEventId,
    Case When SMSClientEvent.SMSCLientEventId Is Not Null Then SMSClientEvent.SMSEventName
         When SMSAutoLog.eSMSSource = 9 Then 'BirthdayWish' End SMSEventName,
	SMSAutoLog.MobileNo + '<br/>' + SMSAutoLog.SenderName Mobile_SendrId,
    Client.ClientName + '<br/>' + ISNULL(SMSDeliveryResponse.DeliveryResponseName, '') Client_Response

INTO #SM
From SMSAutoLog
	INNER JOIN Client ON Client.ClientId = SMSAutoLog.ClientId
	LEFT JOIN SMSClientEvent ON SMSClientEvent.SMSClientEventId = SMSAutoLog.EventId
	LEFT JOIN SMSDeliveryResponse ON SMSDeliveryResponse.SMSDeliveryResponseId = SMSAutoLog.DeliveryResponseId 
	
Where
		(@SMSAutoLogId		IS NULL OR SMSAutoLog.SMSAutoLogId		= @SMSAutoLogId)
	AND	(@eSMSStatus		IS NULL OR SMSAutoLog.eSMSStatus	= @eSMSStatus)
	AND	(@eSMSResponse		IS NULL OR SMSAutoLog.eSMSResponse	= @eSMSResponse)
    AND (@eSMSSource		IS NULL OR SMSAutoLog.eSMSSource	= @eSMSSource)
    AND (@eRouteType		IS NULL OR SMSAutoLog.eRouteType	= @eRouteType)
	AND (@SenderIdName      IS NULL OR SMSAutoLog.SenderName LIKE '%' + @SenderIdName + '%')

    AND (@IsUnicode			IS NULL OR SMSAutoLog.IsUnicode		= @IsUnicode)
    AND (@SMSClientEventId	IS NULL OR SMSClientEvent.SMSClientEventId		= @SMSClientEventId)
    AND (@SMSEventName		IS NULL OR SMSClientEvent.SMSEventName		= @SMSEventName)
    
    AND (@ClientId				IS NULL OR Client.ClientId	= @ClientId)
    AND	(@SMSAutoLogIdIn        IS NULL OR SMSAutoLog.SMSAutoLogId   IN(SELECT #SMSAutoLogIdIn.Id FROM #SMSAutoLogIdIn))
    AND (@SMSProviderId			IS NULL OR SMSAutoLog.SMSProviderId	= @SMSProviderId)
    AND (@SMSDeliveryResponseId	IS NULL OR SMSDeliveryResponse.SMSDeliveryResponseId	= @SMSDeliveryResponseId)
    AND (@DeliveryResponseName  IS NULL OR SMSDeliveryResponse.DeliveryResponseName	= @DeliveryResponseName)

    AND	(@MasterSearch		    IS NULL OR SMSAutoLog.SMSText       LIKE '%' + @MasterSearch +'%'
										OR SMSAutoLog.MobileNo		LIKE '%' + @MasterSearch +'%'
										OR SMSAutoLog.SenderName	LIKE '%' + @MasterSearch +'%'
										OR SMSAutoLog.Response		LIKE '%' + @MasterSearch +'%'
										OR Client.ClientName		LIKE '%' + @MasterSearch +'%')

    AND (@FromDate		        IS NULL OR SMSAutoLog.SMSSendTime   >= @FromDate)
    AND (@ToDate		        IS NULL OR SMSAutoLog.SMSSendTime   <= @ToDate)

Group By 
    SMSAutoLog.SMSAutoLogId,
	SMSAutoLog.SMSText,
	SMSAutoLog.SenderName,
	SMSAutoLog.SMSTemplateId,
	Client.ClientName,
	Client.ClientId,
	SMSAutoLog.MobileNo,
	SMSAutoLog.SMSSendTime,
	SMSAutoLog.SMSDeduction,
    SMSClientEvent.SMSCLientEventId,
	SMSClientEvent.SMSEventName,
    SMSDeliveryResponse.DeliveryResponseName,
    SMSAutoLog.eSMSSource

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
    }
}
