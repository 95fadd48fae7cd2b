/*
 * Reply holding a print server's key list, exposed through IArrayResponse.GetItems. The VPSKeys
 * wrapper contains unqualified item elements, and each one is read into a VKEY_Struct.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_SystemKeysResponse : IArrayResponse<VKEY_Struct>
    {
        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified), XmlArrayItem(ElementName = "item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public VKEY_Struct[] VPSKeys { get; set; }
        /// <summary>
        /// Returns the deserialized array unchanged, so callers get null when the reply leaves out
        /// VPSKeys, and an empty array when the wrapper is present but has no items.
        /// </summary>
        public VKEY_Struct[] GetItems() => VPSKeys;
    }
    /// <summary>
    /// One licence key of a print server, serialized as an "item" element inside VPSKeys.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class VKEY_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Index { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Name { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Platform { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Message { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Type { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Count { get; set; }
        /// <summary>
        /// Expiration must be in xsd:dateTime form; other text makes XmlSerializer fail the whole
        /// reply, and a missing element leaves DateTime.MinValue.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DateTime Expiration { get; set; }
        /// <summary>
        /// Available, Used and Licensed read as 0 when the reply leaves them out.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Available { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Used { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Licensed { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProdId { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ProdNum { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int MigrationWarning { get; set; }
    }
}
