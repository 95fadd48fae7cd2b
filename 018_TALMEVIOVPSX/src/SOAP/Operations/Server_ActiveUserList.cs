/*
 * Request body carrying a session ID with UserRef, ArrayMax, Scroll and Index; public properties
 * without attributes serialize as elements named after each property.
 */
using System;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class Server_ActiveUserList : ISessionBasedRequest, IScrollableArrayRequest
    {
        public string SessID { get; set; }
        public string UserRef { get; set; }
        public int ArrayMax { get; set; }
        public int Scroll { get; set; }
        public int Index { get; set; }
    }
}
