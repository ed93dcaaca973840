using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ZALDENO
{
    /// <summary>
    /// XML text to and from objects with XmlSerializer, in the form Tally reads and writes:
    /// no XML declaration, no xsi/xsd namespaces, and character references such as &#4; (which
    /// Tally uses and XML 1.0 forbids) accepted both ways.
    /// </summary>
    public static class XmlUtility
    {
        /// <summary>
        /// Returns the XML of o, or a text starting with "XMLError" when it cannot be written.
        /// </summary>
        public static string zSerializeXML(object o)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(o.GetType());
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                namespaces.Add("", "");
                XmlWriterSettings settings = new XmlWriterSettings() { OmitXmlDeclaration = true, Indent = true, CheckCharacters = false };
                using (StringWriter writer = new StringWriter())
                {
                    using (XmlWriter xmlWriter = XmlWriter.Create(writer, settings))
                    {
                        serializer.Serialize(xmlWriter, o, namespaces);
                    }
                    return writer.ToString();
                }
            }
            catch (Exception ex)
            {
                return "XMLError: " + (ex.InnerException != null ? ex.Message + " " + ex.InnerException.Message : ex.Message);
            }
        }

        /// <summary>
        /// Reads xml into a T. Throws when the text is not XML or its root is not T's element,
        /// so callers can try one root form and fall back to another.
        /// </summary>
        public static T zDeserializeXML<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlReaderSettings settings = new XmlReaderSettings() { CheckCharacters = false };
            using (StringReader reader = new StringReader(xml))
            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                return (T)serializer.Deserialize(xmlReader);
            }
        }
    }
}
