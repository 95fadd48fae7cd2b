/*
 * A printer entry extending AbstractPrinter with a URL plus default and gateway flags.
 */
using TALMEVIO.VPSX.Base;

namespace TALMEVIO.VPSX;

public class VSPA_Printer : AbstractPrinter
{
    public string URL { get; set; }
    public bool IsDefault { get; set; }
    public bool IsGateway { get; set; }
}
