/*
 * Describes one SMS client event row for the attribute-driven mapper. Only SMSClientEventId is
 * marked identity, and the other seven columns are listed for insert. eAutoWish, eStatus and
 * eWishStatus are three separate nullable codes on the same event.
 */
using System;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the SMSClientEvent table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("SMSClientEvent", true)]
    public class SMSClientEvent : IModel
    {
        /// <summary>
        /// Marked identity instead of insert, so it is left out of the insert operation.
        /// </summary>
        [ModelPropertyAttribute("SMSClientEventId", "identity-select-delete-update")]
        public int? SMSClientEventId { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        /// <summary>
        /// DateTime? allows an event with no date stored.
        /// </summary>
        [ModelPropertyAttribute("SMSDate", "insert-select-delete-update")]
        public DateTime? SMSDate { get; set; }

        [ModelPropertyAttribute("SMSEventName", "insert-select-delete-update")]
        public string SMSEventName { get; set; }

        /// <summary>
        /// Same name and int? type as the SMSTemplateId column in SMSAutoLog.
        /// </summary>
        [ModelPropertyAttribute("SMSTemplateId", "insert-select-delete-update")]
        public int? SMSTemplateId { get; set; }

        /// <summary>
        /// eAutoWish, eStatus and eWishStatus are independent int? codes, so any of them can be
        /// null while the others are set.
        /// </summary>
        [ModelPropertyAttribute("eAutoWish", "insert-select-delete-update")]
        public int? eAutoWish { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }

        [ModelPropertyAttribute("eWishStatus", "insert-select-delete-update")]
        public int? eWishStatus { get; set; }
    }
}
