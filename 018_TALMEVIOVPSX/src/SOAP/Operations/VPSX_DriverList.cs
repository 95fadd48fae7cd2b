/*
 * Request for a scrollable driver list: session, VPSID, ArrayMax and Scroll values, serialized
 * under the talmevio root namespace.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations;

[XmlRoot(Namespace = "http://www.talmevio.com")]
public class VPSX_DriverList : ISessionBasedRequest, IScrollableArrayRequest
{
    public string SessID { get; set; }
    public string VPSID { get; set; }
    public int ArrayMax { get; set; }
    public int Scroll { get; set; }
}
