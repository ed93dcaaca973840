/*
 * Builds the SQL that lists group detail master entries with their member group and client,
 * narrowed by optional filters that are skipped when NULL. The GetINQuery text is prefixed because
 * the SMSMemberGroupIdIn filter reads the temp table #SMSMemberGroupIdIn.
 */
namespace ZALDENO
{
    public partial class Queries
    {
        /// <summary>
        /// The client comes from the master's own ClientId, not from the member group, and a master
        /// without a group still appears with NULL group columns because SMSMemberGroup is
        /// left-joined.
        /// </summary>
        public static string qry_SMSGroupDetailMaster()
        {
            // Any filter on group columns, such as @SMSMemberGroupId or @IsAutoEventWish, excludes
            // those group-less masters since a NULL comparison never matches; rows sort by status,
            // client name, group name and SerialNo.
            return GetINQuery("SMSMemberGroupIdIn") + @"
Select
	SMSGroupDetailMaster.SMSGroupDetailMasterId,
	SMSGroupDetailMaster.DetailName,
	SMSGroupDetailMaster.SerialNo,
	SMSGroupDetailMaster.eStatus,

    SMSMemberGroup.SMSMemberGroupId,
	SMSMemberGroup.SMSMemberGroupName,
	SMSMemberGroup.IsAutoEventWish,
    	
    Client.ClientId,
    Client.ClientName

From SMSGroupDetailMaster
	LEFT JOIN SMSMemberGroup   On SMSMemberGroup.SMSMemberGroupId  = SMSGroupDetailMaster.SMSMemberGroupId
	INNER JOIN Client           On Client.ClientId  = SMSGroupDetailMaster.ClientId
	
Where
	    (@SMSGroupDetailMasterId	IS NULL OR SMSGroupDetailMaster.SMSGroupDetailMasterId	= @SMSGroupDetailMasterId)
	AND	(@SerialNo		            IS NULL OR SMSGroupDetailMaster.SerialNo	            = @SerialNo)
    AND (@DetailName		        IS NULL OR SMSGroupDetailMaster.DetailName	            = @DetailName)
    AND (@DetailNameLike            IS NULL OR SMSGroupDetailMaster.DetailName	            LIKE '%' + @DetailNameLike +'%')

    AND	(@SMSMemberGroupId		    IS NULL OR SMSMemberGroup.SMSMemberGroupId	    = @SMSMemberGroupId)
    AND	(@SMSMemberGroupIdIn	    IS NULL OR SMSMemberGroup.SMSMemberGroupId      IN(SELECT #SMSMemberGroupIdIn.Id FROM #SMSMemberGroupIdIn))
    AND (@IsAutoEventWish		    IS NULL OR SMSMemberGroup.IsAutoEventWish	= @IsAutoEventWish)

    AND (@ClientId				    IS NULL OR Client.ClientId	                    = @ClientId)

    AND	(@MasterSearch		        IS NULL OR SMSMemberGroup.SMSMemberGroupName	LIKE '%' + @MasterSearch +'%'
                                        OR SMSGroupDetailMaster.DetailName	        LIKE '%' + @MasterSearch +'%'
                                        OR Client.ClientName	                    LIKE '%' + @MasterSearch +'%')

    AND (@eStatus 				IS NULL OR SMSGroupDetailMaster.eStatus	= @eStatus)
    AND (@eStatusNot 			IS NULL OR SMSGroupDetailMaster.eStatus	<> @eStatusNot)

ORDER BY SMSGroupDetailMaster.eStatus, Client.ClientName, SMSMemberGroup.SMSMemberGroupName, SMSGroupDetailMaster.SerialNo
";
        }
    }
}
