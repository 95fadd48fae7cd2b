/*
 * Listener for the SignalR transport. It registers and unregisters interest with
 * GatewaySignalRNotificationMonitor under an id built from the type and an optional reference key,
 * and the monitor connects and disconnects the hub as ids come and go.
 */
using TALMEVIO.Gateway.API.Models.Notifications;
using TALMEVIO.PersonalPrint.Service.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

public class GatewaySignalRNotificationListener : IGatewayNotificationListener
{
    private readonly GatewaySignalRNotificationMonitor _monitor;
    
    public GatewaySignalRNotificationListener(GatewaySignalRNotificationMonitor monitor)
    {
        _monitor = monitor;
    }

    public string Method => NotificationServiceTransport.SignalR.ToString();
    
    public async Task EnsureListeningAsync(string type, string? referenceKey = null, DateTimeOffset? expireTime = null)
    {
        try
        {
            // Any failure is rethrown as GatewayUnavailableException. By then the id is already
            // registered, since MonitorEventAsync records it before connecting.
            await _monitor.MonitorEventAsync(GetId(type, referenceKey), expireTime);
        }
        catch (Exception e)
        {
            throw new GatewayUnavailableException("Failed to establish TALMEVIO/Gateway SignalR connection", e);
        }
    }

    public async Task ListeningCanStopAsync(string type, string? referenceKey = null)
    {
        await _monitor.StopMonitoringEventAsync(GetId(type, referenceKey));
    }

    private static string GetId(string type, string? referenceKey = null)
    {
        // With a key, type "dsr" and key "42" give "dsr||42". Without a key the bare type is used,
        // which StopMonitoringEventAsync treats as a category.
        return referenceKey is null ? type : type + GatewaySignalRNotificationMonitor.IdCategorySeparator + referenceKey;
    }
}
