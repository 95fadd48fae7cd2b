using TALMEVIO.IPP.Standard;

using System;

namespace TALMEVIO.IPP.VPSX.Devices
{
    // Represents a request to query the device attributes (VpsxAttributes.Device*) of a specific printer
    public class DeviceAttributesRequest(Uri uri, string? charset = null, string? naturalLang = null)
        : BasePrinterRequest(uri, Operation.VpsxGetDeviceAttrs, charset, naturalLang)
    {
    }
}
