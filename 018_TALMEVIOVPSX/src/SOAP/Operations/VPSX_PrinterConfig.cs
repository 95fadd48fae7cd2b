/*
 * Request for one printer's configuration, naming the session, the VPSID and the printer by
 * PrtName; each property uses its default element name.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterConfig : ISessionBasedRequest, IPrinterRequest, IPrintServerRequest
    {
        [XmlElement]
        public string SessID { get; set; }

        [XmlElement]
        public string VPSID { get; set; }

        [XmlElement]
        public string PrtName { get; set; }
    }
}
