using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

/// <summary>
/// Lets code wait for a UI page to raise an event and return a result.
/// </summary>
public interface IUIWaitNotifier
{
    /// <summary>
    /// Defines and asynchronous wait for the UI relative to the current base for the specified relative URI.
    /// </summary>
    Task<TResult?> WaitForUIAsync<TResult>(string relativeUri, string eventType = "close") where TResult : class;

    /// <summary>
    /// Notifies the URI base that an event has occurred.  The return value is whether any UI's are waiting for that event.
    /// </summary>
    bool NotifyEvent(string relativeUri, object? result = null, string eventType = "close");
}
