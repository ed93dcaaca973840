using System.Collections.Generic;

namespace ZALDENO
{
    /// <summary>
    /// One vendor line of an RFQ mail: the Zoho contact (or a test address), the quantity and the item custom fields.
    /// </summary>
    public class RFQVendorMail
    {
        public decimal? Quantity { get; set; }

        public string TestMailId { get; set; }

        public string ZohoContactId { get; set; }

        public List<RFQItemCF> lstRFQItemCF { get; set; }
    }
}
