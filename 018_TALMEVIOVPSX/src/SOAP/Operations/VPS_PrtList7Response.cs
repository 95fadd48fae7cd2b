/*
 * Level 7 printer list reply, typed to PLST7_Struct under a fixed root name.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList7Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList7Response : BasePrinterListResponse<PLST7_Struct> { }
    /// <summary>
    /// One entry of a VPS_PrtList7 reply, read from an unqualified "item" element.
    /// Level 7 adds the location fields, the IPP URL, the floor plan position and the connect flag.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PLST7_Struct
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
        /// Properties reads 0 when missing; this level has no OCount or RCount.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Properties { get; set; }
        /// <summary>
        /// The location fields match the PLST4_Struct names and stay null when missing.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Location { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Dept { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Contact { get; set; }
        /// <summary>
        /// IPPURL and MapXY are raw strings; MapXY is not split into coordinates here.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IPPURL { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string MapXY { get; set; }
        /// <summary>
        /// Connect is nullable with IsNullable set, so both an xsi:nil element and a missing one
        /// leave null, which is distinct from an explicit false. When written, null becomes a nil
        /// element.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public bool? Connect { get; set; }
    }
}
