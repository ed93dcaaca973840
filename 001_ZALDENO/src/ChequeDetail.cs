using System;

namespace ZALDENO
{
    /// <summary>
    /// The cheque to print for the rows ticked in a payment grid (ZU.GetChequeDetail): one
    /// payee, the summed amount and the Zoho ids of the payment.
    /// </summary>
    public class ChequeDetail
    {
        public DateTime? Date { get; set; }

        public decimal Amount { get; set; }

        public string AccountName { get; set; }

        public string PaymentMode { get; set; }

        public string OtherDetail { get; set; }

        public string OrganizationId { get; set; }

        public string ZohoContactId { get; set; }

        public string ZohoBankAccountId { get; set; }

        public string ZohoBankAccountName { get; set; }

        public string ZohoPaymentId { get; set; }

        public int? Status { get; set; }
    }
}
