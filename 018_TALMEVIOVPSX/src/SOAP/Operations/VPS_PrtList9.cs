/*
 * Level 9 printer list request with only the BasePrinterListRequest fields.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList9", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList9 : BasePrinterListRequest { }
}
