using System.Collections.Generic;

namespace ZALDENO
{
    /// <summary>
    /// Answer of the WhatsApp web service (log and status change): Success is CS.success or an error, Message the text to show.
    /// </summary>
    public class ZohoWhatsAppComm
    {
        public string Success { get; set; }

        public string Message { get; set; }

        public List<ZohoWhatsAppMsgLog> lstZBWhatsAppLog { get; set; }
    }
}
