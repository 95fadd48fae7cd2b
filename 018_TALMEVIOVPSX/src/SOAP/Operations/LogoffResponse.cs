using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// Logoff response. Contains no data (other than the SOAP envelope).
    /// </summary>
    [XmlRoot(ElementName = "LogoffResponse", Namespace = "http://www.talmevio.com")]
    public class LogoffResponse
    { }
}
