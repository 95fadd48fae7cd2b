/*
 * Session-scoped request for a print server's keys; it names no printer, so it does not implement
 * IPrinterRequest.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_SystemKeys : ISessionBasedRequest, IPrintServerRequest
    {
        public string SessID { get; set; }
        public string VPSID { get; set; }
    }
}
