using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// Item type PLST1_Struct must match the layout the server returns for VPS_PrtList1.
    /// </summary>
    [XmlRoot("VPS_PrtList1Response", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList1Response : BasePrinterListResponse<PLST1_Struct> { }
}
