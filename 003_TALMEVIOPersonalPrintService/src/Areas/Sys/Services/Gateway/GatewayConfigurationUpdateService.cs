using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Refreshes the Gateway application configuration at start and then periodically, while the
/// service is registered with the Gateway.
/// </summary>
internal class GatewayConfigurationUpdateService : BackgroundService
{
    internal static readonly TimeSpan RefreshInterval = TimeSpan.FromHours(1);

    private readonly IServiceScopeFactory _serviceScopeFactory;
    private readonly IOptionsMonitor<GatewayNotificationsConfiguration> _notificationsConfig;
    private readonly ILogger<GatewayConfigurationUpdateService> _logger;

    public GatewayConfigurationUpdateService(IServiceScopeFactory serviceScopeFactory,
                                             IOptionsMonitor<GatewayNotificationsConfiguration> notificationsConfig,
                                             ILogger<GatewayConfigurationUpdateService> logger)
    {
        _serviceScopeFactory = serviceScopeFactory;
        _notificationsConfig = notificationsConfig;
        _logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // Notification registration is requested only on the first pass, as configured.
        var ensureNotificationsRegistered = _notificationsConfig.CurrentValue?.RegisterForNotificationsAtStartup ?? false;
        try
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    await using var scope = _serviceScopeFactory.CreateAsyncScope();
                    await scope.ServiceProvider.GetRequiredService<IGatewayAppConfigurationUpdater>()
                        .UpdateAppConfigAsync(ensureNotificationsRegistered, false, stoppingToken);
                    ensureNotificationsRegistered = false;
                }
                catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
                {
                    break;
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Failed to update Gateway app configuration");
                }

                await Task.Delay(RefreshInterval, stoppingToken);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }
}
