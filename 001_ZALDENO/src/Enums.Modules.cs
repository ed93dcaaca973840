/*
 * Ten enums name, member by member, the columns of the import sheets for invoices, bills, credit
 * notes, vendor credits, customer and vendor payments, expenses, journals, stock journals and
 * consumption. Each member's header text is read from its DescriptionAttribute, and the values run
 * from 1 without gaps in declaration order. The table is laid out in declaration order, so moving
 * a member moves its column, and changing a Description changes the header in the sheet. Many
 * headers recur across the enums, but each enum holds its own copy, and a change to one is not
 * carried to the others.
 */
using System.ComponentModel;

namespace ZALDENO
{
    // Columns of the sheets 002_DALTATRA writes from Tally vouchers for Zoho Books' import
    // (frmTallyToZB): the Description is the column header of Zoho's import template, and the
    // table of a module has one column per member, in declaration order. Headers are unique in an
    // enum (DataTable column names ignore case) and none is a column the export adds itself
    // (Action, TotalAmount, ContactType, ZohoRoundoffAmt, TallyDiscountAccount, Tally Item Name,
    // IsAPProduct, IsMultiCustomer, TransType, Voucher Number, MigrationNote).

    /// <summary>Invoice import (sales vouchers).</summary>
    public enum eModuleInvoiceField
    {
        /// <summary>
        /// First member, so Invoice Date is the first column of the invoice table. The values run 1
        /// to 31 in member order, so a column added at the end takes 32 to keep that run.
        /// </summary>
        [Description("Invoice Date")]
        DATE_OF_INVOICE = 1,
        [Description("Invoice Number")]
        INVOICE_NUMBER = 2,
        [Description("Order Number")]
        ORDER_NUMBER = 3,
        [Description("Customer Name")]
        CUSTOMER_NAME = 4,
        /// <summary>
        /// GST Treatment and the GSTIN header also appear in the bill, credit note, vendor credit,
        /// payment and expense enums. A change to the text here is not carried to those copies.
        /// </summary>
        [Description("GST Treatment")]
        CUST_GST_TREATMENT = 5,
        [Description("GST Identification Number (GSTIN)")]
        CUST_GST_REG_NUMBER = 6,
        /// <summary>
        /// Place of Supply is the header on the sales side. The bill and vendor credit enums give
        /// their member of the same name, PLACE_OF_SUPPLY_STATE_NAME, the header Source of Supply,
        /// so the member name alone does not tell which header a column gets.
        /// </summary>
        [Description("Place of Supply")]
        PLACE_OF_SUPPLY_STATE_NAME = 7,
        [Description("Currency Code")]
        CURRENCY_CODE = 8,
        [Description("Exchange Rate")]
        EXCHANGE_RATE = 9,
        [Description("Is Inclusive Tax")]
        LINE_ITEM_ISBUSINESSTAX_INCLUSIVE = 10,
        /// <summary>
        /// Account sits between the tax-inclusive flag and the item name. The credit note enum puts
        /// the same header one place later, at 12, because Reason takes column 8 there.
        /// </summary>
        [Description("Account")]
        Account = 11,
        [Description("Item Name")]
        ITEM_NAME = 12,
        [Description("SKU")]
        ITEM_SKU = 13,
        [Description("HSN/SAC")]
        ITEM_HSN = 14,
        [Description("Quantity")]
        LINE_ITEM_QUANTITY = 15,
        [Description("Usage unit")]
        LINE_ITEM_UNIT = 16,
        /// <summary>
        /// The price column is headed Item Price here and in credit notes, but Rate in bills and
        /// vendor credits.
        /// </summary>
        [Description("Item Price")]
        LINE_ITEM_PRICE_PERQUANTITY = 17,
        /// <summary>
        /// Discount(%) and Discount Amount are line columns, while Entity Discount Percent and
        /// Entity Discount Amount further down are document columns. Their headers differ in more
        /// than case, so they stay separate columns in a table whose names ignore case.
        /// </summary>
        [Description("Discount(%)")]
        LINE_ITEM_DISCOUNT_ = 18,
        [Description("Discount Amount")]
        LINE_ITEM_DISCOUNT_PRICE = 19,
        /// <summary>
        /// Item Tax, Item Tax % and Item Tax Type are the sales-side tax headers. Bills and vendor
        /// credits name the same three columns Tax Name, Tax Percentage and Tax Type.
        /// </summary>
        [Description("Item Tax")]
        LINE_ITEM_TAXCOLLECTED_ = 20,
        [Description("Item Tax %")]
        LINE_ITEM_SELECTED_TAX_PERCENTAGE = 21,
        [Description("Item Tax Type")]
        LINE_ITEM_TAX_TYPE = 22,
        [Description("Is Discount Before Tax")]
        DISCOUNT_BEFORE_TAX = 23,
        [Description("Entity Discount Percent")]
        DISCOUNT_ = 24,
        [Description("Entity Discount Amount")]
        DISCOUNT_AMOUNT = 25,
        /// <summary>
        /// Discount Type is an invoice and credit note column. The bill and vendor credit tables
        /// have Discount Account in this place instead.
        /// </summary>
        [Description("Discount Type")]
        DISCOUNT_TYPE = 26,
        [Description("Adjustment")]
        ADJUSTMENT = 27,
        [Description("Notes")]
        NOTE_FORTHECUSTOMER = 28,
        [Description("Warehouse Name")]
        WAREHOUSE_NAME = 29,
        [Description("Batch Reference")]
        LINE_ITEM_BATCH_ORDERNUMBER = 30,
        /// <summary>
        /// Last invoice column, value 31. Quantity In also ends the bill and credit note tables,
        /// but in vendor credits Account follows it.
        /// </summary>
        [Description("Quantity In")]
        LINE_ITEM_QUANTITY_IN = 31
    }

