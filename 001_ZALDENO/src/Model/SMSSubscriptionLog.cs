/*
 * ModelPropertyAttribute parses each of the six nullable columns into true insert, select, update
 * and delete flags. None is marked identity, so no column here serves as the WHERE key of an
 * update.
 */
using System;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the SMSSubscriptionLog table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("SMSSubscriptionLog", true)]
    public class SMSSubscriptionLog : IModel
    {
        [ModelPropertyAttribute("AssignSMS", "insert-select-delete-update")]
        public int? AssignSMS { get; set; }

        [ModelPropertyAttribute("InsertClientId", "insert-select-delete-update")]
        public int? InsertClientId { get; set; }

        /// <summary>
        /// Nullable, so an unset LogDate stays null rather than NullValue.datetimeNull, the
        /// no-value mark for non-nullable DateTime properties.
        /// </summary>
        [ModelPropertyAttribute("LogDate", "insert-select-delete-update")]
        public DateTime? LogDate { get; set; }

        [ModelPropertyAttribute("Remark", "insert-select-delete-update")]
        public string Remark { get; set; }

        [ModelPropertyAttribute("SMSSubscriptionId", "insert-select-delete-update")]
        public int? SMSSubscriptionId { get; set; }

        [ModelPropertyAttribute("eOperation", "insert-select-delete-update")]
        public int? eOperation { get; set; }
    }
}
