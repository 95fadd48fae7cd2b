/*
 * Request body carrying a session ID with Group, ArrayMax and Scroll, each serialized as an
 * element named after its property.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class Server_GroupList : ISessionBasedRequest, IScrollableArrayRequest
    {
        public string SessID { get; set; }
        public string Group { get; set; }
        public int ArrayMax { get; set; }
        public int Scroll { get; set; }
    }
}
