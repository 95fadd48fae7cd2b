/*
 * Runs a hosted background loop that resolves ISystemUpdater from a fresh DI scope and calls
 * UpdateAsync, waiting between runs for the configured UpdateInterval. GetDelay both computes each
 * wait and sets the Disabled flag, so it has to run before the Disabled check. While updates are
 * disabled, the loop re-reads configuration once a minute. Cancellation ends the loop quietly; any
 * other exception is logged and ends it for good.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

internal class SystemUpdateScheduler : BackgroundService
{
    private readonly IServiceProvider _services;
    private readonly IOptionsMonitor<SystemServiceConfig> _configMonitor;
    private readonly ILogger<SystemUpdateScheduler> _logger;

    /// <summary>
    /// Cleared the first time GetDelay reaches an enabled interval, so only that wait is
    /// randomized; time spent disabled does not use it up.
    /// </summary>
    private bool _firstDelay = true;

    public SystemUpdateScheduler(
        IOptionsMonitor<SystemServiceConfig> configMonitor,
        IServiceProvider services,
        ILogger<SystemUpdateScheduler> logger)
    {
        _configMonitor = configMonitor;
        _services = services;
        _logger = logger;
        _services = services;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        try
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                var delay = GetDelay();
                
                // Polls once a minute so a configuration change that re-enables updates is picked
                // up without a restart.
                while (Disabled && !stoppingToken.IsCancellationRequested)
                {
                    await Task.Delay(TimeSpan.FromMinutes(1), stoppingToken);
                    
                    delay = GetDelay();
                }
                
                _logger.WithProperty("delay", delay).LogTrace("Waiting before performing system service update");
                await Task.Delay(delay, stoppingToken);
                if (stoppingToken.IsCancellationRequested) break;
                // A scope per run lets ISystemUpdater and its scoped dependencies be disposed
                // after each update.
                using var scope = _services.CreateScope();
                await scope.ServiceProvider.GetRequiredService<ISystemUpdater>()
                    .UpdateAsync(stoppingToken);

            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception err)
        {
            _logger.LogError(err, "Unhandled exception in system service update");
        }
    }

    internal bool Disabled { get; private set; }

    internal TimeSpan GetDelay()
    {
        // Falls back to six hours when no configuration value is present.
        var selectedInterval = _configMonitor.CurrentValue?.UpdateInterval ?? TimeSpan.FromHours(6);

        // Zero or negative intervals disable updates; the warning is logged only on the transition
        // into the disabled state.
        if (selectedInterval.TotalSeconds <= 0)
        {
            if (Disabled) return selectedInterval;

            _logger.WithProperty("updateInterval", selectedInterval).LogWarning("Disabling system service updates");
            Disabled = true;
            return selectedInterval;
        }
        if (Disabled)
        {
            Disabled = false;
            _logger.LogInformation("Detected that system service updates have been enabled");
        }
        
        if (selectedInterval.TotalMinutes < 1)
        {
            _logger.LogWarning("Using minimum allowed update interval of 1 minute");
            selectedInterval = TimeSpan.FromMinutes(1);
        }
        
        if (!_firstDelay) return selectedInterval;
        
        _firstDelay = false;

        // The upper bound is exclusive: the default 360 minutes gives a first delay of 1 to 359
        // minutes, and a 1-minute interval gives Next(1, 1), which returns 1.
        var delay = TimeSpan.FromMinutes(new Random().Next(1, (int)selectedInterval.TotalMinutes));
        _logger.WithProperty("delay", delay)
            .LogDebug("Using randomized system service update delay for first iteration");
        return delay;

    }
}
