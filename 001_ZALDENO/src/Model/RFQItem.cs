using System.Collections.Generic;

namespace ZALDENO
{
    /// <summary>
    /// One item of an RFQ with its custom fields, category parameters and vendors.
    /// </summary>
    public class RFQItem
    {
        public decimal? Quantity { get; set; }

        public List<RFQItemCF> lstRFQItemCF { get; set; }

        public List<RFQItemCategoryPara> lstRFQItemCategoryPara { get; set; }

        public List<RFQItemVendor> lstRFQItemVendor { get; set; }
    }
}
