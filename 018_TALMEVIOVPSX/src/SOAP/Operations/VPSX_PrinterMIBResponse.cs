/*
 * Types that the printer MIB reply is deserialized into: scalar host and counter fields on the
 * root, plus five lists of console, input, output, interpreter and supply entries. Every member is
 * read as an unqualified element, so the child elements carry no namespace, while the root and
 * entry types sit in the talmevio namespace.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// Printer MIB snapshot. Each list arrives as unqualified "item" elements; a list the reply
    /// leaves out stays null.
    /// </summary>
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterMIBResponse
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string HostDesc { get; set; }
        /// <summary>
        /// Value-type fields cannot tell a missing element from a real zero or false, so a reply
        /// without PrtErrors leaves 0 here. The same holds for TotalPages, Color and Duplex.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int PrtErrors { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int TotalPages { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool Color { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool Duplex { get; set; }
        /// <summary>
        /// The wrapper element takes the property name, so the reply must use Console and not the
        /// type name. Null items are not written because IsNullable is false.
        /// </summary>
        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified), XmlArrayItem(ElementName = "item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public PCONS_Struct[] Console { get; set; }
        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified), XmlArrayItem(ElementName = "item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public PINPT_Struct[] Inputs { get; set; }
        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified), XmlArrayItem(ElementName = "item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public POUTP_Struct[] Outputs { get; set; }
        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified), XmlArrayItem(ElementName = "item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public PINTP_Struct[] Interpreters { get; set; }
        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified), XmlArrayItem(ElementName = "item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public PSUPP_Struct[] Supplies { get; set; }
    }
    /// <summary>
    /// Each console entry holds a single Text value.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PCONS_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Text { get; set; }
    }
    /// <summary>
    /// Level is an int here, so a non-numeric Level in the reply makes the whole response fail to
    /// deserialize, unlike the string Level of PINTP_Struct.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PSUPP_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Desc { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Level { get; set; }
    }
    /// <summary>
    /// Input entry; MaxCapacity and CurrentLevel read as 0 when missing, so an entry reporting 0
    /// looks the same as one that reported nothing.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PINPT_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Name { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string MediaName { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int MaxCapacity { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int CurrentLevel { get; set; }
    }
    /// <summary>
    /// Output entry with a name and a capacity but, unlike inputs, no current level.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class POUTP_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Name { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int MaxCapacity { get; set; }
    }
    /// <summary>
    /// All three fields are strings, so Level and Version keep whatever text the server sends, with
    /// no numeric parsing.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PINTP_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Desc { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Level { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Version { get; set; }
    }
}
