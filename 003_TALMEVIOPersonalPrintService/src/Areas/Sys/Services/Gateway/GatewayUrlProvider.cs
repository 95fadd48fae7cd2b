using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Reads the Gateway URI from the current general configuration, so a changed GatewayUrl is used by
/// the next request.
/// </summary>
internal class GatewayUrlProvider : IGatewayUrlProvider
{
    private readonly IOptionsMonitor<GeneralServiceConfig> _generalConfig;

    public GatewayUrlProvider(IOptionsMonitor<GeneralServiceConfig> generalConfig)
    {
        _generalConfig = generalConfig;
    }

    public Uri ServiceUri => _generalConfig.CurrentValue?.GatewayUrl
        ?? throw new InvalidOperationException("Cannot call the Gateway without a valid GatewayUrl");
}
