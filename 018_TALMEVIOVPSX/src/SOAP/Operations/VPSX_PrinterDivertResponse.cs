/*
 * Reply to a divert request, holding the returned alternate printer name.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterDivertResponse
    {
        public string AltPrtr { get; set; }
    }
}
