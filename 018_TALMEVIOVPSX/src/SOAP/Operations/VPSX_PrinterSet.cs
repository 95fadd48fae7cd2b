/*
 * Printer set request using only the BasePrinterConfigurationRequest fields under its own root.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterSet : BasePrinterConfigurationRequest { }
}
