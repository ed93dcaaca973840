/*
 * Picks the field-column table for a voucher type by handing the matching field enum to
 * TU.GetEnumColumnDt and returning what that call yields; the partial form class holds this as one
 * helper.
 */
using TU = DALTATRA.AppHelper;
namespace DALTATRA
{
    using System.Data;
    using System.Windows.Forms;

    public partial class frmTallyToZB: BasePage
    {
        private DataTable GetModuleWiseFieldColumn(ZALDENO.eVoucherType VoucherType)
        {
            // Voucher types that match no branch below get this new DataTable, which has no
            // columns, rather than null.
            DataTable dt = new DataTable();
            // Sales invoices and sales orders share one field enum, so both get the same columns.
            if (VoucherType == ZALDENO.eVoucherType.SalesInvoice || VoucherType == ZALDENO.eVoucherType.SalesOrder) dt = TU.GetEnumColumnDt<ZALDENO.eModuleInvoiceField>();
            else if (VoucherType == ZALDENO.eVoucherType.Bill) dt = TU.GetEnumColumnDt<ZALDENO.eModuleBillField>();
            else if (VoucherType == ZALDENO.eVoucherType.PaymentReceived) dt = TU.GetEnumColumnDt<ZALDENO.eModulePaymentReceivedField>();
            else if (VoucherType == ZALDENO.eVoucherType.PaymentMade) dt = TU.GetEnumColumnDt<ZALDENO.eModulePaymentMadeField>();
            else if (VoucherType == ZALDENO.eVoucherType.CreditNote) dt = TU.GetEnumColumnDt<ZALDENO.eModuleCreditNoteField>();
            else if (VoucherType == ZALDENO.eVoucherType.VendorCredit) dt = TU.GetEnumColumnDt<ZALDENO.eModuleVendorCreditField>();
            else if (VoucherType == ZALDENO.eVoucherType.Expense) dt = TU.GetEnumColumnDt<ZALDENO.eModuleExpenseField>();
            else if (VoucherType == ZALDENO.eVoucherType.Journal) dt = TU.GetEnumColumnDt<ZALDENO.eModuleJournalField>();
            else if (VoucherType == ZALDENO.eVoucherType.StockJournal) dt = TU.GetEnumColumnDt<ZALDENO.eModuleStockJournalField>();
            else if (VoucherType == ZALDENO.eVoucherType.Consumption) dt = TU.GetEnumColumnDt<ZALDENO.eModuleConsumptionField>();
            // Only the first matching branch runs, since each voucher type appears in just one
            // condition.
            return dt;
        }
    }
}
