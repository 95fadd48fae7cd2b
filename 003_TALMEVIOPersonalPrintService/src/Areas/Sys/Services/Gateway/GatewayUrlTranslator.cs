using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Turns a VPSX printer URI into the URI of the same printer on the configured Gateway.
/// </summary>
internal class GatewayUrlTranslator : IGatewayUrlTranslator
{
    private readonly ISystemServiceGatewayInteraction _gatewayInteraction;

    public GatewayUrlTranslator(ISystemServiceGatewayInteraction gatewayInteraction)
    {
        _gatewayInteraction = gatewayInteraction;
    }

    public bool IsGatewayEnabled() => _gatewayInteraction.IsGatewayEnabled();

    /// <summary>
    /// Null when the Gateway is disabled or the URI names no printer.
    /// </summary>
    public Task<Uri?> TranslateFromVpsxPrinterUriAsync(Uri vpsxUri)
    {
        if (!ManagedPrinterId.TryCreateFromVpsxUri(vpsxUri, out var id))
        {
            return Task.FromResult<Uri?>(null);
        }

        return Task.FromResult(_gatewayInteraction.GetGatewayPrinterUri(id.PrinterName));
    }
}
