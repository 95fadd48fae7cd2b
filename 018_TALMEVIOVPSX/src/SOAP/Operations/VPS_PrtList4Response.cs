/*
 * Level 4 printer list reply, typed to PLST4_Struct under a fixed root name.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList4Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList4Response : BasePrinterListResponse<PLST4_Struct> { }
    /// <summary>
    /// One entry of a VPS_PrtList4 reply, read from an unqualified "item" element. Level 4 adds only location, department and contact.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PLST4_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtName { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VPSID { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtLName { get; set; }
        /// <summary>
        /// Status must hold an integer, or the whole reply fails to deserialize.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Status { get; set; }
        /// <summary>
        /// Location, Dept and Contact are free text. They stay null when missing, which is
        /// different from an empty element, since that reads as an empty string.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Location { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Dept { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Contact { get; set; }
    }
}
