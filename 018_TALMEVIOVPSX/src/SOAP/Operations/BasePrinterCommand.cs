/*
 * Request base holding only the SessID, VPSID and PrtName strings, each serialized as an element
 * of the same name when not null.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    public class BasePrinterCommand : ISessionBasedRequest, IPrinterRequest, IPrintServerRequest
    {
        public string SessID { get; set; }

        public string VPSID { get; set; }
        public string PrtName { get; set; }
    }


}
