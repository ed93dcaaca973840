using System.ComponentModel;

namespace ZALDENO
{
    /// <summary>
    /// Voucher types, named the ways the callers spell them. The names of one group share one
    /// value, because one voucher passes through code that tests different spellings (ZU.5
    /// writes the Zoho model class name, which DALTATRA parses and compares with Sales, Receipt...).
    /// The Description is the Tally voucher type name (sent as VOUCHERTYPENAME).
    /// ToString() of a value gives the Zoho model class name where there is one: Invoice, Bill,
    /// CustomerPayment, VendorPayment, CreditNote, VendorCredit, DebitNote, Journal, Expense,
    /// BankTransaction (ZU.lsttoDataTable compares with eVoucherType.Invoice.ToString()).
    /// For a value with several names .NET and Mono return the name the binary search over the
    /// value-sorted member list hits first, so the members are declared in value order and the
    /// order inside each group fixes the name ToString() gives: adding or moving members changes it.
    /// </summary>
    public enum eVoucherType
    {
        [Description("Sales")]
        Sales = 1,
        [Description("Sales")]
        sales = 1,
        [Description("Sales")]
        Invoice = 1,
        [Description("Sales")]
        SalesInvoice = 1,
        [Description("Sales")]
        SALESINVOICE = 1,

        [Description("Purchase")]
        Bill = 2,
        [Description("Purchase")]
        BILL = 2,
        [Description("Purchase")]
        Purchase = 2,
        [Description("Purchase")]
        purchase = 2,
        [Description("Purchase")]
        purchasebill = 2,

        [Description("Receipt")]
        Receipt = 3,
        [Description("Receipt")]
        CustomerPayment = 3,
        [Description("Receipt")]
        receipt = 3,
        [Description("Receipt")]
        Receipts = 3,
        [Description("Receipt")]
        RECEIPT = 3,
        [Description("Receipt")]
        PaymentReceived = 3,
        [Description("Receipt")]
        customerpayment = 3,

        [Description("Payment")]
        VendorPayment = 4,
        [Description("Payment")]
        Payment = 4,
        [Description("Payment")]
        payment = 4,
        [Description("Payment")]
        PAYMENT = 4,
        [Description("Payment")]
        PaymentMade = 4,
        [Description("Payment")]
        vendorpayment = 4,

        [Description("Credit Note")]
        CREDITNOTE = 5,
        [Description("Credit Note")]
        CreditNote = 5,
        [Description("Credit Note")]
        CreditNotes = 5,
        [Description("Credit Note")]
        creditnote = 5,
        [Description("Credit Note")]
        salesreturn = 5,

        /// <summary>Zoho vendor credit = Tally debit note (purchase return).</summary>
        [Description("Debit Note")]
        VENDORCREDIT = 6,
        [Description("Debit Note")]
        vendorcreditnote = 6,
        [Description("Debit Note")]
        VendorCredit = 6,
        [Description("Debit Note")]
        purchasereturn = 6,

        /// <summary>Zoho invoice of type debit_note; not a vendor credit (fetched as an invoice).</summary>
        [Description("Debit Note")]
        DebitNote = 7,

        [Description("Journal")]
        Journal = 8,
        [Description("Journal")]
        JOURNAL = 8,
        [Description("Journal")]
        journal = 8,

        /// <summary>Zoho expense; read from Tally payment vouchers.</summary>
        [Description("Payment")]
        EXPENSE = 9,
        [Description("Payment")]
        Expense = 9,
        [Description("Payment")]
        expense = 9,

        /// <summary>Zoho bank transaction (fund transfer), posted to Tally as a journal.</summary>
        [Description("Contra")]
        FundTransfer = 10,
        [Description("Contra")]
        BankTransaction = 10,
        [Description("Contra")]
        banktransaction = 10,

        [Description("Stock Journal")]
        STOCKJOURNAL = 11,
        [Description("Stock Journal")]
        StockJournal = 11,

        [Description("Consumption")]
        Consumption = 12,
        [Description("Consumption")]
        CONSUMPTION = 12,

        [Description("Sales Order")]
        SalesOrder = 13,

        [Description("POS")]
        POS = 14,

        [Description("Bill of Supply")]
        BillOfSupply = 15,

        /// <summary>Sales sheet with item SKU and HSN only.</summary>
        [Description("Sales")]
        sales_simple = 16
    }

    /// <summary>
    /// GST states: the name is the Zoho place_of_supply code, the value the GST state number (the
    /// first two digits of a GSTIN), the Description the state name as Tally writes it.
    /// </summary>
    public enum eGSTState
    {
        [Description("Jammu & Kashmir")]
        JK = 1,
        [Description("Himachal Pradesh")]
        HP = 2,
        [Description("Punjab")]
        PB = 3,
        [Description("Chandigarh")]
        CH = 4,
        [Description("Uttarakhand")]
        UK = 5,
        [Description("Haryana")]
        HR = 6,
        [Description("Delhi")]
        DL = 7,
        [Description("Rajasthan")]
        RJ = 8,
        [Description("Uttar Pradesh")]
        UP = 9,
        [Description("Bihar")]
        BR = 10,
        [Description("Sikkim")]
        SK = 11,
        [Description("Arunachal Pradesh")]
        AR = 12,
        [Description("Nagaland")]
        NL = 13,
        [Description("Manipur")]
        MN = 14,
        [Description("Mizoram")]
        MZ = 15,
        [Description("Tripura")]
        TR = 16,
        [Description("Meghalaya")]
        ML = 17,
        [Description("Assam")]
        AS = 18,
        [Description("West Bengal")]
        WB = 19,
        [Description("Jharkhand")]
        JH = 20,
        [Description("Odisha")]
        OR = 21,
        [Description("Chhattisgarh")]
        CG = 22,
        [Description("Madhya Pradesh")]
        MP = 23,
        [Description("Gujarat")]
        GJ = 24,
        /// <summary>Dadra and Nagar Haveli and Daman and Diu (merged; Daman and Diu had 25).</summary>
        [Description("Dadra & Nagar Haveli and Daman & Diu")]
        DN = 26,
        [Description("Maharashtra")]
        MH = 27,
        [Description("Karnataka")]
        KA = 29,
        [Description("Goa")]
        GA = 30,
        [Description("Lakshadweep")]
        LD = 31,
        [Description("Kerala")]
        KL = 32,
        [Description("Tamil Nadu")]
        TN = 33,
        [Description("Puducherry")]
        PY = 34,
        [Description("Andaman & Nicobar Islands")]
        AN = 35,
        [Description("Telangana")]
        TS = 36,
        [Description("Andhra Pradesh")]
        AP = 37,
        [Description("Ladakh")]
        LA = 38
    }

    /// <summary>Yes/No setting (SysConfig KeepSeparateInputOutputGST, default "2" = No).</summary>
    public enum eYesNo
    {
        Yes = 1,
        No = 2
    }

    /// <summary>
    /// How a Zoho expense goes to Tally (SysConfig SysExpenseAs, default "1"): Payment posts a
    /// payment voucher, any other value a journal.
    /// </summary>
    public enum eZBtoTallyExpenseAs
    {
        Payment = 1
    }

    /// <summary>
    /// Which Tally ledger a Zoho line account goes to (SysConfig SysSalesAccountAs /
    /// SysPurchaseAccountAs, default "1" = the Zoho account); Stock_N_Tax posts taxed lines to
    /// "Sales @ n%" / "Purchase @ n%".
    /// </summary>
    public enum eZBtoTallyAccountAs
    {
        Stock_N_Tax = 2
    }
}
