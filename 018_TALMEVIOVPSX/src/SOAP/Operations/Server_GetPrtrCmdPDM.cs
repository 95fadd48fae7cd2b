/*
 * Empty request; only the Server_GetPrtrCmdPDM root element in the service namespace is sent.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations;

[XmlRoot(ElementName = "Server_GetPrtrCmdPDM", Namespace = "http://www.talmevio.com")]
public class Server_GetPrtrCmdPDM
{ }
