/*
 * Empty reply type for a printer delete; it has no fields to read.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterDelResponse { }
}
