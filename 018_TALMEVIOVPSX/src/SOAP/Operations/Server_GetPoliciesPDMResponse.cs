/*
 * Reply holding one unqualified JSONData element, kept as a raw string with no JSON parsing here.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
	[XmlRoot(ElementName = "Server_GetPoliciesPDMResponse", Namespace = "http://www.talmevio.com")]
	public class Server_GetPoliciesPDMResponse 
	{
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string JSONData { get; set; }
	}
}
