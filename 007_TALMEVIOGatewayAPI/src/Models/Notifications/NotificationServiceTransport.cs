using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.Notifications
{
    /// <summary>
    /// Possible notification transport values
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum NotificationServiceTransport
    {
        /// <summary>
        /// Invalid transport
        /// </summary>
        Invalid = -1,

        /// <summary>
        /// SignalR
        /// </summary>
        SignalR,

        /// <summary>
        /// EOM Notification Service
        /// </summary>
        EomNotificationService
    }
}
