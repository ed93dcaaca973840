/*
 * Tally master records are mapped here for XmlSerializer: ledgers and groups, stock items, stock
 * groups and units, with their nested detail lists. They are read out of TALLYMESSAGE and
 * COLLECTION answers and written into import requests, so each member's name, or its XmlElement or
 * XmlAttribute name, is the Tally tag it stands for. Every value is a string, so Tally's texts
 * (Yes/No flags, amounts, yyyyMMdd dates) pass through unparsed and unchecked. Tags with dots in
 * their names, which C# identifiers cannot hold, get them through XmlElement, and a list marked
 * XmlElement maps to repeated tags with no wrapper.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALDENO.Tally
{
    /// <summary>
    /// A ledger, or a group (TALLYMESSAGE.lstGROUP, COLLECTION.lstGROUP). NAME is the name of a
    /// master already in Tally; a new master is named by the first NAME of LANGUAGENAME_LIST and
    /// the others are its aliases.
    /// </summary>
    public class LEDGER
    {
        /// <summary>
        /// Written as an attribute of the LEDGER or GROUP tag, not as a child element, and a null
        /// NAME leaves the attribute out.
        /// </summary>
        [XmlAttribute]
        public string NAME;

        /// <summary>
        /// Like every string field here, a null value writes no tag at all, so an import sends only
        /// the fields that were set.
        /// </summary>
        public string PARENT;

        public string TAXTYPE;

        public string GSTDUTYHEAD;

        public string RATEOFTAXCALCULATION;

        public string GSTAPPLICABLE;

        public string GSTTYPEOFSUPPLY;

        public string AFFECTSSTOCK;

        public string ISBILLWISEON;

        public string ISCREDITDAYSCHKON;

        public string ISCHEQUEPRINTINGENABLED;

        public string PRICELEVEL;

        public string GSTREGISTRATIONTYPE;

        public string VATDEALERTYPE;

        public string PARTYGSTIN;

        public string INCOMETAXNUMBER;

        public string LEDGERCONTACT;

        public string LEDGERPHONE;

        public string LEDGERFAX;

        public string LEDGERMOBILE;

        public string EMAIL;

        public string WEBSITE;

        public string LEDSTATENAME;

        public string OLDLEDSTATENAME;

        public string PRIORSTATENAME;

        public string COUNTRYNAME;

        public string OLDCOUNTRYNAME;

        public string COUNTRYOFRESIDENCE;

        public string PINCODE;

        public string OLDPINCODE;

        /// <summary>
        /// Kept as Tally's text, and nothing here converts it to a number.
        /// </summary>
        public string OPENINGBALANCE;

        /// <summary>
        /// ADDRESS.LIST and OLDADDRESS.LIST share the ADDRESS_LIST type, so the outer tag comes
        /// from this field and the inner line tags from ADDRESS_LIST.
        /// </summary>
        [XmlElement("ADDRESS.LIST")]
        public ADDRESS_LIST ADDRESS_LIST;

        [XmlElement("OLDADDRESS.LIST")]
        public ADDRESS_LIST OLDADDRESS_LIST;

        [XmlElement("MAILINGNAME.LIST")]
        public MAILINGNAME_LIST MAILINGNAME_LIST;

        [XmlElement("LANGUAGENAME.LIST")]
        public LANGUAGENAME_LIST LANGUAGENAME_LIST;

        /// <summary>
        /// Not initialised, unlike LEDGSTREGDETAILS_LIST below, so it stays null when the answer
        /// has no GSTDETAILS.LIST and code reading it must test for null.
        /// </summary>
        [XmlElement("GSTDETAILS.LIST")]
        public List<GSTDETAILS_LIST> lstGSTDETAILS;

        /// <summary>
        /// Created empty, so it is never null on a new LEDGER, and an empty list writes no tag.
        /// </summary>
        [XmlElement("LEDGSTREGDETAILS.LIST")]
        public List<LEDGSTREGDETAILS_LIST> LEDGSTREGDETAILS_LIST = new List<LEDGSTREGDETAILS_LIST>();

        /// <summary>
        /// LEDMAILINGDETAILS.LIST and LEDMULTIADDRESSLIST.LIST stay null when Tally sends none, so
        /// test them before iterating.
        /// </summary>
        [XmlElement("LEDMAILINGDETAILS.LIST")]
        public List<LEDMAILINGDETAILS_LIST> LEDMAILINGDETAILS_LIST;

        [XmlElement("LEDMULTIADDRESSLIST.LIST")]
        public List<LEDMULTIADDRESSLIST_LIST> LEDMULTIADDRESSLIST_LIST;
    }

    /// <summary>
    /// One GST registration entry of a ledger, effective from APPLICABLEFROM. A LEDGER holds any
    /// number of them, in the order the XML gives them.
    /// </summary>
    public class LEDGSTREGDETAILS_LIST
    {
        public string APPLICABLEFROM;

        public string GSTREGISTRATIONTYPE;

        public string PLACEOFSUPPLY;

        public string GSTIN;

        public string ISOTHTERRITORYASSESSEE;

        public string CONSIDERPURCHASEFOREXPORT;

        public string ISTRANSPORTER;

        public string ISCOMMONPARTY;
    }

    /// <summary>
    /// Mailing details effective from APPLICABLEFROM, with their own ADDRESS.LIST nested inside.
    /// </summary>
    public class LEDMAILINGDETAILS_LIST
    {
        [XmlElement("ADDRESS.LIST")]
        public ADDRESS_LIST ADDRESS_LIST;

        public string APPLICABLEFROM;

        public string MAILINGNAME;

        public string STATE;

        public string COUNTRY;

        public string PINCODE;
    }

    /// <summary>
    /// One more address of a ledger, kept under ADDRESSNAME, with its own contact and GST fields
    /// and a nested ADDRESS.LIST.
    /// </summary>
    public class LEDMULTIADDRESSLIST_LIST
    {
        [XmlElement("ADDRESS.LIST")]
        public ADDRESS_LIST ADDRESS_LIST;

        public string ADDRESSNAME;

        public string COUNTRYNAME;

        public string PRIORSTATENAME;

        public string STATE;

        public string PINCODE;

        public string EMAIL;

        public string PHONENUMBER;

        public string MOBILENUMBER;

        public string CONTACTPERSON;

        public string FAXNUMBER;

        public string GSTREGISTRATIONTYPE;

        public string PARTYGSTIN;
    }

    /// <summary>
    /// Address lines: ADDRESS under ADDRESS.LIST, OLDADDRESS under OLDADDRESS.LIST; both are
    /// read into lstADDRESS and written as ADDRESS.
    /// </summary>
    public class ADDRESS_LIST
    {
        [XmlElement("ADDRESS")]
        public List<string> lstADDRESS;

        /// <summary>
        /// OLDADDRESS shares lstADDRESS through this property, so lines read from either tag land
        /// in the same list, and assigning either property replaces the list for both.
        /// </summary>
        [XmlElement("OLDADDRESS")]
        public List<string> lstOLDADDRESS
        {
            get { return lstADDRESS; }
            set { lstADDRESS = value; }
        }

        /// <summary>
        /// Uses XmlSerializer's ShouldSerialize{member} convention: returning false keeps
        /// OLDADDRESS tags out of all written XML, so the shared lines are written only once, as
        /// ADDRESS.
        /// </summary>
        public bool ShouldSerializelstOLDADDRESS()
        {
            return false;
        }
    }

    public class LANGUAGENAME_LIST
    {
        [XmlElement("NAME.LIST")]
        public NAME_LIST NAME_LIST;
    }

    /// <summary>
    /// A master's name followed by its aliases.
    /// </summary>
    public class NAME_LIST
    {
        /// <summary>
        /// Null when the tag is absent, and a name with no aliases is a list of one.
        /// </summary>
        [XmlElement("NAME")]
        public List<string> NAME;
    }

    public class MAILINGNAME_LIST
    {
        [XmlElement("MAILINGNAME")]
        public List<string> MAILINGNAME;
    }

    /// <summary>
    /// A stock item: its base unit, GST, HSN, VAT and batch details, and its opening stock, all as
    /// text.
    /// </summary>
    public class STOCKITEM
    {
        [XmlAttribute]
        public string NAME;

        public string PARENT;

        public string CATEGORY;

        public string DESCRIPTION;

        public string GSTAPPLICABLE;

        public string VATAPPLICABLE;

        public string GSTTYPEOFSUPPLY;

        public string BASEUNITS;

        public string ISBATCHWISEON;

        public string ISPERISHABLEON;

        public string HASMFGDATE;

        public string OPENINGBALANCE;

        public string OPENINGVALUE;

        public string OPENINGRATE;

        [XmlElement("MAILINGNAME.LIST")]
        public MAILINGNAME_LIST MAILINGNAME_LIST;

        [XmlElement("LANGUAGENAME.LIST")]
        public LANGUAGENAME_LIST LANGUAGENAME_LIST;

        /// <summary>
        /// GST and HSN lists are created empty, so a STOCKITEM read without them has empty lists,
        /// not null, unlike the LEDGER's lstGSTDETAILS. lstVATDETAILS and lstBATCHALLOCATIONS_LIST
        /// stay null when absent.
        /// </summary>
        [XmlElement("GSTDETAILS.LIST")]
        public List<GSTDETAILS_LIST> lstGSTDETAILS = new List<GSTDETAILS_LIST>();

        [XmlElement("HSNDETAILS.LIST")]
        public List<HSNDETAILS_LIST> lstHSNDETAILS = new List<HSNDETAILS_LIST>();

        [XmlElement("VATDETAILS.LIST")]
        public List<VATDETAILS_LIST> lstVATDETAILS;

        [XmlElement("BATCHALLOCATIONS.LIST")]
        public List<BATCHALLOCATIONS> lstBATCHALLOCATIONS_LIST;
    }

    /// <summary>
    /// A stock group, with the same name, parent and alias layout as a stock item, and its own GST
    /// and HSN lists created empty.
    /// </summary>
    public class STOCKGROUP
    {
        [XmlAttribute]
        public string NAME;

        public string PARENT;

        [XmlElement("LANGUAGENAME.LIST")]
        public LANGUAGENAME_LIST LANGUAGENAME_LIST;

        [XmlElement("GSTDETAILS.LIST")]
        public List<GSTDETAILS_LIST> lstGSTDETAILS = new List<GSTDETAILS_LIST>();

        [XmlElement("HSNDETAILS.LIST")]
        public List<HSNDETAILS_LIST> lstHSNDETAILS = new List<HSNDETAILS_LIST>();
    }

    public class UNIT
    {
        [XmlAttribute]
        public string NAME;

        public string ISSIMPLEUNIT;

        /// <summary>
        /// The GST reporting unit (UQC), e.g. "NOS-NUMBERS".
        /// </summary>
        public string GSTREPUOM;
    }

    /// <summary>
    /// GST details valid from APPLICABLEFROM (yyyyMMdd).
    /// </summary>
    public class GSTDETAILS_LIST
    {
        public string APPLICABLEFROM;

        public string HSNCODE;

        public string TAXABILITY;

        /// <summary>
        /// Mapped as one object, not a list, so it holds one state block for each GST entry, and
        /// that block's rate lines go into RATEDETAILS_LIST.
        /// </summary>
        [XmlElement("STATEWISEDETAILS.LIST")]
        public STATEWISEDETAILS_LIST STATEWISEDETAILS_LIST;
    }

    public class HSNDETAILS_LIST
    {
        public string APPLICABLEFROM;

        public string HSNCODE;

        /// <summary>
        /// Description of the HSN code.
        /// </summary>
        public string HSN;

        public string SRCOFHSNDETAILS;
    }

    public class VATDETAILS_LIST
    {
        public string FROMDATE;

        public string FRMDATE;

        public string TAXTYPE;

        public string ISCALCONACTUALQTY;

        public string ISINVDETAILSENABLE;

        public string ISINZRBASICSERVICES;
    }

    /// <summary>
    /// RATEDETAILS_LIST is null when Tally sends no rate lines for the state.
    /// </summary>
    public class STATEWISEDETAILS_LIST
    {
        public string STATENAME;

        [XmlElement("RATEDETAILS.LIST")]
        public List<RATEDETAILS_LIST> RATEDETAILS_LIST;
    }

    /// <summary>
    /// One duty head of a GST rate, e.g. "Integrated Tax" 18, "Central Tax" 9, "State Tax" 9.
    /// </summary>
    public class RATEDETAILS_LIST
    {
        public string GSTRATEDUTYHEAD;

        public string GSTRATEVALUATIONTYPE;

        /// <summary>
        /// Kept as text, for example "9" on a Central Tax line, and nothing here parses it.
        /// </summary>
        public string GSTRATE;
    }
}
