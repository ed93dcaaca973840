/*
 * Stores one notification text for an organisation and a module, together with SentCount, eStatus
 * and eWhatsAppSendTo. ZohoNotificationId is the identity key and is not inserted. As in the other
 * Zoho models, OrganizationId is a string.
 */
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the ZohoNotificationText table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("ZohoNotificationText", true)]
    public class ZohoNotificationText : IModel
    {
        [ModelPropertyAttribute("ZohoNotificationId", "identity-select-delete-update")]
        public int? ZohoNotificationId { get; set; }

        [ModelPropertyAttribute("NotificationText", "insert-select-delete-update")]
        public string NotificationText { get; set; }

        [ModelPropertyAttribute("OrganizationId", "insert-select-delete-update")]
        public string OrganizationId { get; set; }

        [ModelPropertyAttribute("SentCount", "insert-select-delete-update")]
        public int? SentCount { get; set; }

        [ModelPropertyAttribute("eModule", "insert-select-delete-update")]
        public int? eModule { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }

        /// <summary>
        /// eWhatsAppSendTo is long? and not int? like the other e... codes, so values beyond the
        /// int range fit. Code that reads it into an int must check the range first.
        /// </summary>
        [ModelPropertyAttribute("eWhatsAppSendTo", "insert-select-delete-update")]
        public long? eWhatsAppSendTo { get; set; }
    }
}
