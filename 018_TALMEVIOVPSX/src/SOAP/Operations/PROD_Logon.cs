using System;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// WebAPI Logon request.
    /// </summary>
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class PROD_Logon
    {
        /// <summary>
        /// Version number.
        /// </summary>
        [XmlElement]
        public int Version { get; set; }
        ///<summary>
        ///Name of product logging on.
        ///</summary>
        [XmlElement]
        public string ProductIDStr { get; set; }
    }
}
