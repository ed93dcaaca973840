/*
 * Builds the SQL that lists SMS client events with their client and optional template, narrowed by
 * a set of optional parameters. Every WHERE clause has the form (@P IS NULL OR ...), so a caller
 * passes NULL for any filter it does not want; passing only @ClientId = 5 returns just client 5's
 * events. The GetINQuery text is placed first because the ClientIdIn filter reads the temp table
 * #ClientIdIn.
 */
namespace ZALDENO
{
    public partial class Queries
    {
        /// <summary>
        /// TotalAutoWishOn and TotalAutoWishOff count every event sharing the row's SMSEventName,
        /// across all clients whose IsAutoEventWish is nonzero, so the WHERE filters do not narrow
        /// them; AutoWish maps eAutoWish 1 to ON, 2 to OFF and any other value to NULL.
        /// </summary>
        public static string qry_SMSClientEvent()
        {
            // @eStatus needs both the event and its client to have that status, while @eStatusNot
            // drops a row if either one has it; results sort by event status, then SMSDate.
            return GetINQuery("ClientIdIn") + @"
--qry_SMSClientEvent
Select
	SMSClientEvent.SMSClientEventId,
	SMSClientEvent.SMSDate,
	SMSClientEvent.eAutoWish,
	SMSClientEvent.eWishStatus,
	SMSClientEvent.eStatus,

    SMSTemplate.SMSTemplateId,
	SMSTemplate.TemplateName,
	SMSTemplate.SMSText,
	SMSTemplate.eUnicode,

	SMSClientEvent.SMSEventName,

    (SELECT COUNT(1) FROM SMSClientEvent SCE INNER JOIN Client SC ON SC.ClientId = SCE.ClientId WHERE SCE.SMSEventName = SMSClientEvent.SMSEventName AND SCE.eAutoWish = 1 AND SC.IsAutoEventWish <> 0) as TotalAutoWishOn,
    (SELECT COUNT(1) FROM SMSClientEvent SCE INNER JOIN Client SC ON SC.ClientId = SCE.ClientId WHERE SCE.SMSEventName = SMSClientEvent.SMSEventName AND SCE.eAutoWish = 2 AND SC.IsAutoEventWish <> 0) as TotalAutoWishOff,

    Client.ClientId,
    Client.ClientName,
    Client.SMSProviderId,
    Client.MobileNo,
    Client.eRouteType,
    Client.eDefaultLanguage,

	CASE WHEN SMSClientEvent.eAutoWish = 1 THEN 'ON'
		 WHEN SMSClientEvent.eAutoWish = 2 THEN 'OFF' END As AutoWish
	
From SMSClientEvent
	INNER JOIN Client ON Client.ClientId = SMSClientEvent.ClientId 
	LEFT JOIN SMSTemplate ON SMSTemplate.SMSTemplateId = SMSClientEvent.SMSTemplateId
	
Where
		(@SMSClientEventId  IS NULL OR SMSClientEvent.SMSClientEventId	= @SMSClientEventId)
	AND	(@SMSTemplateId 	IS NULL OR SMSTemplate.SMSTemplateId	= @SMSTemplateId)
    AND (@SMSEventName		IS NULL OR SMSClientEvent.SMSEventName	= @SMSEventName)
    AND (@SMSEventNameLike	IS NULL OR SMSClientEvent.SMSEventName	LIKE '%' + @SMSEventNameLike +'%')
	AND	(@ClientId       	IS NULL OR Client.ClientId	= @ClientId)
	AND	(@IsSMSClient       IS NULL OR Client.IsSMSClient	= @IsSMSClient)
	AND	(@IsAutoEventWish   IS NULL OR Client.IsAutoEventWish	= @IsAutoEventWish)

    AND	(@ClientIdIn        IS NULL OR Client.ClientId   IN(SELECT #ClientIdIn.Id FROM #ClientIdIn))

    AND	(@MasterSearch		IS NULL OR SMSClientEvent.SMSEventName	LIKE '%' + @MasterSearch +'%'
                                OR SMSTemplate.TemplateName	LIKE '%' + @MasterSearch +'%'
                                OR SMSTemplate.SMSText	    LIKE '%' + @MasterSearch +'%')

    AND (@SMSDate   IS NULL OR SMSClientEvent.SMSDate   = @SMSDate)
    AND (@FromDate  IS NULL OR SMSClientEvent.SMSDate   >= @FromDate)
    AND (@ToDate	IS NULL OR SMSClientEvent.SMSDate   <= @ToDate)

    AND (@eAutoWish	IS NULL OR SMSClientEvent.eAutoWish   = @eAutoWish)
    AND (@eWishStatus	IS NULL OR SMSClientEvent.eWishStatus   = @eWishStatus)

    AND (@eStatus 	IS NULL OR (SMSClientEvent.eStatus	= @eStatus
                                AND Client.eStatus	= @eStatus))

    AND (@eStatusNot    IS NULL OR (SMSClientEvent.eStatus	<> @eStatusNot
                                AND Client.eStatus	<> @eStatusNot))

ORDER BY SMSClientEvent.eStatus, SMSClientEvent.SMSDate
";
        }
    }
}
