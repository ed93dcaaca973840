using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the SMSDeliveryResponse table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("SMSDeliveryResponse", true)]
    public class SMSDeliveryResponse : IModel
    {
        [ModelPropertyAttribute("SMSDeliveryResponseId", "identity-select-delete-update")]
        public int? SMSDeliveryResponseId { get; set; }

        [ModelPropertyAttribute("DeliveryResponseName", "insert-select-delete-update")]
        public string DeliveryResponseName { get; set; }

        [ModelPropertyAttribute("IsRefundable", "insert-select-delete-update")]
        public bool? IsRefundable { get; set; }

        [ModelPropertyAttribute("SMSProviderId", "insert-select-delete-update")]
        public int? SMSProviderId { get; set; }
    }
}
