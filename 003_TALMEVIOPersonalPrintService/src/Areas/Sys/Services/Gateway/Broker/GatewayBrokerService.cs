/*
 * Asks the Gateway for this service's broker registration status and uses the answer to turn the
 * "mfpDeployment" notification subscription on or off. The local registration check comes first:
 * an unregistered service returns null at once, with no Gateway call and no change to the
 * listener. Otherwise the broker record is fetched, and any failure is logged and leaves it null.
 * The listener step then runs with whatever broker value resulted.
 */
using TALMEVIO.Gateway.API.Models;
using TALMEVIO.Gateway.API.Models.Remote;
using TALMEVIO.Http;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;
using TALMEVIO.PersonalPrint.Service.Extensions;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Broker;

internal class GatewayBrokerService : IGatewayBrokerService
{
    private readonly ISystemServiceGatewayInteraction _gatewayInteraction;
    private readonly ISystemGatewayClient _gatewayClient;
    private readonly IGatewayNotificationListenerProvider _listenerProvider;
    private readonly ILogger<GatewayBrokerService> _logger;

    public GatewayBrokerService(
        ISystemServiceGatewayInteraction gatewayInteraction,
        ISystemGatewayClient gatewayClient,
        IGatewayNotificationListenerProvider listenerProvider,
        ILogger<GatewayBrokerService> logger)
    {
        _gatewayInteraction = gatewayInteraction;
        _gatewayClient = gatewayClient;
        _listenerProvider = listenerProvider;
        _logger = logger;
    }

    public async Task<PpmBroker> CheckBrokerStatusAsync(CancellationToken cancellationToken)
    {
        var isRegistered = await _gatewayInteraction.IsRegisteredAsync();
        // Returning here skips both the Gateway request and the listener update below, so the
        // current subscription stays as it was.
        if (!isRegistered) return null;

        _logger.LogInformation("Checking broker status with the Gateway");

        PpmBroker broker = null;
        try
        {
            broker = await _gatewayClient.GetObjectAsync<PpmBroker>(
                "/api/admin/client/ppm/broker/register", cancellationToken: cancellationToken);

            _logger
                .WithProperty("isPending", broker?.IsPending)
                .WithProperty("isApproved", broker?.IsApproved)
                .LogInformation("Received broker status");
        }
        catch (HttpRequestException ex)
            when (ex.TryGetGatewayErrorResponse(out var error) && error?.ErrorCode == "notYetRegistered")
        {
            // The "notYetRegistered" error code is an expected state and is logged at information
            // level only. The broker stays null, so listening is stopped below.
            _logger.LogInformation("Not registered as a broker with the Gateway");
        }
        catch (Exception ex)
        {
            // Other failures are swallowed rather than rethrown, so the listener update still runs
            // with a null broker.
            _logger.LogError(ex, "Failed to check broker status");
        }

        // A null provider result means there is no listener, so no subscription change is made.
        var gatewayNotificationListener = await _listenerProvider.GetNotificationListenerAsync();
        if (gatewayNotificationListener is not null)
        {
            // Only an approved, non-pending broker keeps the subscription. A null broker, a
            // pending one (IsPending true even with IsApproved true) or an unapproved one takes
            // the stop branch.
            if (broker is { IsPending: false, IsApproved: true })
            {
                await gatewayNotificationListener.EnsureListeningAsync("mfpDeployment");
            }
            else
            {
                await gatewayNotificationListener.ListeningCanStopAsync("mfpDeployment");
            }
        }

        return broker;
    }
}
