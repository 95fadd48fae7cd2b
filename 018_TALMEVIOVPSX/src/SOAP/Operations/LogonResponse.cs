/*
 * Maps the logon reply into a session ID and a boolean flag, both read from elements that carry no
 * namespace.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// Logon response. 
    /// </summary>
    [XmlRoot(ElementName = "LogonResponse", Namespace = "http://www.talmevio.com")]
    public class LogonResponse : ILogonResponse
    {
        /// <inheritdoc />
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SessID { get; set; }
        /// <summary>
        /// Bound by its exact name, secure_cookie, because no ElementName is given.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool secure_cookie { get; set; }
    }
}
