/*
 * SignalR hub that logs each new connection, then hands off to the base hub's connection handling.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Hubs;

using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using TALMEVIO.Logging.Structured;

public class ManagerHub : Hub
{
    private readonly ILogger<ManagerHub> _logger;

    public ManagerHub(ILogger<ManagerHub> logger)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public override async Task OnConnectedAsync()
    {
        // The connection id is attached as a structured property rather than placed in the message
        // text.
        _logger
            .WithProperty("connectionId", Context.ConnectionId)
            .LogInformation("Manager UI Instance Connected");

        await base.OnConnectedAsync();
    }
}
