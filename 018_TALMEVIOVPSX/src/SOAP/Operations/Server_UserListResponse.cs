using TALMEVIO.VPSX.SOAP.Operations.Types;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations;

[XmlRoot(Namespace = "http://www.talmevio.com")]
public class Server_UserListResponse : IArrayResponse<ULST_Struct>
{
    /// <summary>
    /// Unqualified means the array and its "item" children carry no namespace prefix, unlike the
    /// root element.
    /// </summary>
    [XmlArray(Form = XmlSchemaForm.Unqualified)]
    [XmlArrayItem(ElementName = "item", Form = XmlSchemaForm.Unqualified, IsNullable = false)]
    public ULST_Struct[] UserList { get; set; }

    /// <summary>
    /// May return null when the response held no UserList element, so callers must check for null.
    /// </summary>
    public ULST_Struct[] GetItems()
    {
        return UserList;
    }
}
