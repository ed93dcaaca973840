/*
 * Counts SMSAutoLog rows that have a matching SMSDeliveryResponse, optionally narrowed by status
 * and response name; a NULL parameter switches its filter off.
 */
namespace ZALDENO
{
    public partial class Queries
    {
        public static string qry_SMSAutoLogSubmittedCount()
        {
            return @"
Select Count(1) 
From SMSAutoLog 
    Join SMSDeliveryResponse on SMSDeliveryResponse.SMSDeliveryResponseId = SMSAutoLog.DeliveryResponseId
Where (@eSMSStatus			 IS NULL OR SMSAutoLog.eSMSStatus	= @eSMSStatus)
  AND (@DeliveryResponseName IS NULL OR SMSDeliveryResponse.DeliveryResponseName	= @DeliveryResponseName)
";
        }
    }
}
