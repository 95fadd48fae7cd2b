using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// XmlType rather than XmlRoot: only appears nested inside a response, never as the document
    /// root.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PCONS_Struct
    {
        /// <summary>
        /// Unqualified form: the child element is read without a namespace prefix.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Text { get; set; }
    }
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PSUPP_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Desc { get; set; }
        /// <summary>
        /// Value type, so a missing Level element deserializes as 0.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Level { get; set; }
    }
}
