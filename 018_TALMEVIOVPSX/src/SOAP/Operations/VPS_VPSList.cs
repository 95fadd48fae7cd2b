using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// Lists print servers; a null VPSID is left out of the body, so every server is returned.
    /// </summary>
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPS_VPSList : ISessionBasedRequest, IPrintServerRequest
    {
        [XmlElement] public string SessID { get; set; }
        [XmlElement] public string VPSID { get; set; }
    }
}
