/*
 * Location list request that runs on a session or, when UserName is non-empty, without one. Scroll
 * and ArrayMax are always sent, as 0 when unset.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPS_GetLocations : ISessionBasedRequest, IOptionalSessionBasedRequest, IScrollableArrayRequest
    {
        [XmlElement] public string SessID { get; set; }
        [XmlElement] public string UserName { get; set; }
        [XmlElement] public string Location { get; set; }
        [XmlElement] public int Scroll { get; set; }
        [XmlElement] public int ArrayMax { get; set; }

        public bool IsSessionLessRequest() => !string.IsNullOrEmpty(UserName);
    }
}