    /// <summary>Bill import (purchase vouchers).</summary>
    public enum eModuleBillField
    {
        /// <summary>
        /// Bill table, 40 columns, the widest here. It adds TDS and TCS columns and the batch
        /// manufacturing columns that the invoice table lacks.
        /// </summary>
        [Description("Bill Date")]
        DATE_OF_CREATION = 1,
        [Description("Bill Number")]
        BILL_NUMBER = 2,
        /// <summary>
        /// The header is PurchaseOrder with no space, unlike the spaced headers around it. The
        /// column gets exactly this text.
        /// </summary>
        [Description("PurchaseOrder")]
        PURCHASE_ORDER_ID = 3,
        [Description("Vendor Name")]
        VENDOR_NAME = 4,
        [Description("GST Treatment")]
        GST_TREATMENT = 5,
        [Description("GST Identification Number (GSTIN)")]
        VENDOR_GST_REG_NUMBER = 6,
        [Description("Source of Supply")]
        PLACE_OF_SUPPLY_STATE_NAME = 7,
        [Description("Currency Code")]
        CURRENCY_CODE = 8,
        [Description("Exchange Rate")]
        EXCHANGE_RATE = 9,
        [Description("Is Inclusive Tax")]
        LINE_ITEM_ISBUISINESSTAX_INCLUSIVE = 10,
        [Description("Account")]
        Account = 11,
        [Description("Item Name")]
        ITEM_NAME = 12,
        [Description("SKU")]
        LINE_ITEM_SKU = 13,
        [Description("HSN/SAC")]
        ITEM_HSN = 14,
        [Description("Quantity")]
        LINE_ITEM_QUANTITY = 15,
        [Description("Usage unit")]
        LINE_ITEM_UNIT = 16,
        [Description("Rate")]
        LINE_ITEM_PRICE_PERQUANTITY = 17,
        [Description("Discount(%)")]
        LINE_ITEM_DISCOUNT_ = 18,
        [Description("Discount Amount")]
        LINE_ITEM_DISCOUNT_PRICE = 19,
        [Description("Tax Name")]
        LINE_ITEM_INPUT_NAME = 20,
        [Description("Tax Percentage")]
        LINE_ITEM_INPUT_RATE = 21,
        [Description("Tax Type")]
        LINE_ITEM_INPUT_TYPE = 22,
        [Description("Is Discount Before Tax")]
        DISCOUNT_BEFORE_TAX = 23,
        [Description("Entity Discount Percent")]
        DISCOUNT_ = 24,
        [Description("Entity Discount Amount")]
        DISCOUNT_AMOUNT = 25,
        [Description("Discount Account")]
        DISCOUNT_ACCOUNT = 26,
        [Description("Adjustment")]
        ADJUSTMENT = 27,
        [Description("Notes")]
        PRIVATE_NOTES = 28,
        /// <summary>
        /// TDS and TCS each take a name, a percentage and an amount column, six in all, with values
        /// 29 to 34.
        /// </summary>
        [Description("TDS Name")]
        TDS_NAME = 29,
        [Description("TDS Percentage")]
        TDS_RATE = 30,
        [Description("TDS Amount")]
        TDS_AMOUNT = 31,
        [Description("TCS Name")]
        TCS_NAME = 32,
        [Description("TCS Percentage")]
        TCS_RATE = 33,
        [Description("TCS Amount")]
        TCS_AMOUNT = 34,
        [Description("Warehouse Name")]
        WAREHOUSE_NAME = 35,
        [Description("Batch Reference")]
        BATCH_REFERENCE = 36,
        /// <summary>
        /// Manufacturer Batch, Manufactured Date and Expiry Date follow Batch Reference. Invoices
        /// stop at Batch Reference, while credit notes carry all four.
        /// </summary>
        [Description("Manufacturer Batch")]
        LINE_ITEM_BATCH_MANUFACTURERBATCH = 37,
        [Description("Manufactured Date")]
        LINE_ITEM_BATCH_MANUFACTUREDDATE = 38,
        [Description("Expiry Date")]
        LINE_ITEM_BATCH_EXPIRYDATE = 39,
        [Description("Quantity In")]
        LINE_ITEM_QUANTITY_IN = 40
    }

