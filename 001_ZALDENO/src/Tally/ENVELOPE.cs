using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace ZALDENO.Tally
{
    /// <summary>
    /// Root of every request sent to Tally and of the answers that come back. An export answer
    /// carries its data under BODY.IMPORTDATA, a collection answer under BODY.DATA, and an error
    /// or import result under RESPONSE.
    /// </summary>
    [XmlRoot("ENVELOPE")]
    public class ENVELOPE
    {
        public HEADER HEADER;

        public BODY BODY;

        public RESPONSE RESPONSE;
    }

    public class HEADER
    {
        public string VERSION;

        /// <summary>
        /// "Import Data" or "Export Data".
        /// </summary>
        public string TALLYREQUEST;

        /// <summary>
        /// "COLLECTION" for a TDL collection request, with ID naming the collection.
        /// </summary>
        public string TYPE;

        public string ID;
    }

    public class BODY
    {
        public DESC DESC;

        public DATA DATA;

        public IMPORTDATA IMPORTDATA;

        public EXPORTDATA EXPORTDATA;
    }

    /// <summary>
    /// Describes a collection request: its static variables and the TDL that defines it.
    /// </summary>
    public class DESC
    {
        public STATICVARIABLES STATICVARIABLES;

        public TDL TDL;
    }

    /// <summary>
    /// Holds the answer to a collection request.
    /// </summary>
    public class DATA
    {
        public COLLECTION COLLECTION;
    }

    /// <summary>
    /// On a request, the TDL collection definition (NAME, TYPE, FETCH, FILTER). On an answer,
    /// the objects found, one list per object kind; the lists are empty when nothing matched.
    /// </summary>
    public class COLLECTION
    {
        [XmlAttribute]
        public string NAME;

        [XmlAttribute]
        public string ISINITIALIZE;

        public string TYPE;

        [XmlElement("FETCH")]
        public List<string> FETCH;

        public string FILTER;

        [XmlElement("STOCKITEM")]
        public List<STOCKITEM> lstSTOCKITEM = new List<STOCKITEM>();

        [XmlElement("STOCKGROUP")]
        public List<STOCKGROUP> lstSTOCKGROUP = new List<STOCKGROUP>();

        [XmlElement("LEDGER")]
        public List<LEDGER> lstLEDGER = new List<LEDGER>();

        [XmlElement("GROUP")]
        public List<LEDGER> lstGROUP = new List<LEDGER>();

        [XmlElement("VOUCHER")]
        public List<VOUCHER> lstVOUCHER = new List<VOUCHER>();
    }

    public class TDL
    {
        public TDLMESSAGE TDLMESSAGE;
    }

    public class TDLMESSAGE
    {
        public COLLECTION COLLECTION;

        [XmlElement("VARIABLE")]
        public List<VARIABLE> VARIABLE;

        public SYSTEM SYSTEM;
    }

    /// <summary>
    /// A TDL system definition, e.g. TYPE "FORMULAE" with NAME the formula name and Text the
    /// formula a collection FILTER refers to.
    /// </summary>
    public class SYSTEM
    {
        [XmlAttribute]
        public string TYPE;

        [XmlAttribute]
        public string NAME;

        [XmlText]
        public string Text;
    }

    /// <summary>
    /// Declares a TDL variable whose value is passed in STATICVARIABLES.
    /// </summary>
    public class VARIABLE
    {
        [XmlAttribute]
        public string NAME;

        public string TYPE;
    }

    public class IMPORTDATA
    {
        public REQUESTDESC REQUESTDESC;

        public REQUESTDATA REQUESTDATA;
    }

    public class EXPORTDATA
    {
        public REQUESTDESC REQUESTDESC;
    }

    public class REQUESTDESC
    {
        public string REPORTNAME;

        public STATICVARIABLES STATICVARIABLES;
    }

    public class REQUESTDATA
    {
        /// <summary>
        /// Empty, not null, when Tally sends no message (e.g. a day without vouchers), so lists
        /// of several answers can be joined with AddRange.
        /// </summary>
        [XmlElement("TALLYMESSAGE")]
        public List<TALLYMESSAGE> lstTALLYMESSAGE = new List<TALLYMESSAGE>();
    }

    /// <summary>
    /// Report and TDL variables. The SV* and VOUCHERTYPENAME ones belong to Tally reports; the
    /// others are the variables named in the collection filters (##ItemName, ##TALREVIA_KEY, ...).
    /// </summary>
    public class STATICVARIABLES
    {
        public string SVEXPORTFORMAT;

        public string SVFROMDATE;

        public string SVTODATE;

        public string VOUCHERTYPENAME;

        public string TALREVIA_KEY;

        public string TALREVIA_VOUCHERTYPENAME;

        public string ItemName;

        public string AliasName;

        public string PartNo;

        public string CategoryName;

        public string ContactName;

        public string AccountName;

        public string AccountId;
    }

    /// <summary>
    /// One Tally object. Groups travel as GROUP elements with the same fields as a ledger.
    /// </summary>
    public class TALLYMESSAGE
    {
        /// <summary>
        /// Namespace of Tally's user-defined-field tags (UDF:...), declared on every message as
        /// Tally itself does.
        /// </summary>
        internal const string UDFNamespace = "TallyUDF";

        [XmlNamespaceDeclarations]
        public XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces(new[] { new XmlQualifiedName("UDF", UDFNamespace) });

        public VOUCHER VOUCHER;

        public LEDGER LEDGER;

        [XmlElement("GROUP")]
        public List<LEDGER> lstGROUP;

        public STOCKITEM STOCKITEM;

        public STOCKGROUP STOCKGROUP;

        public UNIT UNIT;
    }
}
