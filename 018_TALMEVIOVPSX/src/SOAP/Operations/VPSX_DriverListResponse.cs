using TALMEVIO.VPSX.SOAP.Operations.Types;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations;

[XmlRoot(Namespace = "http://www.talmevio.com")]
public class VPSX_DriverListResponse : IArrayResponse<PDRV_Struct>
{
    /// <summary>
    /// Drivers and Scroll are unqualified elements, so they must match the service's unnamespaced
    /// names exactly.
    /// </summary>
    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public int Drivers { get; set; }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public int Scroll { get; set; }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string VPSXURL { get; set; }
    
    [XmlArray(Form = XmlSchemaForm.Unqualified)]
    [XmlArrayItem(ElementName = "item", Form = XmlSchemaForm.Unqualified, IsNullable = false)]
    public PDRV_Struct[] DrvList { get; set; }

    /// <summary>
    /// Returns null if no DrvList element was present in the response.
    /// </summary>
    public PDRV_Struct[] GetItems()
    {
        return DrvList;
    }
}
