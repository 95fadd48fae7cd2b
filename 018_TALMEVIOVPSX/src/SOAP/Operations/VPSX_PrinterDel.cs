using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// Root element takes the class name in the talmevio namespace; the server matches requests by
    /// that element name, so renaming the class changes the wire message.
    /// </summary>
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterDel : ISessionBasedRequest, IPrinterRequest, IPrintServerRequest
    {
        public string SessID { get; set; }
        public string VPSID { get; set; }
        public string PrtName { get; set; }
        /// <summary>
        /// Sent as a string rather than a bool, so whatever text the caller sets goes out
        /// unchanged.
        /// </summary>
        public string PurgeSpool { get; set; }
    }
}
