/*
 * VPSX_PrinterExpOut request with only the shared BasePrinterCommand fields.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterExpOut : BasePrinterCommand { }
}
