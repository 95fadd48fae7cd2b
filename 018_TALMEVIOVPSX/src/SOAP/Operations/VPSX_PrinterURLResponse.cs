using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPSX_PrinterURLResponse", Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterURLResponse
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string URL { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Driver { get; set; }
        /// <summary>
        /// The lower-case name is the element name on the wire, as with secure_cookie in
        /// LogonResponse.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool notify_enabled { get; set; }
    }
}
