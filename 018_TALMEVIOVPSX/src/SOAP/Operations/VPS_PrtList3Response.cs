/*
 * Level 3 printer list reply, typed to PLST3_Struct under a fixed root name; each item element
 * becomes one entry.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList3Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList3Response : BasePrinterListResponse<PLST3_Struct> { }
    /// <summary>
    /// One entry of a VPS_PrtList3 reply, read from an unqualified "item" element.
    /// Level 3 adds the print server description, host, address, group and printer URL.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PLST3_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtName { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VPSID { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtLName { get; set; }
        /// <summary>
        /// Status parses as an int, so a non-numeric value fails the whole reply.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Status { get; set; }
        /// <summary>
        /// The server fields are strings; IPAddr and PrtURL are kept exactly as received, with no
        /// address or URL parsing.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VPSDesc { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string HostName { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IPAddr { get; set; }
        /// <summary>
        /// GrpName stays null when the element is missing.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string GrpName { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtURL { get; set; }
    }
}
