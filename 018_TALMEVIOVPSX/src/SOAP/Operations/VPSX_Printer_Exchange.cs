/*
 * Request and reply shapes for printer commands. VPSX_PrinterAct and VPSX_PrinterCancel add
 * nothing to BasePrinterCommand, and VPSX_PrinterAdd adds a MODEL. VPSX_PrinterCmdResponse carries
 * an integer Result, and VPSX_PrinterAddResponse has no members.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterAct : BasePrinterCommand
    {
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterAdd : BasePrinterConfigurationRequest
    {
        public string MODEL { get; set; }
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterAddResponse
    {
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterCancel : BasePrinterCommand
    {
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterCmdResponse
    {
        /// <summary>
        /// Unqualified, so Result is read without the talmevio namespace.
        /// </summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int Result { get; set; }
    }
}
