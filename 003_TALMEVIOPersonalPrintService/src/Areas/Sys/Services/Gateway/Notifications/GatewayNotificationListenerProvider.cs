/*
 * Picks the notification listener whose Method equals the configured transport's name, reading the
 * configuration anew on each call. For example, Transport SignalR selects the listener whose
 * Method is "SignalR".
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

public class GatewayNotificationListenerProvider : IGatewayNotificationListenerProvider
{
    private readonly IEnumerable<IGatewayNotificationListener> _listeners;
    private readonly IOptionsMonitor<GatewayNotificationsConfiguration> _configMonitor;
    
    public GatewayNotificationListenerProvider(IEnumerable<IGatewayNotificationListener> listeners, IOptionsMonitor<GatewayNotificationsConfiguration> configMonitor)
    {
        _listeners = listeners;
        _configMonitor = configMonitor;
    }
    
    public Task<IGatewayNotificationListener?> GetNotificationListenerAsync()
    {
        // Returns null when no listener matches or the configuration value is null; the first
        // match wins if several share a Method.
        return Task.FromResult(_listeners.FirstOrDefault(l => l.Method == _configMonitor.CurrentValue?.Transport.ToString()));
    }
}
