/*
 * Tracks ids of events awaited over the gateway SignalR hub, each with an optional expiry, and
 * keeps the hub connection open only while any remain. MonitorEventAsync and
 * StopMonitoringEventAsync add and remove ids and connect or disconnect at once. Every 30 seconds
 * the background loop drops expired ids, reconnects a disconnected hub, or disconnects once none
 * remain. Nothing connects while the general configuration has no gateway URL.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

public class GatewaySignalRNotificationMonitor : BackgroundService
{
    /// <summary>
    /// Joins type and reference key. An id without it is a category, whose keyed ids
    /// StopMonitoringEventAsync can remove together.
    /// </summary>
    internal const string IdCategorySeparator = "||";
    private static readonly TimeSpan EventCheckDelay = TimeSpan.FromSeconds(30);
    private readonly IServiceProvider _serviceProvider;
    private readonly IOptionsMonitor<GeneralServiceConfig> _serviceConfig;
    private readonly TimeProvider _timeProvider;
    /// <summary>
    /// Maps id to expiry; a null expiry never expires. Callers and the loop modify it concurrently.
    /// </summary>
    private readonly ConcurrentDictionary<string, DateTimeOffset?> _waitingEvents; 

    public GatewaySignalRNotificationMonitor(IServiceProvider serviceProvider,
        IOptionsMonitor<GeneralServiceConfig> generalConfig,
        TimeProvider timeProvider)
    {
        _serviceProvider = serviceProvider;
        _serviceConfig = generalConfig;
        _timeProvider = timeProvider;
        _waitingEvents = new ConcurrentDictionary<string, DateTimeOffset?>();
    }
    
    private bool IsGatewayUrlSet()
    {
        return _serviceConfig.CurrentValue?.GatewayUrl != null;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        using IServiceScope? serviceScope = _serviceProvider.CreateScope();
        
        // Resolved lazily from the loop's scope, which lives as long as ExecuteAsync, so every
        // pass reuses the same instance.
        TALMEVIO.PersonalPrint.Service.Areas.Sys.HubClients.GatewayHubClient? hubClient = null;
        
        while (!stoppingToken.IsCancellationRequested)
        {
            // With nothing to watch the loop only sleeps; the Delay throws
            // OperationCanceledException on shutdown, which ends ExecuteAsync.
            if (!_waitingEvents.Any())
            {
                await Task.Delay(EventCheckDelay, stoppingToken);
                continue;
            }

            if (!IsGatewayUrlSet())
            {
                // We'll connect on demand once the gateway URL is set
                await Task.Delay(EventCheckDelay, stoppingToken);
                continue;
            }
            
            hubClient ??= serviceScope.ServiceProvider
                .GetRequiredService<TALMEVIO.PersonalPrint.Service.Areas.Sys.HubClients.GatewayHubClient>();
            
            // Purge expired events
            var now = _timeProvider.GetUtcNow();
            // Only ids with an expiry earlier than now are removed; for example, an expiry of
            // 10:00 checked at 10:00:30 is purged, and a null expiry never is.
            List<KeyValuePair<string, DateTimeOffset?>> expiringPairs = _waitingEvents.Where(kvp => kvp.Value.HasValue && kvp.Value < now)
                .ToList();
            foreach (KeyValuePair<string, DateTimeOffset?> expiringPair in expiringPairs)
            {
                _waitingEvents.TryRemove(expiringPair.Key, out _);
            }

            if (_waitingEvents.Any())
            {
                // Ensure gateway SignalR hub connection is established for these events
                if (hubClient.GetState() == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Disconnected)
                {
                    // Connect to gateway SignalR hub
                    try
                    {
                        // Connection failures are swallowed; the next pass, 30 seconds later,
                        // tries again while events remain.
                        await hubClient.EnsureConnectedAsync(30, cancellationToken: stoppingToken);
                    }
                    catch (Exception)
                    {
                        // Could not connect, so no need to deal with SignalR. (Could connect later)
                    }
                }
                
                await Task.Delay(EventCheckDelay, stoppingToken);
            }
            else
            {
                // No events being monitored. Disconnect gateway SignalR hub connection
                try
                {
                    // This branch has no delay; the next pass finds the dictionary empty and waits
                    // at the top.
                    await hubClient.DisconnectAsync();
                }
                catch (Exception)
                {
                    // Could not disconnect cleanly; nothing more to do.
                }
            }
        }
    }

    public async Task MonitorEventAsync(string id, DateTimeOffset? expireTime = null)
    {
        if (string.IsNullOrEmpty(id))
            return;
        
        // A repeated id overwrites its expiry, including with null, which makes it never expire.
        _waitingEvents.AddOrUpdate(
            id,
            _ => expireTime,
            (_, _) => expireTime
        );
        
        if (!IsGatewayUrlSet())
        {
            // We'll connect on demand once the gateway URL is set
            return;
        }
        
        // Attempt to connect if hub is set
        using IServiceScope? serviceScope = _serviceProvider.CreateScope();
        var hubClient = serviceScope.ServiceProvider
            .GetRequiredService<TALMEVIO.PersonalPrint.Service.Areas.Sys.HubClients.GatewayHubClient>();
        // Connects at once rather than waiting for the loop; failures propagate to the caller,
        // which the SignalR listener wraps.
        await hubClient.EnsureConnectedAsync(30);
    }

    public async Task StopMonitoringEventAsync(string id)
    {
        if (string.IsNullOrEmpty(id))
            return;
        
        // An exact match is removed first. Only when nothing matched and the id has no separator
        // is it treated as a category: "dsr" removes "dsr||1" and "dsr||2", but an exactly
        // registered "dsr" is removed alone.
        bool updated = _waitingEvents.TryRemove(id, out _);
        // If it's a category, we'll expire all specific IDs
        if (!updated && !id.Contains(IdCategorySeparator))
        {
            string prefix = id + IdCategorySeparator;
            List<string> keys = _waitingEvents.Keys.ToList().Where(k => k.StartsWith(prefix)).ToList();
            foreach (string key in keys)
            {
                updated |= _waitingEvents.TryRemove(key, out _);
            }
        }

        // When nothing was removed, the connection is left as it is.
        if (!updated)
            return;

        // Disconnects only when the last id is gone and a gateway URL is set.
        if (_waitingEvents.Any() || !IsGatewayUrlSet()) // Still connected or connect on demand
            return;
        
        // Disconnect from hub
        using IServiceScope? serviceScope = _serviceProvider.CreateScope();
        var hubClient = serviceScope.ServiceProvider
            .GetRequiredService<TALMEVIO.PersonalPrint.Service.Areas.Sys.HubClients.GatewayHubClient>();
        await hubClient.DisconnectAsync();
    }
}
