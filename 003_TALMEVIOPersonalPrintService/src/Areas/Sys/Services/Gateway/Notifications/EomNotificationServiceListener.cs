/*
 * Listener for the EomNotificationService transport. Only the first EnsureListeningAsync call asks
 * the app configuration updater to make sure notifications are registered; every later call
 * returns at once. Its type, reference key and expiry arguments are ignored, and
 * ListeningCanStopAsync does nothing.
 */
using TALMEVIO.Gateway.API.Models.Notifications;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

public class EomNotificationServiceListener : IGatewayNotificationListener
{
    private readonly IGatewayAppConfigurationUpdater _appConfigurationUpdater;
    
    /// <summary>
    /// Static, so one flag is shared by all instances for the life of the process. It is set before
    /// the update is awaited, so later calls return at once even if that update threw.
    /// </summary>
    private static bool _listening;
    
    public EomNotificationServiceListener(IGatewayAppConfigurationUpdater appConfigurationUpdater)
    {
        _appConfigurationUpdater = appConfigurationUpdater ?? throw new ArgumentNullException(nameof(appConfigurationUpdater));
    }

    public string Method => NotificationServiceTransport.EomNotificationService.ToString();
    
    public async Task EnsureListeningAsync(string type, string? referenceKey = null, DateTimeOffset? expireTime = null)
    {
        if (_listening)
        {
            return;
        }
        _listening = true;
        
        await _appConfigurationUpdater.UpdateAppConfigAsync(ensureNotificationsRegistered: true, forceUpdate: false, default);
    }

    public Task ListeningCanStopAsync(string type, string? referenceKey = null)
    {
        return Task.CompletedTask;
    }
}
