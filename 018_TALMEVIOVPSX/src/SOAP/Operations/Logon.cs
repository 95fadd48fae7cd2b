using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// Logon an existing user with a credential set.
    /// </summary>
    [XmlRoot(ElementName = "Logon", Namespace = "http://www.talmevio.com")]
    public class Logon
    {
        /// <summary>
        /// Server name.
        /// </summary>
        [XmlElement]
        public string Server { get; set; }
        /// <summary>
        /// Username.
        /// </summary>
        [XmlElement]
        public string UserID { get; set; }
        /// <summary>
        /// Cleartext password.
        /// </summary>
        [XmlElement]
        public string Password { get; set; }
        /// <summary>
        /// If the user is logging on to replace a password, the new password.
        /// </summary>
        [XmlElement]
        public string NewPassword { get; set; }
    }
}