    /// <summary>
    /// Credit note import (credit note vouchers). ACCOUNT carries the header of
    /// eModuleBillField.Account, which the export writes into credit note rows.
    /// </summary>
    public enum eModuleCreditNoteField
    {
        /// <summary>
        /// Credit note table, 35 columns. Invoice Number at 3 is a second number column, beside the
        /// credit note's own number.
        /// </summary>
        [Description("Credit Note Date")]
        DATE_OF_CREATION = 1,
        [Description("Credit Note Number")]
        CREDIT_NOTE_NUMBER = 2,
        [Description("Invoice Number")]
        INVOICE_NUMBER = 3,
        [Description("Customer Name")]
        CUSTOMER_NAME = 4,
        [Description("GST Treatment")]
        CUST_GST_TREATMENT = 5,
        [Description("GST Identification Number (GSTIN)")]
        CUST_GST_REG_NUMBER = 6,
        [Description("Place of Supply")]
        PLACE_OF_SUPPLY_STATE_NAME = 7,
        /// <summary>
        /// Reason is the column credit notes add at 8. It pushes every later credit note column one
        /// place past its invoice counterpart, so Quantity In is 35 here against 31.
        /// </summary>
        [Description("Reason")]
        Reason = 8,
        [Description("Currency Code")]
        CURRENCY_CODE = 9,
        [Description("Exchange Rate")]
        EXCHANGE_RATE = 10,
        [Description("Is Inclusive Tax")]
        LINE_ITEM_ISBUSINESSTAXINCLUSIVE = 11,
        [Description("Account")]
        ACCOUNT = 12,
        [Description("Item Name")]
        ITEM_NAME = 13,
        [Description("SKU")]
        LINE_ITEM_SKU = 14,
        [Description("HSN/SAC")]
        ITEM_HSN = 15,
        [Description("Quantity")]
        LINE_ITEM_QUANTITY = 16,
        [Description("Usage unit")]
        LINE_ITEM_UNIT = 17,
        [Description("Item Price")]
        LINE_ITEM_PRICE_PERQUANTITY = 18,
        [Description("Discount(%)")]
        LINE_ITEM_DISCOUNT_ = 19,
        [Description("Discount Amount")]
        LINE_ITEM_DISCOUNT_PRICE = 20,
        [Description("Item Tax")]
        LINE_ITEM_TAXCOLLECTED_ = 21,
        [Description("Item Tax %")]
        LINE_ITEM_SELECTED_TAX_PERCENTAGE = 22,
        [Description("Item Tax Type")]
        LINE_ITEM_TAX_TYPE = 23,
        [Description("Is Discount Before Tax")]
        DISCOUNT_BEFORE_TAX = 24,
        [Description("Entity Discount Percent")]
        DISCOUNT_ = 25,
        [Description("Entity Discount Amount")]
        DISCOUNT_AMOUNT = 26,
        [Description("Discount Type")]
        DISCOUNT_TYPE = 27,
        [Description("Adjustment")]
        ADJUSTMENT = 28,
        /// <summary>
        /// The member here is NOTE. The invoice enum gives the same Notes header to
        /// NOTE_FORTHECUSTOMER and the bill enum to PRIVATE_NOTES.
        /// </summary>
        [Description("Notes")]
        NOTE = 29,
        [Description("Warehouse Name")]
        WAREHOUSE_NAME = 30,
        [Description("Batch Reference")]
        BATCH_REFERENCE = 31,
        [Description("Manufacturer Batch")]
        LINE_ITEM_BATCH_MANUFACTURERBATCH = 32,
        [Description("Manufactured Date")]
        LINE_ITEM_BATCH_MANUFACTUREDDATE = 33,
        [Description("Expiry Date")]
        LINE_ITEM_BATCH_EXPIRYDATE = 34,
        [Description("Quantity In")]
        LINE_ITEM_QUANTITY_IN = 35
    }

