using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

/// <summary>
/// A transport that keeps a connection open to receive gateway notifications. Each listener is
/// identified by Method.
/// </summary>
public interface IGatewayNotificationListener
{
    /// <summary>
    /// The listener method name
    /// </summary>
    string Method { get; }

    /// <summary>
    /// Asks the notification listener to connect to its server in order to receive notifications.
    /// </summary>
    /// <param name="type">The type of notification to listen for</param>
    /// <param name="referenceKey">ReferenceKey (optional)</param>
    /// <param name="expireTime">The time when the listener is to expire</param>
    /// <returns>A task to track completion of the operation</returns>
    Task EnsureListeningAsync(string type,
                              string? referenceKey = null,
                              DateTimeOffset? expireTime = default);

    /// <summary>
    /// Notifies the listening provider that it can shut down if possible
    /// </summary>
    /// <param name="type">The type of notification to listen for</param>
    /// <param name="referenceKey">ReferenceKey (optional)</param>
    /// <returns>A task to track completion of the operation</returns>
    Task ListeningCanStopAsync(string type, string? referenceKey = null);
}
