using TALMEVIO.VPSX.SOAP.ServiceContracts;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_SystemKeysResponse : IArrayResponse<VKEY_Struct>
    {
        /// <summary>
        /// Items are unqualified "item" elements; an absent array leaves VPSKeys null, and GetItems
        /// then returns null.
        /// </summary>
        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified), XmlArrayItem(ElementName = "item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public VKEY_Struct[] VPSKeys { get; set; }
        public VKEY_Struct[] GetItems() => VPSKeys;
    }
}
