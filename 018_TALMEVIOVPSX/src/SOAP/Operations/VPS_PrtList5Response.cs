using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList5Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList5Response : BasePrinterListResponse<PLST5_Struct> { }
}
