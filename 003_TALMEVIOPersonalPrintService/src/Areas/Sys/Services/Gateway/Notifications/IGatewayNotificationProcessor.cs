using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;
/// <summary>
/// Dispatches a received notification by its type.
/// </summary>
public interface IGatewayNotificationProcessor
{
    /// <summary>
    /// Event handler for handling notifications received as discovered by
    /// <see cref="IGatewayNotificationListener"/> implementations.
    /// </summary>
    /// <param name="type">The type of notification</param>
    /// <param name="id">The id of the notification</param>
    Task<bool> ProcessNotificationAsync(string type, string id);
}
