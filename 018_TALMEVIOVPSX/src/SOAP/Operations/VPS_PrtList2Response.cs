using TALMEVIO.VPSX.SOAP.ServiceContracts;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList2Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList2Response : BasePrinterListResponse<PLST2_Struct> { }
}
