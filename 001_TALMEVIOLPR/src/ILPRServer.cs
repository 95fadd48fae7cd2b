namespace TALMEVIO.LPR;

/// <summary>
/// Contract for a server that hosts several queues by name alongside a default queue.
/// </summary>
public interface ILPRServer
{
    // Information
    LPRServerConfig Config { get; }
    ILPRQueue DefaultQueue { get; }

    // State 
    bool IsRunning { get; }

    // Run server
    Task RunAsync(CancellationToken cancellationToken);

    // Operations on queues
    bool AddQueue(ILPRQueue queue);
    /// <summary>
    /// Queues can be removed either by instance or by name; both return whether a queue was
    /// removed.
    /// </summary>
    bool RemoveQueue(ILPRQueue queue);
    bool RemoveQueue(string name);

    // Information on queues
    bool IsQueueValid(string name);
    ILPRQueue? GetQueue(string name);
}
