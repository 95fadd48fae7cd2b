/*
 * Handles "msg" notifications by logging the id and string payload at information level; nothing
 * else is done with them.
 */
using TALMEVIO.Logging.Structured;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

internal class MessageNotificationHandler : AbstractGatewayNotificationHandler<string>
{
    public MessageNotificationHandler(ISystemGatewayClient gatewayClient, 
        ILogger<MessageNotificationHandler> logger) : base(gatewayClient, logger)
    {
    }

    public override string Type => "msg";
    
    protected override Task ProcessNotificationAsync(string id, string data)
    {
        Logger.WithProperty("id", id).WithProperty("message", data).LogInformation("Received test message");
        return Task.CompletedTask;
    }
}
