/*
 * Level 2 printer list reply, typed to PLST2_Struct under a fixed root name; each item element
 * becomes one entry.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList2Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList2Response : BasePrinterListResponse<PLST2_Struct> { }
    /// <summary>
    /// One entry of a VPS_PrtList2 reply, read from an unqualified "item" element.
    /// Level 2 adds the device identification, display and remote queue.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class PLST2_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtName { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VPSID { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtLName { get; set; }
        /// <summary>
        /// Status is an int while PrtStatus is a bool, so each is read from its own element with
        /// its own parsing. PrtStatus accepts only true, false, 1 or 0.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Status { get; set; }
        /// <summary>
        /// PrtID is text, so no numeric check applies to it.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtID { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool PrtStatus { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtDisplay { get; set; }
        /// <summary>
        /// Display, code description, host and remote queue are plain strings and stay null when
        /// the reply leaves them out.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PrtCodeDesc { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string HostName { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RmtQueue { get; set; }
    }
}
