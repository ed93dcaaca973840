using System.Xml.Serialization;

namespace ZALDENO.Tally
{
    // User-defined fields of stock lines. Tally knows them only with the matching TDL loaded,
    // and writes them as UDF:NAME.LIST holding UDF:NAME (namespace TallyUDF).

    public class VCHSHADENAME_LIST
    {
        [XmlElement(Namespace = TALLYMESSAGE.UDFNamespace)]
        public string VCHSHADENAME;
    }

    public class VCHPRODUCTNAME_LIST
    {
        [XmlElement(Namespace = TALLYMESSAGE.UDFNamespace)]
        public string VCHPRODUCTNAME;
    }

    public class DISOUNTINRSVOL_LIST
    {
        [XmlElement(Namespace = TALLYMESSAGE.UDFNamespace)]
        public string DISOUNTINRSVOL;
    }

    public class DISOUNTINRS_LIST
    {
        [XmlElement(Namespace = TALLYMESSAGE.UDFNamespace)]
        public string DISOUNTINRS;
    }

    public class DISOUNTINRSINCL_LIST
    {
        [XmlElement(Namespace = TALLYMESSAGE.UDFNamespace)]
        public string DISOUNTINRSINCL;
    }

    public class UDF_ITCZOHODISRS1
    {
        [XmlElement("ITCZOHODISRS1", Namespace = TALLYMESSAGE.UDFNamespace)]
        public string Value;
    }

    public class UDF_ITCZOHODISRS2
    {
        [XmlElement("ITCZOHODISRS2", Namespace = TALLYMESSAGE.UDFNamespace)]
        public string Value;
    }

    public class UDF_ITCZOHODISRS3
    {
        [XmlElement("ITCZOHODISRS3", Namespace = TALLYMESSAGE.UDFNamespace)]
        public string Value;
    }

    public class UDF_ITCZOHODISPER2
    {
        [XmlElement("ITCZOHODISPER2", Namespace = TALLYMESSAGE.UDFNamespace)]
        public string Value;
    }

    public class UDF_ITCZOHODISPER3
    {
        [XmlElement("ITCZOHODISPER3", Namespace = TALLYMESSAGE.UDFNamespace)]
        public string Value;
    }

    /// <summary>
    /// Start date (yyyyMMdd) of a stock line.
    /// </summary>
    public class IDVSTDT_LIST
    {
        [XmlElement("IDVSTDT", Namespace = TALLYMESSAGE.UDFNamespace)]
        public string IDVStDt;
    }

    /// <summary>
    /// End date (yyyyMMdd) of a stock line.
    /// </summary>
    public class IDVENDDT_LIST
    {
        [XmlElement("IDVENDDT", Namespace = TALLYMESSAGE.UDFNamespace)]
        public string IDVEndDt;
    }
}
