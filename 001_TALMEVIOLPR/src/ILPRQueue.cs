using TALMEVIO.LPR.Commands.Job;

namespace TALMEVIO.LPR;

/// <summary>
/// Contract for one named print queue, used by a server for status, removal, printing and job
/// intake.
/// </summary>
public interface ILPRQueue
{
    string QueueName { get; }
    /// <summary>
    /// The id list selects the jobs to report on.
    /// </summary>
    Task<string> GetQueueStatusShortAsync(List<string> ids);
    Task<string> GetQueueStatusLongAsync(List<string> ids);

    // Processing of queued jobs
    Task<bool> PrintAnyWaitingJobsAsync();

    // Actions on queued jobs
    Task<bool> RemoveJobsAsync(string agent, List<string> ids);

    // Hooks for job processing in an LPRServer
    Task<LPRJob?> AllocateJobAsync();
    /// <summary>
    /// Job intake hooks, in order: allocate a job, report it pending, then enqueue it, or report it
    /// aborted if reception fails.
    /// </summary>
    Task<bool> JobPendingAsync(LPRJob job);
    Task<bool> EnqueueJobAsync(LPRJob job);
    Task JobAbortedAsync(LPRJob job);
}
