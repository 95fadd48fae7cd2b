/*
 * Level 4 printer list request with only the BasePrinterListRequest fields.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList4", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList4 : BasePrinterListRequest { }
}
