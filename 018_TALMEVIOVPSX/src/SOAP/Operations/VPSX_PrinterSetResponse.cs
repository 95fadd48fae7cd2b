/*
 * Reply to a printer set request, carrying back one VPSID string.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterSetResponse 
    {
        public string VPSID { get; set; }
    }
}
