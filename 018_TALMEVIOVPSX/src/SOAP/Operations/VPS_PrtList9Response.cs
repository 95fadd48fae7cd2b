/*
 * Level 9 printer list reply, typed to PLST9_Struct under a fixed root name.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList9Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList9Response : BasePrinterListResponse<PLST9_Struct> { }
    /// <summary>
    /// One entry of a VPS_PrtList9 reply, read from an unqualified "item" element.
    /// Level 9 adds properties, queue counts and the location fields.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PLST9_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtName { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VPSID { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtLName { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Status { get; set; }
        /// <summary>
        /// Holds the same fields as PLST5_Struct except Info, which this level does not carry.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Properties { get; set; }
        /// <summary>
        /// OCount, RCount and Properties read 0 when missing, which looks the same as a real zero.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int OCount { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int RCount { get; set; }
        /// <summary>
        /// Location, Dept and Contact stay null when missing and become an empty string for an
        /// empty element.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Location { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Dept { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Contact { get; set; }
    }
}
