/*
 * Builds the SQL that lists group detail rows, each tying a member to a detail master, with that
 * master's member group and client. Filters are optional and skipped when NULL, and the GetINQuery
 * prefix comes first because the SMSMemberGroupIdIn filter reads #SMSMemberGroupIdIn.
 */
namespace ZALDENO
{
    public partial class Queries
    {
        /// <summary>
        /// Although SMSGroupDetailMaster is left-joined, the following inner joins to
        /// SMSMemberGroup and Client compare against the master's columns, so a detail whose
        /// master, group or client is missing produces no row.
        /// </summary>
        public static string qry_SMSGroupDetail()
        {
            // The client is taken from the detail master rather than the member, and @SerialNo,
            // @DetailName and the status filters all act on the master, so every detail under a
            // matching master is returned; @MasterSearch matches group, detail or client name but
            // no member field, and results sort by status, client id and detail master id.
            return GetINQuery("SMSMemberGroupIdIn") + @"
Select
    SMSGroupDetail.SMSGroupDetailid,
    SMSGroupDetail.DetailInfo,

    SMSMember.SMSMemberId,
    SMSMember.MemberName,
    SMSMember.MobileNo,
    SMSMember.DOB,

	SMSGroupDetailMaster.SMSGroupDetailMasterId,
	SMSGroupDetailMaster.DetailName,
	SMSGroupDetailMaster.SerialNo,
	SMSGroupDetailMaster.eStatus,

    SMSMemberGroup.SMSMemberGroupId,
	SMSMemberGroup.SMSMemberGroupName,
	SMSMemberGroup.IsAutoEventWish,
    	
    Client.ClientId,
    Client.ClientName

From SMSGroupDetail
	INNER JOIN SMSMember   On SMSMember.SMSMemberId  = SMSGroupDetail.SMSMemberId
	LEFT JOIN SMSGroupDetailMaster   On SMSGroupDetailMaster.SMSGroupDetailMasterId  = SMSGroupDetail.SMSGroupDetailMasterId
	INNER JOIN SMSMemberGroup         On SMSMemberGroup.SMSMemberGroupId  = SMSGroupDetailMaster.SMSMemberGroupId
	INNER JOIN Client                 On Client.ClientId  = SMSGroupDetailMaster.ClientId
	
Where
	    (@SMSGroupDetailid      	IS NULL OR SMSGroupDetail.SMSGroupDetailid          	= @SMSGroupDetailid)
	AND (@SMSMemberId	            IS NULL OR SMSMember.SMSMemberId	                    = @SMSMemberId)
	AND (@SMSGroupDetailMasterId	IS NULL OR SMSGroupDetailMaster.SMSGroupDetailMasterId	= @SMSGroupDetailMasterId)
	AND	(@SerialNo		            IS NULL OR SMSGroupDetailMaster.SerialNo	            = @SerialNo)
    AND (@DetailName		        IS NULL OR SMSGroupDetailMaster.DetailName	            = @DetailName)
    AND (@DetailNameLike            IS NULL OR SMSGroupDetailMaster.DetailName	            LIKE '%' + @DetailNameLike +'%')

    AND	(@SMSMemberGroupId		    IS NULL OR SMSMemberGroup.SMSMemberGroupId	    = @SMSMemberGroupId)
    AND	(@SMSMemberGroupIdIn	    IS NULL OR SMSMemberGroup.SMSMemberGroupId      IN(SELECT #SMSMemberGroupIdIn.Id FROM #SMSMemberGroupIdIn))
    AND (@IsAutoEventWish		IS NULL OR SMSMemberGroup.IsAutoEventWish	= @IsAutoEventWish)

    AND (@ClientId				    IS NULL OR Client.ClientId	                    = @ClientId)

    AND	(@MasterSearch		        IS NULL OR SMSMemberGroup.SMSMemberGroupName	LIKE '%' + @MasterSearch +'%'
                                        OR SMSGroupDetailMaster.DetailName	        LIKE '%' + @MasterSearch +'%'
                                        OR Client.ClientName	                    LIKE '%' + @MasterSearch +'%')

    AND (@eStatus 				IS NULL OR SMSGroupDetailMaster.eStatus	= @eStatus)
    AND (@eStatusNot 			IS NULL OR SMSGroupDetailMaster.eStatus	<> @eStatusNot)

ORDER BY SMSGroupDetailMaster.eStatus, Client.ClientId, SMSGroupDetailMaster.SMSGroupDetailMasterId
";
        }
    }
}
