using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

using System;

namespace TALMEVIO.IPP.VPSX
{

    // Represents a request to query attributes of a specific printer
    public class PrinterAttributesRequest(Uri uri, string? charset = null, string? naturalLang = null) 
        : BasePrinterRequest(uri, Operation.VpsxGetPrinterAttrs, charset, naturalLang)
    {
    }


}
