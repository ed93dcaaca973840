/*
 * Returns all columns of SMSAutoLog joined to SMSDeliveryResponse; logs without a matching
 * response are dropped, and a NULL parameter disables its filter.
 */
namespace ZALDENO
{
    public partial class Queries
    {
        public static string qry_SMSAutoLogSubmitted()
        {
            return @"
Select *
From SMSAutoLog 
    Join SMSDeliveryResponse on SMSDeliveryResponse.SMSDeliveryResponseId = SMSAutoLog.DeliveryResponseId
Where (@eSMSStatus			 IS NULL OR SMSAutoLog.eSMSStatus	= @eSMSStatus)
  AND (@DeliveryResponseName IS NULL OR SMSDeliveryResponse.DeliveryResponseName	= @DeliveryResponseName)
";
        }
    }
}
