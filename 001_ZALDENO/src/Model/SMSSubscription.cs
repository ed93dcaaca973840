/*
 * Describes one SMS subscription row for the attribute-driven mapper. Only SMSSubscriptionId is
 * marked identity, and the other seven columns are listed for insert. MaxSMS and UsedSMS are
 * nullable counts, and StartDate and EndDate are nullable dates. Arithmetic or comparisons on them
 * follow C#'s lifted nullable rules.
 */
using System;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the SMSSubscription table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("SMSSubscription", true)]
    public class SMSSubscription : IModel
    {
        /// <summary>
        /// Marked identity instead of insert, so it is the one property not written on insert.
        /// </summary>
        [ModelPropertyAttribute("SMSSubscriptionId", "identity-select-delete-update")]
        public int? SMSSubscriptionId { get; set; }

        [ModelPropertyAttribute("ClientId", "insert-select-delete-update")]
        public int? ClientId { get; set; }

        /// <summary>
        /// A lifted comparison with a null EndDate is false, so now &lt;= EndDate fails for a row
        /// with no end date.
        /// </summary>
        [ModelPropertyAttribute("EndDate", "insert-select-delete-update")]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// InsertClientId is a separate int? column from ClientId, so the two can hold different
        /// ids.
        /// </summary>
        [ModelPropertyAttribute("InsertClientId", "insert-select-delete-update")]
        public int? InsertClientId { get; set; }

        /// <summary>
        /// MaxSMS - UsedSMS gives 380 for 500 and 120, but null if either is null. It does not
        /// treat a missing count as 0.
        /// </summary>
        [ModelPropertyAttribute("MaxSMS", "insert-select-delete-update")]
        public int? MaxSMS { get; set; }

        [ModelPropertyAttribute("StartDate", "insert-select-delete-update")]
        public DateTime? StartDate { get; set; }

        [ModelPropertyAttribute("UsedSMS", "insert-select-delete-update")]
        public int? UsedSMS { get; set; }

        [ModelPropertyAttribute("eStatus", "insert-select-delete-update")]
        public int? eStatus { get; set; }
    }
}
