/*
 * Supplies a notification listener asynchronously, so callers await it before asking it to listen.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;
public interface IGatewayNotificationListenerProvider
{
    Task<IGatewayNotificationListener> GetNotificationListenerAsync();
}
