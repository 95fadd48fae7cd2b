/*
 * A printer URL value with its driver and a notify flag.
 */
using TALMEVIO.VPSX.SOAP;

namespace TALMEVIO.VPSX;

public class PrinterURL : VPSXObject
{
    public string Value { get; set; }
    public string Driver { get; set; }
    public bool NotifyEnabled { get; set; }
}
