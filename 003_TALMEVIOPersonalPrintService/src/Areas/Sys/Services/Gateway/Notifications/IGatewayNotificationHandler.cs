using TALMEVIO.Gateway.API.Models.Audit;
using Microsoft.Extensions.Options;
using System.Net.Sockets;
using System.Text.Json;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

/// <summary>
/// Handles locating and retrieving notifications based on their type
/// </summary>
/// <remarks>See: <see cref="GatewayInternalNotificationTypes"/> for built-in notification types that are built-in</remarks>
public interface IGatewayNotificationHandler
{
    /// <summary>
    /// The supported notification type identifier
    /// </summary>
    string Type { get; }

    /// <summary>
    /// Downloads any metadata the client needs to use to process the notification and executes
    /// whatever actions is needed to handle the notification.
    /// </summary>
    Task ProcessNotificationAsync(string id);
}