    /// <summary>
    /// Vendor credit import (Tally debit notes). ACCOUNT carries the header of
    /// eModuleBillField.Account, which the export writes into vendor credit rows.
    /// </summary>
    public enum eModuleVendorCreditField
    {
        /// <summary>
        /// Vendor credit table, 30 columns. Its number member is named CREDIT_NOTE_NUMBER, but the
        /// header is Vendor Credit Number.
        /// </summary>
        [Description("Vendor Credit Date")]
        DATE_OF_CREATION = 1,
        [Description("Vendor Credit Number")]
        CREDIT_NOTE_NUMBER = 2,
        /// <summary>
        /// Bill Number at 3 takes the place the credit note table gives to Invoice Number.
        /// </summary>
        [Description("Bill Number")]
        BILL_NUMBER = 3,
        [Description("Vendor Name")]
        VENDOR_NAME = 4,
        [Description("GST Treatment")]
        GST_TREATMENT = 5,
        [Description("GST Identification Number (GSTIN)")]
        VENDOR_GST_REG_NUMBER = 6,
        [Description("Source of Supply")]
        PLACE_OF_SUPPLY_STATE_NAME = 7,
        /// <summary>
        /// Of the document enums, only vendor credits carry a Status column. The journal enum has
        /// its own Status header.
        /// </summary>
        [Description("Status")]
        Status = 8,
        [Description("Currency Code")]
        CURRENCY_CODE = 9,
        [Description("Exchange Rate")]
        EXCHANGE_RATE = 10,
        [Description("Is Inclusive Tax")]
        LINE_ITEM_ISBUSINESSTAXINCLUSIVE = 11,
        [Description("Item Name")]
        ITEM_NAME = 12,
        [Description("SKU")]
        LINE_ITEM_SKU = 13,
        [Description("HSN/SAC")]
        ITEM_HSN = 14,
        [Description("Quantity")]
        LINE_ITEM_QUANTITY = 15,
        [Description("Usage unit")]
        LINE_ITEM_UNIT = 16,
        [Description("Rate")]
        LINE_ITEM_PRICE_PERQUANTITY = 17,
        [Description("Tax Name")]
        LINE_ITEM_INPUT_NAME = 18,
        [Description("Tax Percentage")]
        LINE_ITEM_INPUT_RATE = 19,
        [Description("Tax Type")]
        LINE_ITEM_INPUT_TYPE = 20,
        [Description("Is Discount Before Tax")]
        DISCOUNT_BEFORE_TAX = 21,
        [Description("Entity Discount Percent")]
        DISCOUNT_ = 22,
        [Description("Entity Discount Amount")]
        DISCOUNT_AMOUNT = 23,
        [Description("Discount Account")]
        DISCOUNT_ACCOUNT = 24,
        [Description("Adjustment")]
        ADJUSTMENT = 25,
        [Description("Notes")]
        NOTE = 26,
        [Description("Warehouse Name")]
        WAREHOUSE_NAME = 27,
        [Description("Batch Reference")]
        BATCH_REFERENCE = 28,
        [Description("Quantity In")]
        LINE_ITEM_QUANTITY_IN = 29,
        /// <summary>
        /// Account is the last vendor credit column, value 30, after Quantity In. Credit notes
        /// instead place Account at 12, before Item Name.
        /// </summary>
        [Description("Account")]
        ACCOUNT = 30
    }

