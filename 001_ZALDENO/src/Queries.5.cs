/*
 * Builds the SQL that lists SMS client events only for clients who have auto event wishes on and
 * at least one member in a member group that also has them on. As in the other queries, each
 * filter is skipped when its parameter is NULL, and the GetINQuery prefix comes first so the
 * ClientIdIn filter can read #ClientIdIn.
 */
namespace ZALDENO
{
    public partial class Queries
    {
        public static string qry_SMSClientEventGroupMember()
        {
            // Joining SMSMember yields one row per member, so a client with 40 members would
            // repeat each event 40 times; the GROUP BY over every selected column folds those back
            // to one row per event. No ORDER BY is given.
            return GetINQuery("ClientIdIn") + @"
--qry_SMSClientEventGroupMember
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

    Client.ClientId,
    Client.ClientName,
    Client.SMSProviderId,
    Client.MobileNo,
    Client.eRouteType,
    Client.eDefaultLanguage
	
From SMSClientEvent
	INNER JOIN Client ON Client.ClientId = SMSClientEvent.ClientId AND Client.IsAutoEventWish <> 0
	INNER JOIN SMSMemberGroup ON SMSMemberGroup.ClientId = Client.ClientId AND SMSMemberGroup.IsAutoEventWish <> 0  
	INNER JOIN SMSMember ON SMSMember.SMSMemberGroupId = SMSMemberGroup.SMSMemberGroupId
	LEFT JOIN SMSTemplate ON SMSTemplate.SMSTemplateId = SMSClientEvent.SMSTemplateId

Where
		(@SMSClientEventId  IS NULL OR SMSClientEvent.SMSClientEventId	= @SMSClientEventId)
	AND	(@SMSTemplateId 	IS NULL OR SMSTemplate.SMSTemplateId	= @SMSTemplateId)
    AND (@SMSEventName		IS NULL OR SMSClientEvent.SMSEventName	= @SMSEventName)
    AND (@SMSEventNameLike	IS NULL OR SMSClientEvent.SMSEventName	LIKE '%' + @SMSEventNameLike +'%')
	AND	(@ClientId       	IS NULL OR Client.ClientId	= @ClientId)
	AND	(@IsSMSClient       IS NULL OR Client.IsSMSClient	= @IsSMSClient)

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

Group By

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

    Client.ClientId,
    Client.ClientName,
    Client.SMSProviderId,
    Client.MobileNo,
    Client.eRouteType,
    Client.eDefaultLanguage
";
        }
    }
}
