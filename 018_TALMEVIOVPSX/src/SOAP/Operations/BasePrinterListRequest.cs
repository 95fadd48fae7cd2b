/*
 * Holds the session, name, mask and scroll fields of a printer list request, each written as an
 * element named after its property.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    public class BasePrinterListRequest : ISessionBasedRequest, IScrollableArrayRequest
    {
        [XmlElement]
        public string SessID { get; set;}

        [XmlElement]
        public string PrtName { get; set; }
        [XmlElement]
        public string PrtLName { get; set; }
        [XmlElement]
        public string VPSID { get; set; }
        /// <summary>
        /// Order, ArrayMax and Scroll are plain ints, so they are always written, as 0 when never
        /// set.
        /// </summary>
        [XmlElement]
        public int Order { get; set; }
        [XmlElement]
        public int ArrayMax { get; set; }
        [XmlElement]
        public int Scroll { get; set; }
        [XmlElement]
        public string NameMask { get; set; }
        [XmlElement]
        public string VPSMask { get; set; }
        [XmlElement]
        public string GroupMask { get; set; }
        /// <summary>
        /// StatusMask, DevMask and DevProp are int? with no ShouldSerialize method, so a null is
        /// not dropped the way the configuration request drops its nullable fields.
        /// </summary>
        [XmlElement]
        public int? StatusMask { get; set; }
        [XmlElement]
        public int? DevMask { get; set; }
        [XmlElement]
        public int? DevProp { get; set; }
        [XmlElement]
        public string Find { get; set; }
        [XmlElement]
        public string Location { get; set; }
    }
}
