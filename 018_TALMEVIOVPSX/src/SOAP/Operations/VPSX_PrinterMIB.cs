/*
 * Request naming a session, a print server and one printer, sent under the VPSX_PrinterMIB root
 * element taken from the class name.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterMIB : ISessionBasedRequest, IPrinterRequest, IPrintServerRequest
    {
        [XmlElement] public string SessID { get; set; }
        [XmlElement] public string VPSID { get; set; }
        [XmlElement] public string PrtName { get; set; }
    }
}
