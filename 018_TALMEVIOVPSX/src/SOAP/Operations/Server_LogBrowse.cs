/*
 * Sends the inherited BaseLogBrowse members under a root element named after this class.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class Server_LogBrowse : BaseLogBrowse
    { }
}
