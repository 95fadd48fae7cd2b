/*
 * Level 1 printer list reply: BasePrinterListResponse typed to PLST1_Struct, under an explicit
 * root name that stays fixed if the class is renamed.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList1Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList1Response : BasePrinterListResponse<PLST1_Struct> { }
    /// <summary>
    /// One entry of a VPS_PrtList1 reply, read from an unqualified "item" element.
    /// Level 1 adds the queue counts, communications type, information text and properties.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PLST1_Struct
    {
        /// <summary>
        /// PrtName, VPSID, PrtLName and Status open every PLST entry type; the fields specific to
        /// each level follow them.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtName { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VPSID { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtLName { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Status { get; set; }
        /// <summary>
        /// OCount and RCount read as 0 when missing, which looks the same as a real zero count.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int OCount { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int RCount { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CommType { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Info { get; set; }
        /// <summary>
        /// Properties is kept as a raw int and is not interpreted here.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Properties { get; set; }
    }
}
