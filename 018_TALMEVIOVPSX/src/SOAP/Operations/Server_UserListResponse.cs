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

/// <summary>
/// One user entry, serialized as an "item" element inside UserList. LastLogon is nullable and
/// may be sent as an explicit nil element for a user who never logged on.
/// </summary>
[XmlType(Namespace = "http://www.talmevio.com")]
public class ULST_Struct
{
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string UserID { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Description { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
    public DateTime? LastLogon { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public bool logon_locked { get; set; }
}
