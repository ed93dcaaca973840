/*
 * Describes one row of the automatic SMS log for the attribute-driven mapper. Its columns match
 * SMSLog's, with two exceptions: it adds EventId and SMSTemplateId, and it has no ScheduleTime. A
 * column added to one class is therefore not added to the other. Only SMSAutoLogId is marked
 * identity, and every other column is listed for insert. Each value is nullable, so a log row can
 * be stored before its response, delivery or send time is known.
 */
using System;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the SMSAutoLog table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("SMSAutoLog", true)]
    public class SMSAutoLog : IModel
    {
        /// <summary>
        /// Marked identity instead of insert, so this is the one property that is not written by
        /// the insert operation.
        /// </summary>
        [ModelPropertyAttribute("SMSAutoLogId", "identity-select-delete-update")]
        public int? SMSAutoLogId { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        /// <summary>
        /// Same int? type as SMSDeliveryResponse's SMSDeliveryResponseId and can stay null.
        /// </summary>
        [ModelPropertyAttribute("DeliveryResponseId", "insert-select-delete-update")]
        public int? DeliveryResponseId { get; set; }

        /// <summary>
        /// EventId and SMSTemplateId appear here but not in SMSLog.
        /// </summary>
        [ModelPropertyAttribute("EventId", "insert-select-delete-update")]
        public int? EventId { get; set; }

        /// <summary>
        /// InsertDate and SMSSendTime are separate DateTime? columns, so each can be null on its
        /// own.
        /// </summary>
        [ModelPropertyAttribute("InsertDate", "insert-select-delete-update")]
        public DateTime? InsertDate { get; set; }

        /// <summary>
        /// bool? has three states, so a row can leave this unset.
        /// </summary>
        [ModelPropertyAttribute("IsUnicode", "insert-select-delete-update")]
        public bool? IsUnicode { get; set; }

        [ModelPropertyAttribute("MessageId", "insert-select-delete-update")]
        public string MessageId { get; set; }

        [ModelPropertyAttribute("MobileNo", "insert-select-delete-update")]
        public string MobileNo { get; set; }

        [ModelPropertyAttribute("Response", "insert-select-delete-update")]
        public string Response { get; set; }

        /// <summary>
        /// int? arithmetic on this column yields null whenever either operand is null. For example,
        /// a total of 2 plus a null deduction is null, not 2.
        /// </summary>
        [ModelPropertyAttribute("SMSDeduction", "insert-select-delete-update")]
        public int? SMSDeduction { get; set; }

        [ModelPropertyAttribute("SMSProviderId", "insert-select-delete-update")]
        public int? SMSProviderId { get; set; }

        [ModelPropertyAttribute("SMSSendTime", "insert-select-delete-update")]
        public DateTime? SMSSendTime { get; set; }

        [ModelPropertyAttribute("SMSTemplateId", "insert-select-delete-update")]
        public int? SMSTemplateId { get; set; }

        [ModelPropertyAttribute("SMSText", "insert-select-delete-update")]
        public string SMSText { get; set; }

        [ModelPropertyAttribute("SenderName", "insert-select-delete-update")]
        public string SenderName { get; set; }

        [ModelPropertyAttribute("eRouteType", "insert-select-delete-update")]
        public int? eRouteType { get; set; }

        [ModelPropertyAttribute("eSMSDisplayType", "insert-select-delete-update")]
        public int? eSMSDisplayType { get; set; }

        /// <summary>
        /// eSMSResponse and eSMSStatus are separate int? codes, so they can be set independently.
        /// </summary>
        [ModelPropertyAttribute("eSMSResponse", "insert-select-delete-update")]
        public int? eSMSResponse { get; set; }

        [ModelPropertyAttribute("eSMSSource", "insert-select-delete-update")]
        public int? eSMSSource { get; set; }

        [ModelPropertyAttribute("eSMSStatus", "insert-select-delete-update")]
        public int? eSMSStatus { get; set; }
    }
}
