using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList3Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList3Response : BasePrinterListResponse<PLST3_Struct> { }
}
