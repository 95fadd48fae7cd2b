using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations;

/// <summary>
/// Logoff an existing session.
/// </summary>
[XmlRoot(ElementName = "Logoff", Namespace = "http://www.talmevio.com")]
public class Logoff : ISessionBasedRequest
{
    /// <inheritdoc />
    [XmlElement] 
    public string SessID { get; set; }
}
