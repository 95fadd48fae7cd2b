/*
 * Log browse request that adds a VPSID to the BaseLogBrowse fields.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_LogBrowse : BaseLogBrowse
    {
        public string VPSID { get; set; }
    }
}