    /// <summary>Customer payment import (receipt vouchers, one row per bill allocation).</summary>
    public enum eModulePaymentReceivedField
    {
        /// <summary>
        /// Customer payment table, 14 columns. The last two, Invoice Number and Amount Applied to
        /// Invoice, hold the allocation that each row carries.
        /// </summary>
        [Description("Payment Date")]
        PAYMENT_RECEIVED_DATE = 1,
        [Description("Payment Number")]
        PAYMENT_RECEIVED_NUMBER = 2,
        [Description("Customer Name")]
        CUSTOMER_NAME = 3,
        [Description("GST Treatment")]
        CUSTOMER_GST_TREATMENT = 4,
        [Description("GST Identification Number (GSTIN)")]
        CUSTOMER_GSTIN = 5,
        [Description("Place of Supply")]
        PLACE_OF_SUPPLY = 6,
        [Description("Payment Mode")]
        PAYMENT_MODE = 7,
        [Description("Amount")]
        AMOUNT = 8,
        [Description("Exchange Rate")]
        EXCHANGE_RATE = 9,
        /// <summary>
        /// Deposit To heads the account column here. In the vendor payment table, the same position
        /// is headed Paid Through.
        /// </summary>
        [Description("Deposit To")]
        TO_ACCOUNT = 10,
        /// <summary>
        /// Member INVOICE_NUMBER gives the Reference Number column, and INVOICES_NUMBER below gives
        /// Invoice Number. Map values to columns by the Description, not by the member name.
        /// </summary>
        [Description("Reference Number")]
        INVOICE_NUMBER = 11,
        [Description("Notes")]
        NOTES = 12,
        [Description("Invoice Number")]
        INVOICES_NUMBER = 13,
        [Description("Amount Applied to Invoice")]
        INVOICES_AMOUNT = 14
    }

    /// <summary>Vendor payment import (payment vouchers, one row per bill allocation).</summary>
    public enum eModulePaymentMadeField
    {
        /// <summary>
        /// The vendor payment table mirrors the customer one column for column, 14 each. It has
        /// Vendor Name, Paid Through, Bill Number and Amount Applied to Bill where the customer
        /// table has its customer-side headers.
        /// </summary>
        [Description("Payment Date")]
        PAYMENT_MADE_DATE = 1,
        [Description("Payment Number")]
        PAYMENT_MADE_NUMBER = 2,
        [Description("Vendor Name")]
        VENDOR_NAME = 3,
        [Description("GST Treatment")]
        VENDOR_GST_TREATMENT = 4,
        [Description("GST Identification Number (GSTIN)")]
        VENDOR_GST_REG_NUMBER = 5,
        [Description("Place of Supply")]
        PLACE_OF_SUPPLY = 6,
        [Description("Payment Mode")]
        PAYMENT_MODE = 7,
        [Description("Amount")]
        AMOUNT = 8,
        [Description("Exchange Rate")]
        EXCHANGE_RATE = 9,
        [Description("Paid Through")]
        FROM_ACCOUNT = 10,
        /// <summary>
        /// As in customer payments, BILL_NUMBER heads Reference Number while BILLS_NUMBER heads
        /// Bill Number.
        /// </summary>
        [Description("Reference Number")]
        BILL_NUMBER = 11,
        [Description("Notes")]
        NOTE = 12,
        [Description("Bill Number")]
        BILLS_NUMBER = 13,
        [Description("Amount Applied to Bill")]
        BILLS_AMOUNT = 14
    }

    /// <summary>Expense import (payment vouchers read as expenses).</summary>
    public enum eModuleExpenseField
    {
        /// <summary>
        /// Expense table, 24 columns. Its member names are in mixed case rather than upper case,
        /// which has no effect on the headers, since those come from the Descriptions.
        /// </summary>
        [Description("Expense Date")]
        ExpenseDate = 1,
        [Description("Expense Number")]
        ExpenseNumber = 2,
        [Description("Expense Account")]
        ExpenseAccount = 3,
        [Description("Expense Amount")]
        ExpenseAmount = 4,
        [Description("Expense Description")]
        ExpenseDescription = 5,
        [Description("Expense Type")]
        ExpenseType = 6,
        [Description("Paid Through")]
        PaidThrough = 7,
        [Description("Vendor")]
        Vendor = 8,
        [Description("Customer Name")]
        CustomerName = 9,
        [Description("Project Name")]
        ProjectName = 10,
        [Description("Is Billable")]
        IsBillable = 11,
        /// <summary>
        /// Reference# is written with the hash and no space, and the column gets exactly this text.
        /// </summary>
        [Description("Reference#")]
        ReferenceNumber = 12,
        [Description("Currency Code")]
        CurrencyCode = 13,
        [Description("Exchange Rate")]
        ExchangeRate = 14,
        [Description("GST Treatment")]
        GSTTreatment = 15,
        [Description("GST Identification Number (GSTIN)")]
        GSTIN = 16,
        /// <summary>
        /// Place Of Supply has a capital O here, unlike Place of Supply in the invoice and payment
        /// enums. The sheet gets the text exactly as written.
        /// </summary>
        [Description("Place Of Supply")]
        PlaceOfSupply = 17,
        [Description("Item Type")]
        ItemType = 18,
        [Description("HSN/SAC")]
        HSN = 19,
        [Description("Is Inclusive Tax")]
        IsInclusiveTax = 20,
        [Description("Tax Name")]
        TaxName = 21,
        [Description("Tax Percentage")]
        TaxPercentage = 22,
        [Description("Tax Type")]
        TaxType = 23,
        /// <summary>
        /// ITC Eligibility is the last expense column, value 24.
        /// </summary>
        [Description("ITC Eligibility")]
        ITCEligibility = 24
    }

