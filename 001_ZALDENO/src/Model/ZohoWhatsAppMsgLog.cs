using System;

namespace ZALDENO
{
    /// <summary>
    /// One row of the WhatsApp message log (qry_Get_ZohoWhatsAppMsg_for_Log / BU.GetWALog) as the web service
    /// sends it. The ...Formatted twins carry the times as text ("dd-MM-yyyy HH:mm:ss") and the module and status
    /// descriptions; TotalRecord is the count of all matching rows, repeated on each row of a page.
    /// </summary>
    public class ZohoWhatsAppMsgLog
    {
        public int? ZohoWhatsAppMsgId { get; set; }

        public string MobileNo { get; set; }

        public string WAGroupIdOrName { get; set; }

        public string NotificationText { get; set; }

        public int? eModule { get; set; }

        public string ModuleFormatted { get; set; }

        public int? eWhatsAppStatus { get; set; }

        public string StatusFormatted { get; set; }

        public DateTime? InsertTime { get; set; }

        public string InsertTimeFormatted { get; set; }

        public DateTime? LastUpdateTime { get; set; }

        public string LastUpdateTimeFormatted { get; set; }

        public DateTime? SentTime { get; set; }

        public string SentTimeFormatted { get; set; }

        public DateTime? ScheduleTime { get; set; }

        public string ScheduleTimeFormatted { get; set; }

        public int? TotalRecord { get; set; }
    }
}
