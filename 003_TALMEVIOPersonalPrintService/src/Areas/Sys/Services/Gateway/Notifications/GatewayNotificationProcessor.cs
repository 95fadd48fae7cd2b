/*
 * Routes a notification id to the first registered handler whose Type equals the given type
 * (ordinal, case-sensitive) and reports whether such a handler was found.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

public class GatewayNotificationProcessor : IGatewayNotificationProcessor
{
    private readonly IEnumerable<IGatewayNotificationHandler> _handlers;
    
    public GatewayNotificationProcessor(IEnumerable<IGatewayNotificationHandler> handlers)
    {
        _handlers = handlers;
    }
    
    public async Task<bool> ProcessNotificationAsync(string type, string id)
    {
        IGatewayNotificationHandler? handler = _handlers.FirstOrDefault(h => type == h.Type);
        if (handler == null)
        {
            // False means no handler matched; exceptions thrown by a handler propagate to the
            // caller.
            return false;
        }
        await handler.ProcessNotificationAsync(id);
        return true;
    }
}
