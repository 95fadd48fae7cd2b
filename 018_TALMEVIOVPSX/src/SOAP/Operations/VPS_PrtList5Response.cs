/*
 * Level 5 printer list reply, typed to PLST5_Struct under a fixed root name.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList5Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList5Response : BasePrinterListResponse<PLST5_Struct> { }
    /// <summary>
    /// One entry of a VPS_PrtList5 reply, read from an unqualified "item" element.
    /// Level 5 combines the level 1 counts with the level 4 location fields.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PLST5_Struct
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
        /// OCount, RCount and Properties are ints that read 0 when missing, so a missing value and
        /// a real zero look the same.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int OCount { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int RCount { get; set; }
        /// <summary>
        /// Unlike level 1, this entry has no CommType field, so any such element in the reply is
        /// not read.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Info { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Properties { get; set; }
        /// <summary>
        /// The location fields use the same element names as PLST4_Struct and stay null when
        /// missing.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Location { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Dept { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Contact { get; set; }
    }
}
