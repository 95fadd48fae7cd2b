/*
 * Divert command request; AltPrtr and Reason are written as nil elements when null instead of
 * being left out.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterDivert : BasePrinterCommand
    {
        [XmlElement(IsNullable = true)]
        public string AltPrtr { get; set; }
        [XmlElement(IsNullable = true)]
        public string Reason { get; set; }
    }
}
