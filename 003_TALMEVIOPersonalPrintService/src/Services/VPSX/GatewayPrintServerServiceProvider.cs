using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX;

/// <summary>
/// Wires the gateway sources into the common provider; it is enabled when users log in through
/// the gateway.
/// </summary>
internal class GatewayPrintServerServiceProvider : AbstractPrintServerServiceProvider<GatewayPrinterSource, GatewayJobSource, GatewayLocationSource, GatewayCustomPrinterPropertiesSource>
{
    public GatewayPrintServerServiceProvider(GatewayPrinterSource printerSource, GatewayJobSource printJobSource, GatewayLocationSource locationSource, GatewayCustomPrinterPropertiesSource customPrinterPropertiesSource) : base(printerSource, printJobSource, locationSource, customPrinterPropertiesSource)
    {
    }

    public override bool IsEnabled(AuthenticationConfig config)
    {
        return config?.Login?.AuthenticationMethod == AuthenticationMethod.Gateway;
    }
}
