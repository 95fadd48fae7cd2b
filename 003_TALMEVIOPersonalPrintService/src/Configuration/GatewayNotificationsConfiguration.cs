using Microsoft.Azure.Devices.Client;
using TALMEVIO.Gateway.API.Models.Notifications;

namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// "Gateway": how notifications from the Gateway reach this machine.
/// </summary>
public class GatewayNotificationsConfiguration
{
    public NotificationServiceTransport Transport { get; set; } = NotificationServiceTransport.SignalR;

    /// <summary>
    /// Transport of the connection to the notification hub.
    /// </summary>
    public TransportType ConnectionTransport { get; set; } = TransportType.Amqp;

    public string? ConnectionString { get; set; }

    public bool RegisterForNotificationsAtStartup { get; set; } = true;
}
