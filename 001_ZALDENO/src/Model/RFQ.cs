using System;
using System.Collections.Generic;

namespace ZALDENO
{
    /// <summary>
    /// A request for quotation as the RFQ mail sender walks it: the RFQ, its mail template and the vendors to mail.
    /// </summary>
    public class RFQ
    {
        public int? MailTemplateId { get; set; }

        public string ModuleId { get; set; }

        public DateTime? RFQDate { get; set; }

        public int? RFQId { get; set; }

        public int? RFQNumber { get; set; }

        public int? eModule { get; set; }

        public List<RFQVendorMail> lstRFQVendorMail { get; set; }
    }
}
