/*
 * Reply with one unqualified IsLicensed boolean; if the element is missing, the property stays at
 * false.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations;

[XmlRoot(ElementName = "Server_IsMFPsecurePrintLicensedResponse", Namespace = "http://www.talmevio.com")]
public class Server_IsMFPsecurePrintLicensedResponse
{
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public bool IsLicensed { get; set; }
}
