/*
 * Reads the BaseLogBrowseResponse members from a root element named after this class.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class Server_LogBrowseResponse : BaseLogBrowseResponse
    {
    }
}
