/*
 * Maps Tally export field names to the column names used for each voucher type, tests ledger names
 * against a tax name, loads a Tally voucher envelope either live from Tally or from the newest
 * saved XML file, and handles disposal of the form. GetExcelColumnName turns one Tally field name
 * into a column name by choosing an enum member for the voucher type and reading its description.
 * GetEnvelopeData fills the shared objAllMaster field and reports its two expected failure states
 * through the ref Title and ErrorMsg arguments, so callers have to inspect those strings before
 * relying on the envelope's body.
 */
using TU = DALTATRA.AppHelper;
using XU = ZALDENO.XmlUtility;
using ZALDENO;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZALDENO;


namespace DALTATRA
{
    public partial class frmTallyToZB : BasePage
    {
        /// <summary>
        /// Resolves one Tally field name to the target column name for the given voucher type. The
        /// field name is matched after trimming and lower-casing, so " Date " and "DATE" hit the
        /// same case. Each case picks the enum that belongs to the voucher type (invoice, bill,
        /// payment received, payment made, credit note, vendor credit) and returns that member's
        /// description text.
        /// </summary>
        private string GetExcelColumnName(eVoucherType VoucherType, string TallyColumn)
        {
            // Stays empty when the field is known but the voucher type has no branch in its case.
            // For example, ("amount", sales) returns an empty string because "amount" only maps
            // receipt and payment.
            string returnValue = "";

            // A null TallyColumn throws here, because ToLower is called on it before any check.
            switch (TallyColumn.ToLower().Trim())
            {
                case "date":
                    // Worked example: ("Date", eVoucherType.sales) lowers to "date" and returns
                    // the description of eModuleInvoiceField.DATE_OF_INVOICE, while ("Date",
                    // eVoucherType.purchase) returns the description of
                    // eModuleBillField.DATE_OF_CREATION.
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.DATE_OF_INVOICE.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.DATE_OF_CREATION.GetDescription(); else if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.PAYMENT_RECEIVED_DATE.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.PAYMENT_MADE_DATE.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.DATE_OF_CREATION.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.DATE_OF_CREATION.GetDescription();
                    break;
                case "vouchernumber":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.INVOICE_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.BILL_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.PAYMENT_RECEIVED_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.PAYMENT_MADE_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.CREDIT_NOTE_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.CREDIT_NOTE_NUMBER.GetDescription();
                    break;
                case "reference":
                    // For receipts and payments the reference is sent to the invoice number or
                    // bill number column, not to an order column as for sales and purchases.
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.ORDER_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.PURCHASE_ORDER_ID.GetDescription(); else if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.INVOICE_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.BILL_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.INVOICE_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.BILL_NUMBER.GetDescription();
                    break;
                case "partyledgername":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.CUSTOMER_NAME.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.VENDOR_NAME.GetDescription(); else if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.CUSTOMER_NAME.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.VENDOR_NAME.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.CUSTOMER_NAME.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.VENDOR_NAME.GetDescription();
                    break;
                case "partygstin":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.CUST_GST_REG_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.VENDOR_GST_REG_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.CUSTOMER_GSTIN.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.VENDOR_GST_REG_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.CUST_GST_REG_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.VENDOR_GST_REG_NUMBER.GetDescription();
                    break;
                case "gsttreatment":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.CUST_GST_TREATMENT.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.GST_TREATMENT.GetDescription(); else if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.CUSTOMER_GST_TREATMENT.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.VENDOR_GST_TREATMENT.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.CUST_GST_TREATMENT.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.GST_TREATMENT.GetDescription();
                    break;
                case "placeofsupply":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.PLACE_OF_SUPPLY_STATE_NAME.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.PLACE_OF_SUPPLY_STATE_NAME.GetDescription(); else if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.PLACE_OF_SUPPLY.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.PLACE_OF_SUPPLY.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.PLACE_OF_SUPPLY_STATE_NAME.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.PLACE_OF_SUPPLY_STATE_NAME.GetDescription();
                    break;
                case "narration":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.NOTE_FORTHECUSTOMER.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.PRIVATE_NOTES.GetDescription(); else if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.NOTES.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.NOTE.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.NOTE.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.NOTE.GetDescription();
                    break;
                case "roundoffamount":
                    // Receipt and payment have no branch here or in the next several discount,
                    // tax-inclusive and currency cases, so those voucher types get an empty string
                    // for them.
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.ADJUSTMENT.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.ADJUSTMENT.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.ADJUSTMENT.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.ADJUSTMENT.GetDescription();
                    break;
                case "isdiscountbeforetax":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.DISCOUNT_BEFORE_TAX.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.DISCOUNT_BEFORE_TAX.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.DISCOUNT_BEFORE_TAX.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.DISCOUNT_BEFORE_TAX.GetDescription();
                    break;
                case "entitydiscountpercent":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.DISCOUNT_.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.DISCOUNT_.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.DISCOUNT_.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.DISCOUNT_.GetDescription();
                    break;
                case "entitydiscountamount":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.DISCOUNT_AMOUNT.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.DISCOUNT_AMOUNT.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.DISCOUNT_AMOUNT.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.DISCOUNT_AMOUNT.GetDescription();
                    break;
                case "discountaccount":
                    // Only purchase and purchase return have a discount account column; every
                    // other voucher type gets an empty string.
                    if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.DISCOUNT_ACCOUNT.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.DISCOUNT_ACCOUNT.GetDescription();
                    break;
                case "isinclusivetax":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.LINE_ITEM_ISBUSINESSTAX_INCLUSIVE.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_ISBUISINESSTAX_INCLUSIVE.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_ISBUSINESSTAXINCLUSIVE.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.LINE_ITEM_ISBUSINESSTAXINCLUSIVE.GetDescription();
                    break;
                case "currencycode":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.CURRENCY_CODE.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.CURRENCY_CODE.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.CURRENCY_CODE.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.CURRENCY_CODE.GetDescription();
                    break;
                case "exchangerate":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.EXCHANGE_RATE.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.EXCHANGE_RATE.GetDescription(); else if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.EXCHANGE_RATE.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.EXCHANGE_RATE.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.EXCHANGE_RATE.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.EXCHANGE_RATE.GetDescription();
                    break;
                case "mode":
                    // This case and the next three map only receipt and payment vouchers; sales,
                    // purchase and return types get an empty string.
                    if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.PAYMENT_MODE.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.PAYMENT_MODE.GetDescription();
                    break;
                case "amount":
                    if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.AMOUNT.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.AMOUNT.GetDescription();
                    break;
                case "toaccountname":
                    // A payment's account maps to FROM_ACCOUNT while a receipt's maps to
                    // TO_ACCOUNT, so the same Tally field lands in opposite-direction columns.
                    if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.TO_ACCOUNT.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.FROM_ACCOUNT.GetDescription();
                    break;
                case "billallocationsname":
                    if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.INVOICES_NUMBER.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.BILLS_NUMBER.GetDescription();
                    break;
                case "billallocationsamount":
                    if (VoucherType == eVoucherType.receipt) returnValue = eModulePaymentReceivedField.INVOICES_AMOUNT.GetDescription(); else if (VoucherType == eVoucherType.payment) returnValue = eModulePaymentMadeField.BILLS_AMOUNT.GetDescription();
                    break;
                case "tdsname":
                    // The TDS and TCS cases ignore VoucherType and always return bill columns,
                    // even for sales or receipt vouchers.
                    returnValue = eModuleBillField.TDS_NAME.GetDescription();
                    break;
                case "tdsamount":
                    returnValue = eModuleBillField.TDS_AMOUNT.GetDescription();
                    break;
                case "tdspercentage":
                    returnValue = eModuleBillField.TDS_RATE.GetDescription();
                    break;
                case "tcsname":
                    returnValue = eModuleBillField.TCS_NAME.GetDescription();
                    break;
                case "tcsamount":
                    returnValue = eModuleBillField.TCS_AMOUNT.GetDescription();
                    break;
                case "tcspercentage":
                    returnValue = eModuleBillField.TCS_RATE.GetDescription();
                    break;
                case "stockitemname":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.ITEM_NAME.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.ITEM_NAME.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.ITEM_NAME.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.ITEM_NAME.GetDescription();
                    break;
                case "usageunit":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.LINE_ITEM_UNIT.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_UNIT.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.LINE_ITEM_UNIT.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_UNIT.GetDescription();
                    break;
                case "actualqty":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.LINE_ITEM_QUANTITY.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_QUANTITY.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_QUANTITY.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.LINE_ITEM_QUANTITY.GetDescription();
                    break;
                case "rate":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.LINE_ITEM_PRICE_PERQUANTITY.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_PRICE_PERQUANTITY.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_PRICE_PERQUANTITY.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.LINE_ITEM_PRICE_PERQUANTITY.GetDescription();
                    break;
                case "discount":
                    // The line discount and discount amount cases cover sales, sales return and
                    // purchase, but not purchase return.
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.LINE_ITEM_DISCOUNT_.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_DISCOUNT_.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_DISCOUNT_.GetDescription();
                    break;
                case "discountamount":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.LINE_ITEM_DISCOUNT_PRICE.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_DISCOUNT_PRICE.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_DISCOUNT_PRICE.GetDescription();
                    break;
                case "taxname":
                    // Sales-side vouchers map tax fields to the "tax collected" and "selected tax
                    // percentage" columns, while purchase-side vouchers map to the input tax name,
                    // rate and type columns.
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.LINE_ITEM_TAXCOLLECTED_.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_INPUT_NAME.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_TAXCOLLECTED_.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.LINE_ITEM_INPUT_NAME.GetDescription();
                    break;
                case "taxpercentage":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.LINE_ITEM_SELECTED_TAX_PERCENTAGE.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_INPUT_RATE.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_SELECTED_TAX_PERCENTAGE.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.LINE_ITEM_INPUT_RATE.GetDescription();
                    break;
                case "taxtype":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.LINE_ITEM_TAX_TYPE.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_INPUT_TYPE.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_TAX_TYPE.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.LINE_ITEM_INPUT_TYPE.GetDescription();
                    break;
                case "discounttype":
                    // Only sales and sales return have a discount type column.
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.DISCOUNT_TYPE.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.DISCOUNT_TYPE.GetDescription();
                    break;
                case "warehousename":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.WAREHOUSE_NAME.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.WAREHOUSE_NAME.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.WAREHOUSE_NAME.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.WAREHOUSE_NAME.GetDescription();
                    break;
                case "batchreference":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.LINE_ITEM_BATCH_ORDERNUMBER.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.BATCH_REFERENCE.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.BATCH_REFERENCE.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.BATCH_REFERENCE.GetDescription();
                    break;
                case "manufacturerbatch":
                    // Manufacturer batch, manufactured date and expiry date are mapped only for
                    // purchase and sales return.
                    if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_BATCH_MANUFACTURERBATCH.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_BATCH_MANUFACTURERBATCH.GetDescription();
                    break;
                case "manufactureddate":
                    if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_BATCH_MANUFACTUREDDATE.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_BATCH_MANUFACTUREDDATE.GetDescription();
                    break;
                case "expirydate":
                    if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_BATCH_EXPIRYDATE.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_BATCH_EXPIRYDATE.GetDescription();
                    break;
                case "quantityin":
                    if (VoucherType == eVoucherType.sales) returnValue = eModuleInvoiceField.LINE_ITEM_QUANTITY_IN.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_QUANTITY_IN.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_QUANTITY_IN.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.LINE_ITEM_QUANTITY_IN.GetDescription();
                    break;
                case "sku":
                    // sku and hsn are the only cases that also accept eVoucherType.sales_simple;
                    // in every other case sales_simple falls through all branches and yields an
                    // empty string.
                    if (VoucherType == eVoucherType.sales || VoucherType == eVoucherType.sales_simple) returnValue = eModuleInvoiceField.ITEM_SKU.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.LINE_ITEM_SKU.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.LINE_ITEM_SKU.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.LINE_ITEM_SKU.GetDescription();
                    break;
                case "hsn":
                    if (VoucherType == eVoucherType.sales || VoucherType == eVoucherType.sales_simple) returnValue = eModuleInvoiceField.ITEM_HSN.GetDescription(); else if (VoucherType == eVoucherType.purchase) returnValue = eModuleBillField.ITEM_HSN.GetDescription(); else if (VoucherType == eVoucherType.salesreturn) returnValue = eModuleCreditNoteField.ITEM_HSN.GetDescription(); else if (VoucherType == eVoucherType.purchasereturn) returnValue = eModuleVendorCreditField.ITEM_HSN.GetDescription();
                    break;
                default:
                    // Unrecognised field names are returned as passed in, without trimming or
                    // lower-casing, so ("CustomField ", sales) returns "CustomField " unchanged.
                    returnValue = TallyColumn;
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Decides whether a ledger belongs to a tax by a case-insensitive prefix test. For
        /// example, ledger "CGST Output" with tax "cgst" gives true, but "Output CGST" gives false
        /// because the tax name must come first.
        /// </summary>
        bool IsTaxLeadger(string LedgerName, string TaxName)
        {
            // Both strings are lower-cased before comparing, so a null argument throws rather than
            // returning false.
            return LedgerName.ToLower().StartsWith(TaxName.ToLower());
        }

        /// <summary>
        /// Loads a Tally ENVELOPE into the shared objAllMaster field and also returns it. When
        /// GetFromTally is true the data is requested from Tally for the voucher type, report and
        /// optional date range; otherwise the newest XML file under the executable's
        /// XML/ParentFolderName folder is read. Title and ErrorMsg are written only when something
        /// is wrong; on success they keep whatever the caller passed in.
        /// </summary>
        private ZALDENO.Tally.ENVELOPE GetEnvelopeData(bool GetFromTally, string VoucherType, string ParentFolderName, string ReportName, DateTime? FromDate, DateTime? ToDate, ref string Title, ref string ErrorMsg)
        {
            if (GetFromTally)
            {
                // The live request replaces objAllMaster outright; whatever the helper returns is
                // then checked below for a RESPONSE or a missing body.
                objAllMaster = TU.GetTallyVoucher(VoucherType, FromDate, ToDate, false, ReportName, true, ParentFolderName);
            }
            else
            {
                // ParentFolderName selects the subfolder, so passing "Sales" reads from the
                // executable path followed by /XML/Sales.
                string XMLFolderPath = TU.GetExecutablePath() + @"/XML/" + ParentFolderName;
                // Searches the folder and all its subfolders, then orders by file creation time
                // with the newest first. If the folder does not exist, Directory.GetFiles throws
                // and the exception leaves this method.
                List<string> XMLFiles = Directory.GetFiles(XMLFolderPath, "*.xml", SearchOption.AllDirectories).OrderByDescending(d => new FileInfo(d).CreationTime).ToList();

                // With no XML files the method returns early with its own message, skipping the
                // RESPONSE and body checks at the end.
                if (XMLFiles.Count == 0)
                {
                    Title = "Oops";
                    ErrorMsg = "No File Found in XML " + ParentFolderName + " Folder";
                    // This returns whatever objAllMaster already held, which may be an envelope
                    // from an earlier call or null.
                    return objAllMaster;
                }
                // Thanks to the descending sort, index 0 is the most recently created file; if
                // a.xml was created before b.xml, b.xml is the one read.
                string ReadFileName = XMLFiles[0];

                // The whole file is read as UTF-8 text before any parsing.
                using (System.IO.StreamReader TallyReader = new System.IO.StreamReader(ReadFileName, Encoding.UTF8))
                {
                    string data = new String('C', 68);
                    data = TallyReader.ReadToEnd();
                    TallyReader.Close();
                    TallyReader.Dispose(); GC.SuppressFinalize(TallyReader);
                    try
                    {
                        // The text is passed by ref so the helper can rewrite it before it is
                        // parsed.
                        TU.ReplaceTallyResposne(ref data);
                        // Deserialization replaces objAllMaster only when parsing succeeds; on
                        // failure the catch block below records the error instead.
                        objAllMaster = XU.zDeserializeXML<ZALDENO.Tally.ENVELOPE>(data);
                    }
                    catch (Exception ex)
                    {
                        // A failed parse can leave objAllMaster null, so an empty envelope is
                        // created first to give the error somewhere to live.
                        if (objAllMaster == null) objAllMaster = new ZALDENO.Tally.ENVELOPE();
                        // Storing the exception text in RESPONSE.LINEERROR routes a parse failure
                        // through the same "Select Company" message used for an error reported by
                        // Tally. If objAllMaster held an envelope from an earlier call, its old
                        // BODY stays in place next to the new RESPONSE.
                        objAllMaster.RESPONSE = new ZALDENO.Tally.RESPONSE();
                        objAllMaster.RESPONSE.LINEERROR = ex.Message;
                    }
                    GC.SuppressFinalize(data);
                }
            }
            // An error RESPONSE is checked before the body, so an envelope carrying both is
            // reported as a Tally error. The checks assume objAllMaster is not null at this point.
            if (objAllMaster.RESPONSE != null)
            {
                Title = "Select Company";
                ErrorMsg = "Please Select Proper Company In Your Tally Software.\nTally Error: " + objAllMaster.RESPONSE.LINEERROR;
            }
            else if (objAllMaster.BODY == null || objAllMaster.BODY.IMPORTDATA == null || objAllMaster.BODY.IMPORTDATA.REQUESTDATA == null || objAllMaster.BODY.IMPORTDATA.REQUESTDATA.lstTALLYMESSAGE == null)
            {
                // Reached when there is no error response but any link from BODY down to
                // lstTALLYMESSAGE is missing, which covers an XML file that parsed but is not a
                // voucher export.
                Title = "Invalid XML";
                ErrorMsg = "Please Select Valid XML File";
            }
            // The same object is held in objAllMaster, so later code in the form can read it
            // without keeping this return value.
            return objAllMaster;
        }

        /// <summary>
        /// Forces a full garbage collection and then tells the runtime not to run a finalizer for
        /// this form. It does not call Dispose(bool) itself; the override below is what releases
        /// components when the base disposal path runs it.
        /// </summary>
        public void Dispose()
        {
            GC.Collect();
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Standard form disposal: releases the designer component container when disposing is true
        /// and it was created, then lets the base class release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The null check covers forms whose designer never created the components container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Called in both the disposing and finalizer paths so the base form always gets to
            // clean up, even when components is null.
            base.Dispose(disposing);
        }
	}
}
