/*
 * Reply holding one unqualified XMLData element, kept as a plain string and not parsed as XML
 * here.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
	[XmlRoot(ElementName = "Server_GetPrtrCmdPDMResponse", Namespace = "http://www.talmevio.com")]
	public class Server_GetPrtrCmdPDMResponse 
	{
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string XMLData { get; set; }
	}
}
