/*
 * Holds one WhatsApp message row of a client: the mobile number, the text, the organisation, the
 * ZPara value, the PDF and status codes, a try count, and the insert and update times.
 * ZohoWhatsAppMsgId is the identity key and is not inserted. ZohoWhatsAppMsgLog rows carry the
 * same id.
 */
using System;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the ZohoWhatsAppMsg table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("ZohoWhatsAppMsg", true)]
    public class ZohoWhatsAppMsg : IModel
    {
        [ModelPropertyAttribute("ZohoWhatsAppMsgId", "identity-select-delete-update")]
        public int? ZohoWhatsAppMsgId { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        /// <summary>
        /// InsertTime and LastUpdateTime are plain insert and update columns that this class never
        /// sets, so the caller must fill both.
        /// </summary>
        [ModelPropertyAttribute("InsertTime", "insert-select-delete-update")]
        public DateTime? InsertTime { get; set; }

        [ModelPropertyAttribute("LastUpdateTime", "insert-select-delete-update")]
        public DateTime? LastUpdateTime { get; set; }

        [ModelPropertyAttribute("MobileNo", "insert-select-delete-update")]
        public string MobileNo { get; set; }

        [ModelPropertyAttribute("NotificationText", "insert-select-delete-update")]
        public string NotificationText { get; set; }

        [ModelPropertyAttribute("OrganizationId", "insert-select-delete-update")]
        public string OrganizationId { get; set; }

        /// <summary>
        /// TryCount is int?, so a new row left null has no count at all rather than 0. Code that
        /// adds to it must handle null first.
        /// </summary>
        [ModelPropertyAttribute("TryCount", "insert-select-delete-update")]
        public int? TryCount { get; set; }

        [ModelPropertyAttribute("ZPara", "insert-select-delete-update")]
        public string ZPara { get; set; }

        [ModelPropertyAttribute("eDownloadPDF", "insert-select-delete-update")]
        public int? eDownloadPDF { get; set; }

        [ModelPropertyAttribute("eWhatsAppStatus", "insert-select-delete-update")]
        public int? eWhatsAppStatus { get; set; }
    }
}
