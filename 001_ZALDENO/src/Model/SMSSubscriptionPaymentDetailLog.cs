/*
 * Records one change of an SMS subscription payment row. It holds the same columns as
 * SMSSubscriptionPaymentDetail plus InsertClientId and eOperration. No property here is marked
 * identity, so every column, SMSSubscriptionPaymentDetailId included, is written on insert, and
 * the class has no row key of its own for an update.
 */
using System;
using Utility;

namespace ZALDENO
{
    /// <summary>
    /// Maps this model to the SMSSubscriptionPaymentDetailLog table; each property string lists the operations that use its
    /// column.
    /// </summary>
    [ModelAttribute("SMSSubscriptionPaymentDetailLog", true)]
    public class SMSSubscriptionPaymentDetailLog : IModel
    {
        [ModelPropertyAttribute("DiscountAmount", "insert-select-delete-update")]
        public decimal? DiscountAmount { get; set; }

        [ModelPropertyAttribute("InsertClientId", "insert-select-delete-update")]
        public int? InsertClientId { get; set; }

        [ModelPropertyAttribute("IsPaymentReceive", "insert-select-delete-update")]
        public bool? IsPaymentReceive { get; set; }

        [ModelPropertyAttribute("IsShowTaxNo", "insert-select-delete-update")]
        public bool? IsShowTaxNo { get; set; }

        [ModelPropertyAttribute("IsTaxAdded", "insert-select-delete-update")]
        public bool? IsTaxAdded { get; set; }

        [ModelPropertyAttribute("Remarks", "insert-select-delete-update")]
        public string Remarks { get; set; }

        [ModelPropertyAttribute("SMSRate", "insert-select-delete-update")]
        public decimal? SMSRate { get; set; }

        [ModelPropertyAttribute("SMSSubscriptionId", "insert-select-delete-update")]
        public int? SMSSubscriptionId { get; set; }

        /// <summary>
        /// Here this is an ordinary insert column and not a key, so it links a log row back to its
        /// payment row. Nothing here makes it unique, so several log rows can hold the same value.
        /// </summary>
        [ModelPropertyAttribute("SMSSubscriptionPaymentDetailId", "insert-select-delete-update")]
        public int? SMSSubscriptionPaymentDetailId { get; set; }

        [ModelPropertyAttribute("SubscriptionAmount", "insert-select-delete-update")]
        public decimal? SubscriptionAmount { get; set; }

        [ModelPropertyAttribute("SubscriptionDate", "insert-select-delete-update")]
        public DateTime? SubscriptionDate { get; set; }

        [ModelPropertyAttribute("TaxAmount", "insert-select-delete-update")]
        public decimal? TaxAmount { get; set; }

        [ModelPropertyAttribute("TaxRate", "insert-select-delete-update")]
        public decimal? TaxRate { get; set; }

        [ModelPropertyAttribute("TotalAmount", "insert-select-delete-update")]
        public decimal? TotalAmount { get; set; }

        /// <summary>
        /// Stored as an int? number and not as an enum type, so the caller converts the operation
        /// value to int before inserting. Null leaves the column without a value.
        /// </summary>
        [ModelPropertyAttribute("eOperration", "insert-select-delete-update")]
        public int? eOperration { get; set; }
    }
}