    /// <summary>
    /// Journal import; the export writes these headers by their text (frmTallyToZB.4, one row per
    /// ledger entry).
    /// </summary>
    public enum eModuleJournalField
    {
        /// <summary>
        /// Journal table, 11 columns, ending with Account, Debit and Credit. The export writes
        /// these headers as text of its own, so a changed Description here would no longer match
        /// what it writes.
        /// </summary>
        [Description("Journal Date")]
        JOURNAL_DATE = 1,
        /// <summary>
        /// The journal number is split into a prefix column and a suffix column rather than one
        /// number column.
        /// </summary>
        [Description("Journal Number Prefix")]
        JOURNAL_NUMBER_PREFIX = 2,
        [Description("Journal Number Suffix")]
        JOURNAL_NUMBER_SUFFIX = 3,
        [Description("Notes")]
        NOTES = 4,
        [Description("Status")]
        STATUS = 5,
        [Description("Journal Type")]
        JOURNAL_TYPE = 6,
        [Description("Currency")]
        CURRENCY = 7,
        [Description("Exchange Rate")]
        EXCHANGE_RATE = 8,
        [Description("Account")]
        ACCOUNT = 9,
        [Description("Debit")]
        DEBIT = 10,
        [Description("Credit")]
        CREDIT = 11
    }

    /// <summary>Stock journal sheet (one row per inventory entry; source = out, destination = in).</summary>
    public enum eModuleStockJournalField
    {
        /// <summary>
        /// Stock journal table, 14 columns. A reference and a date come first, then six source
        /// columns, then the same six for the destination in the same order.
        /// </summary>
        [Description("Reference Number")]
        ReferenceNumber = 1,
        [Description("Date")]
        Date = 2,
        [Description("Source Item Name")]
        SourceItemName = 3,
        [Description("Source Quantity")]
        SourceQuantity = 4,
        [Description("Source Rate")]
        SourceRate = 5,
        [Description("Source Unit")]
        SourceUnit = 6,
        [Description("Source Batch")]
        SourceBatch = 7,
        [Description("Source Warehouse")]
        SourceWarehouse = 8,
        /// <summary>
        /// Destination columns start at 9. Each value is the matching source column's value plus 6,
        /// so Rate is 5 on the source side and 11 on the destination side.
        /// </summary>
        [Description("Destination Item Name")]
        DestinationItemName = 9,
        [Description("Destination Quantity")]
        DestinationQuantity = 10,
        [Description("Destination Rate")]
        DestinationRate = 11,
        [Description("Destination Unit")]
        DestinationUnit = 12,
        [Description("Destination Batch")]
        DestinationBatch = 13,
        [Description("Destination Warehouse")]
        DestinationWarehouse = 14
    }

    /// <summary>Inventory adjustment import (consumption vouchers, one row per item).</summary>
    public enum eModuleConsumptionField
    {
        /// <summary>
        /// Consumption table, 11 columns. Date comes before Reference Number here, the reverse of
        /// the stock journal order.
        /// </summary>
        [Description("Date")]
        Date = 1,
        [Description("Reference Number")]
        ReferenceNumber = 2,
        [Description("Reason")]
        Reason = 3,
        /// <summary>
        /// This member is itself named Description and heads the Description column.
        /// </summary>
        [Description("Description")]
        Description = 4,
        [Description("Adjustment Type")]
        AdjustmentType = 5,
        [Description("Account")]
        Account = 6,
        [Description("Inventory Account")]
        InventoryAccount = 7,
        [Description("Item Name")]
        ItemName = 8,
        /// <summary>
        /// Quantity Adjusted, Alternate Quantity and Base Quantity are three separate quantity
        /// columns on each item row.
        /// </summary>
        [Description("Quantity Adjusted")]
        QuantityAdjusted = 9,
        [Description("Alternate Quantity")]
        AlternateQuantity = 10,
        [Description("Base Quantity")]
        BaseQuantity = 11
    }
}
