/*
 * Level 7 list request that can skip the session when UserName is non-empty. DisplayAuth defaults
 * to true and is always serialized.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot("VPS_PrtList7", Namespace = "http://www.talmevio.com")]
    public class VPS_PrtList7 : BasePrinterListRequest, IOptionalSessionBasedRequest
    {
        [XmlElement] public string UserName { get; set; }
        public bool IsSessionLessRequest() => !string.IsNullOrEmpty(UserName);
        [XmlElement] public bool DisplayAuth { get; set; } = true;
    }
}
