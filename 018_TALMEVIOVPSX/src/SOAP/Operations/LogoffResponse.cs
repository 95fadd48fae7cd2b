using System.Xml.Serialization;
using TALMEVIO.VPSX.SOAP.Extensions;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// Logoff response. Contains no data (other than the SOAP envelope).
    /// </summary>
    [XmlRoot(ElementName = "LogoffResponse", Namespace = "http://www.talmevio.com")]
    public class LogoffResponse
    { }
}
