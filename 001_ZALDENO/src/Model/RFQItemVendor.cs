namespace ZALDENO
{
    /// <summary>
    /// A vendor of an RFQ item and its answer.
    /// </summary>
    public class RFQItemVendor
    {
        public string DeliveryDay { get; set; }

        public string ZohoContactId { get; set; }

        public int? eAccepted { get; set; }
    }
}
