/*
 * Request naming a session, a print server and a printer. Its explicit root name keeps the element
 * name fixed even if the class is renamed.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPSX_PrinterURL", Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterURL : ISessionBasedRequest, IPrinterRequest, IPrintServerRequest
    {
        [XmlElement] public string SessID { get; set;  }
        [XmlElement] public string VPSID { get; set; }
        [XmlElement] public string PrtName { get; set; }
    }
}
