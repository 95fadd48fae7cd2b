/*
 * Request for a scrollable user list: session, user, ArrayMax and Scroll values, serialized under
 * the talmevio root namespace.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations;

[XmlRoot(Namespace = "http://www.talmevio.com")]
public class Server_UserList : ISessionBasedRequest, IScrollableArrayRequest
{    
    public string SessID { get; set; }
    public string UserID { get; set; }
    public int ArrayMax { get; set; }
    public int Scroll { get; set; }
}
