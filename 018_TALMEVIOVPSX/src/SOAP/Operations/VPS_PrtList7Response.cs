using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList7Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList7Response : BasePrinterListResponse<PLST7_Struct> { }
}
