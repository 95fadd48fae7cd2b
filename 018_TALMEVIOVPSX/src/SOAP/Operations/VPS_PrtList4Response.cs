using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList4Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList4Response : BasePrinterListResponse<PLST4_Struct> { }
}
