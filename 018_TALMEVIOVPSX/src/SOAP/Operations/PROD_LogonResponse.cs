using System;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// WebAPI logon response.
    /// </summary>
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class PROD_LogonResponse : ILogonResponse
    {
        /// <summary>
        /// Version.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Version { get; set; }
        /// <summary>
        /// Session ID. Use in subsequent requests to identify yourself.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SessID { get; set; }
        /// <summary>
        /// Token for API access.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Token { get; set; }
        /// <summary>
        /// When the token expires.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public DateTime? TokenExpire { get; set; }
    }
}
