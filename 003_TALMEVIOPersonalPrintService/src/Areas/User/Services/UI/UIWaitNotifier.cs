using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

/// <summary>
/// Waiters are keyed by URI and event type, and several may share a key. One notification completes
/// all of them and removes the key.
/// </summary>
public class UIWaitNotifier : IUIWaitNotifier
{
    private readonly ILogger<UIWaitNotifier> _logger;
    private ConcurrentDictionary<EventKey, ConcurrentBag<ITaskCompletionSource>> _taskSources = new();
    private readonly object _lock = new();
    public UIWaitNotifier(ILogger<UIWaitNotifier> logger)
    {
        _logger = logger;
    }

    public Task<TResult?> WaitForUIAsync<TResult>(string relativeUri, string eventType = UIConstants.Events.CLOSE)
        where TResult : class
    {
        // Created with default options, so continuations may run inline on the thread that calls
        // NotifyEvent.
        GenericTaskCompletionSource<TResult> taskSource = new();
        EventKey key = new EventKey(relativeUri, eventType);
        lock (_lock)
        {
            var bag = _taskSources.GetOrAdd(key, _ => []);
            bag.Add(taskSource);
        }
        return taskSource.GetResultAsync();
    }

    public bool NotifyEvent(string relativeUri, object? result = null, string eventType = UIConstants.Events.CLOSE)
    {
        EventKey key = new EventKey(relativeUri, eventType);
        using var scope = _logger
            .WithProperty("uri", relativeUri)
            .WithProperty("eventType", eventType)
            .BeginScope();
        bool success = false;
        // The key is removed, so each wait completes at most once. A repeat notification returns
        // false unless a new waiter has registered.
        ConcurrentBag<ITaskCompletionSource>? bag;
        lock (_lock)
        {
            _taskSources.TryRemove(key, out bag);
        }
        if (bag != null)
        {
            var list = bag.ToList();
            success = list.Any();
            foreach (var tc in list)
            {
                // TrySetResult is evaluated before the &&, so every waiter is completed even after
                // one fails. The result is true only if all of them accepted.
                success = tc.TrySetResult(result) && success;
            }
        }
        if (success)
        {
            _logger.LogDebug("Successfully notified one or more awaiters of UI event");
        }
        else
        {
            _logger.LogWarning("No awaiters successfully notified for UI event");
        }
        return success;
    }
}

/// <summary>
/// Holds the result as object. GetResultAsync casts with "as", so a result of another type, for
/// example a string where ClaimsPrincipal is expected, yields null instead of throwing.
/// </summary>
internal class GenericTaskCompletionSource<TResult> : TaskCompletionSource<object?>, ITaskCompletionSource<TResult>
    where TResult : class
{
    public async Task<TResult?> GetResultAsync()
    {
        return await base.Task as TResult;
    }

    Task<object?> ITaskCompletionSource.Task => base.Task;

    bool ITaskCompletionSource.TrySetResult(object? obj) => base.TrySetResult(obj);
}

/// <summary>
/// A key that uniquely identifies a UI wait event by its relative URI and event type.
/// </summary>
/// <remarks>EventKey is used to differentiate and match waits on UI events based on both the navigation
/// path (relative URI) and the type of event (such as close). This enables precise tracking and
/// notification of asynchronous UI interactions.</remarks>
/// <param name="relativeUri">The URI of the UI page to which the event applies. This is typically a relative path within the application.</param>
/// <param name="eventType">The type of UI event, such as close.</param>
internal class EventKey(string relativeUri, string eventType) : IEquatable<EventKey>
{
    internal string RelativeUri { get; } = relativeUri;
    internal string EventType { get; } = eventType;

    public override string ToString()
    {
        return $"URI={RelativeUri}||EVENT={EventType}";
    }

    public override bool Equals(object? obj)
    {
        if (obj is EventKey other)
        {
            // Keys are equal when both URI and event type match exactly, case-sensitively:
            // "/Login" does not match "/login".
            return ToString().Equals(other.ToString());
        }
        return false;
    }
    public override int GetHashCode()
    {
        return ToString().GetHashCode();
    }

    public bool Equals(EventKey? other)
    {
        return other != null && ToString().Equals(other.ToString());
    }
}
