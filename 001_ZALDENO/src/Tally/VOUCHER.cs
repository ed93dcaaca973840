/*
 * Maps a Tally voucher to and from XML through XmlSerializer. A VOUCHER holds header fields and
 * repeated child lists: ledger lines (LEDGERENTRIES or ALLLEDGERENTRIES), stock lines
 * (ALLINVENTORYENTRIES, reused for three element names), and small wrapper lists. Each stock line
 * in turn holds batch and accounting allocations plus user-defined fields. XmlElement attributes
 * supply the dotted element names (such as "LEDGERENTRIES.LIST"), which C# identifiers cannot
 * spell. Every value is kept as text. A field left null is not written, so only the fields a
 * caller sets reach Tally.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALDENO.Tally
{
    /// <summary>
    /// A Tally voucher. REMOTEID (the GUID of a voucher already in Tally) makes an import alter
    /// that voucher. Dates are yyyyMMdd. Amounts are text: negative is debit, positive credit,
    /// and foreign amounts read like "-$10.5 @ 80/$ = -840.00".
    /// </summary>
    public class VOUCHER
    {
        [XmlAttribute]
        public string REMOTEID;

        /// <summary>
        /// Written as an attribute of the VOUCHER element, not as a child element, and left out
        /// when null.
        /// </summary>
        [XmlAttribute]
        public string ACTION;

        public string DATE;

        public string EFFECTIVEDATE;

        public string REFERENCEDATE;

        public string GUID;

        public string VOUCHERTYPENAME;

        public string VOUCHERNUMBER;

        public string REFERENCE;

        public string PERSISTEDVIEW;

        public string CLASSNAME;

        public string ISINVOICE;

        public string NARRATION;

        public string PARTYLEDGERNAME;

        public string PARTYNAME;

        public string PARTYGSTIN;

        public string GSTREGISTRATIONTYPE;

        public string VATPARTYTRANSRETURNNUMBER;

        public string GSTNATUREOFRETURN;

        public string STATENAME;

        public string PLACEOFSUPPLY;

        public string COUNTRYOFRESIDENCE;

        public string CONSIGNEEGSTIN;

        public string CONSIGNEESTATENAME;

        public string CONSIGNEECOUNTRYNAME;

        public string BASICDUEDATEOFPYMT;

        public string BASICFINALDESTINATION;

        public string BASICSHIPVESSELNO;

        public string COSTCENTRENAME;

        public string IRN;

        public string IRNACKNO;

        public string IRNACKDATE;

        [XmlElement("ADDRESS.LIST")]
        public ADDRESS_LIST ADDRESS_LIST;

        [XmlElement("BASICBUYERADDRESS.LIST")]
        public BASICBUYERADDRESS_LIST BASICBUYERADDRESS_LIST;

        [XmlElement("EWAYBILLDETAILS.LIST")]
        public EWAYBILLDETAILSLIST EWAYBILLDETAILSLIST;

        /// <summary>
        /// XmlElement on a List writes each item as its own INVOICEORDERLIST.LIST element directly
        /// under VOUCHER, with no wrapper element around them; for example, two orders give two
        /// sibling elements.
        /// </summary>
        [XmlElement("INVOICEORDERLIST.LIST")]
        public List<INVOICEORDERLIST> lstINVOICEORDERLIST_LIST;

        /// <summary>
        /// Starts as an empty list, so builders can Add lines without a null check. An empty list
        /// writes no elements, just like a null one. On reading, absent elements leave it empty
        /// rather than null.
        /// </summary>
        [XmlElement("ALLINVENTORYENTRIES.LIST")]
        public List<ALLINVENTORYENTRIES> lstALLINVENTORYENTRIES_LIST = new List<ALLINVENTORYENTRIES>();

        /// <summary>
        /// These two lists use the same stock-line shape as ALLINVENTORYENTRIES.LIST under other
        /// element names. They stay null unless set, so they are written only when a caller fills
        /// them.
        /// </summary>
        [XmlElement("INVENTORYENTRIESIN.LIST")]
        public List<ALLINVENTORYENTRIES> lstINVENTORYENTRIESIN_LIST;

        [XmlElement("INVENTORYENTRIESOUT.LIST")]
        public List<ALLINVENTORYENTRIES> lstINVENTORYENTRIESOUT_LIST;

        /// <summary>
        /// Both ledger lists start empty. Which one a voucher fills decides whether its lines are
        /// written as LEDGERENTRIES.LIST or ALLLEDGERENTRIES.LIST.
        /// </summary>
        [XmlElement("LEDGERENTRIES.LIST")]
        public List<LEDGERENTRIES> lstLEDGERENTRIES_LIST = new List<LEDGERENTRIES>();

        [XmlElement("ALLLEDGERENTRIES.LIST")]
        public List<ALLLEDGERENTRIES> lstALLLEDGERENTRIES_LIST = new List<ALLLEDGERENTRIES>();
    }

    /// <summary>
    /// A ledger line of an invoice-view voucher (party, taxes, discount, round off).
    /// </summary>
    public class LEDGERENTRIES
    {
        public string ROUNDTYPE;

        public string LEDGERNAME;

        public string METHODTYPE;

        public string ISDEEMEDPOSITIVE;

        public string ISLASTDEEMEDPOSITIVE;

        public string AMOUNT;

        /// <summary>
        /// A single wrapper, not a list: at most one BASICRATEOFINVOICETAX.LIST element is written
        /// per ledger line.
        /// </summary>
        [XmlElement("BASICRATEOFINVOICETAX.LIST")]
        public BASICRATEOFINVOICETAX_LIST BASICRATEOFINVOICETAX_LIST;

        /// <summary>
        /// Initialised here, so after reading, a line without bill allocations has an empty list
        /// and never null. The same member on ALLLEDGERENTRIES is not initialised.
        /// </summary>
        [XmlElement("BILLALLOCATIONS.LIST")]
        public List<BILLALLOCATIONS> lstBILLALLOCATIONS_LIST = new List<BILLALLOCATIONS>();

        /// <summary>
        /// Null unless set; each item becomes its own RATEDETAILS.LIST element, for example one per
        /// GST duty head.
        /// </summary>
        [XmlElement("RATEDETAILS.LIST")]
        public List<RATEDETAILS> lstRATEDETAILS_LIST;
    }

    /// <summary>
    /// A ledger line of an accounting-view voucher (receipt, payment, journal).
    /// </summary>
    public class ALLLEDGERENTRIES
    {
        public string LEDGERNAME;

        public string ISDEEMEDPOSITIVE;

        public string ISLASTDEEMEDPOSITIVE;

        public string AMOUNT;

        /// <summary>
        /// Never null, so its fields can be read on any line; a line that is not a bank line
        /// has it empty.
        /// </summary>
        [XmlElement("BANKALLOCATIONS.LIST")]
        public BANKALLOCATIONS_LIST BANKALLOCATIONS_LIST = new BANKALLOCATIONS_LIST();

        /// <summary>
        /// Unlike LEDGERENTRIES, this list has no initialiser, so it stays null after reading a
        /// line that has no bill allocations; readers must check for null.
        /// </summary>
        [XmlElement("BILLALLOCATIONS.LIST")]
        public List<BILLALLOCATIONS> lstBILLALLOCATIONS_LIST;
    }

    public class BILLALLOCATIONS
    {
        public string NAME;

        /// <summary>
        /// "New Ref", "Agst Ref" or "Advance".
        /// </summary>
        public string BILLTYPE;

        public string AMOUNT;
    }

    public class BANKALLOCATIONS_LIST
    {
        public string INSTRUMENTDATE;

        public string INSTRUMENTNUMBER;

        public string TRANSACTIONTYPE;

        public string PAYMENTMODE;

        public string BANKNAME;

        public string BANKPARTYNAME;

        public string PAYMENTFAVOURING;

        public string CHEQUEPRINTED;

        public string AMOUNT;
    }

    /// <summary>
    /// A stock line. The same shape serves ALLINVENTORYENTRIES.LIST, INVENTORYENTRIESIN.LIST and
    /// INVENTORYENTRIESOUT.LIST. RATE reads like "100.00/Nos" and ACTUALQTY like "5 Nos" in
    /// Tally's exports.
    /// </summary>
    public class ALLINVENTORYENTRIES
    {
        /// <summary>
        /// Despite the "lst" prefix, this is one wrapper object. The repeated lines are the strings
        /// inside it, so one BASICUSERDESCRIPTION.LIST element holds several BASICUSERDESCRIPTION
        /// elements.
        /// </summary>
        [XmlElement("BASICUSERDESCRIPTION.LIST")]
        public BASICUSERDESCRIPTION_LIST lstBASICUSERDESCRIPTION_LIST;

        public string STOCKITEMNAME;

        public string ISDEEMEDPOSITIVE;

        public string ISLASTDEEMEDPOSITIVE;

        public string RATE;

        public string DISCOUNT;

        public string AMOUNT;

        public string ACTUALQTY;

        public string BILLEDQTY;

        [XmlElement("BATCHALLOCATIONS.LIST")]
        public List<BATCHALLOCATIONS> lstBATCHALLOCATIONS_LIST;

        [XmlElement("ACCOUNTINGALLOCATIONS.LIST")]
        public List<ACCOUNTINGALLOCATIONS> lstACCOUNTINGALLOCATIONS_LIST;

        /// <summary>
        /// These five fields are single wrappers, so each writes at most one .LIST element. The
        /// ITCZOHO and IDV fields below are Lists, so they write one .LIST element per item, each
        /// holding a single value.
        /// </summary>
        [XmlElement("VCHSHADENAME.LIST", Namespace = TALLYMESSAGE.UDFNamespace)]
        public VCHSHADENAME_LIST VCHSHADENAME_LIST;

        [XmlElement("VCHPRODUCTNAME.LIST", Namespace = TALLYMESSAGE.UDFNamespace)]
        public VCHPRODUCTNAME_LIST VCHPRODUCTNAME_LIST;

        [XmlElement("DISOUNTINRSVOL.LIST", Namespace = TALLYMESSAGE.UDFNamespace)]
        public DISOUNTINRSVOL_LIST DISOUNTINRSVOL_LIST;

        [XmlElement("DISOUNTINRS.LIST", Namespace = TALLYMESSAGE.UDFNamespace)]
        public DISOUNTINRS_LIST DISOUNTINRS_LIST;

        [XmlElement("DISOUNTINRSINCL.LIST", Namespace = TALLYMESSAGE.UDFNamespace)]
        public DISOUNTINRSINCL_LIST DISOUNTINRSINCL_LIST;

        /// <summary>
        /// Each list item becomes a separate ITCZOHODISRS1.LIST element; three items, for example,
        /// give three wrappers, each holding one ITCZOHODISRS1 value.
        /// </summary>
        [XmlElement("ITCZOHODISRS1.LIST", Namespace = TALLYMESSAGE.UDFNamespace)]
        public List<UDF_ITCZOHODISRS1> UDF_ITCZOHODISRS1_LIST;

        [XmlElement("ITCZOHODISRS2.LIST", Namespace = TALLYMESSAGE.UDFNamespace)]
        public List<UDF_ITCZOHODISRS2> UDF_ITCZOHODISRS2_LIST;

        [XmlElement("ITCZOHODISRS3.LIST", Namespace = TALLYMESSAGE.UDFNamespace)]
        public List<UDF_ITCZOHODISRS3> UDF_ITCZOHODISRS3_LIST;

        [XmlElement("ITCZOHODISPER2.LIST", Namespace = TALLYMESSAGE.UDFNamespace)]
        public List<UDF_ITCZOHODISPER2> UDF_ITCZOHODISPER2_LIST;

        [XmlElement("ITCZOHODISPER3.LIST", Namespace = TALLYMESSAGE.UDFNamespace)]
        public List<UDF_ITCZOHODISPER3> UDF_ITCZOHODISPER3_LIST;

        /// <summary>
        /// Start and end dates are lists of wrappers, so a stock line can carry several
        /// IDVSTDT.LIST or IDVENDDT.LIST elements.
        /// </summary>
        [XmlElement("IDVSTDT.LIST", Namespace = TALLYMESSAGE.UDFNamespace)]
        public List<IDVSTDT_LIST> IDVSTDT_LIST;

        [XmlElement("IDVENDDT.LIST", Namespace = TALLYMESSAGE.UDFNamespace)]
        public List<IDVENDDT_LIST> IDVENDDT_LIST;
    }

    /// <summary>
    /// Godown and batch of a stock line (ACTUALQTY, AMOUNT) or of an item's opening stock
    /// (OPENINGBALANCE, OPENINGRATE, OPENINGVALUE). MFDON is yyyyMMdd, EXPIRYPERIOD a date text.
    /// </summary>
    public class BATCHALLOCATIONS
    {
        public string GODOWNNAME;

        public string BATCHNAME;

        public string MFDON;

        public string EXPIRYPERIOD;

        public string INCLVATRATE;

        public string AMOUNT;

        public string ACTUALQTY;

        public string BILLEDQTY;

        public string OPENINGBALANCE;

        public string OPENINGRATE;

        public string OPENINGVALUE;
    }

    /// <summary>
    /// A stock line can hold several of these, each written as its own ACCOUNTINGALLOCATIONS.LIST
    /// element naming a ledger and an amount.
    /// </summary>
    public class ACCOUNTINGALLOCATIONS
    {
        public string LEDGERNAME;

        public string AMOUNT;
    }

    public class INVOICEORDERLIST
    {
        public string BASICORDERDATE;

        public string BASICPURCHASEORDERNO;
    }

    public class EWAYBILLDETAILSLIST
    {
        public string BILLNUMBER;
    }

    public class BASICBUYERADDRESS_LIST
    {
        /// <summary>
        /// Each string is written as its own BASICBUYERADDRESS element inside the one
        /// BASICBUYERADDRESS.LIST. For example, two address lines give two BASICBUYERADDRESS
        /// elements.
        /// </summary>
        [XmlElement("BASICBUYERADDRESS")]
        public List<string> lstBASICBUYERADDRESS;
    }

    public class BASICUSERDESCRIPTION_LIST
    {
        [XmlElement("BASICUSERDESCRIPTION")]
        public List<string> BASICUSERDESCRIPTION;
    }

    public class BASICRATEOFINVOICETAX_LIST
    {
        public string BASICRATEOFINVOICETAX;
    }

    /// <summary>
    /// GST rate of a voucher ledger line, e.g. head "IGST" and rate "18".
    /// </summary>
    public class RATEDETAILS
    {
        public string GSTRATEDUTYHEAD;

        public string GSTRATE;
    }
}
