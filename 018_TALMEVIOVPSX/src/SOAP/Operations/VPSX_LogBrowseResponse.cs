/*
 * Log browse reply; every field is inherited from BaseLogBrowseResponse.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_LogBrowseResponse : BaseLogBrowseResponse
    {
    }
}
