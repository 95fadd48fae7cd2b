using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

/// <summary>
/// The gateway counts as available when its discovery document can be fetched now.
/// </summary>
internal class GatewayStatusService : IGatewayStatusService
{
    private readonly IGatewayDiscoveryCache _discoveryCache;
    private readonly ILogger<GatewayStatusService> _logger;

    public GatewayStatusService(IGatewayDiscoveryCache discoveryCache, ILogger<GatewayStatusService> logger)
    {
        _discoveryCache = discoveryCache;
        _logger = logger;
    }

    public async Task<bool> IsGatewayAvailableAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            // A cached document says nothing about the gateway now, so it is fetched again.
            var disco = await _discoveryCache.GetAsync(forceRefresh: true).WaitAsync(cancellationToken);
            if (disco.IsError)
            {
                _logger.WithProperty("error", disco.Error).LogWarning("Gateway is not available");
            }

            return !disco.IsError;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            _logger.LogWarning(ex, "Gateway is not available");
            return false;
        }
    }
}
