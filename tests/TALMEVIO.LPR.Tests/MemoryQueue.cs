using System.Collections.Concurrent;
using TALMEVIO.LPR;

namespace TALMEVIO.LPR.Tests;

/// <summary>
/// In-memory ILPRQueue: jobs are spooled into MemoryStreams and every call is recorded.
/// </summary>
public sealed class MemoryQueue : ILPRQueue
{
    public MemoryQueue(string name) => QueueName = name;

    public string QueueName { get; }
    public bool AcceptJobs { get; set; } = true;
    public ConcurrentQueue<LPRJob> Enqueued { get; } = new();
    public TaskCompletionSource<LPRJob> Aborted { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    public List<string> Calls { get; } = new();

    public Task<string> GetQueueStatusShortAsync(List<string> ids) => Task.FromResult($"short {QueueName}: {string.Join(',', ids)}\n");
    public Task<string> GetQueueStatusLongAsync(List<string> ids) => Task.FromResult($"long {QueueName}: {string.Join(',', ids)}\n");

    public Task<bool> PrintAnyWaitingJobsAsync()
    {
        Calls.Add("print");
        return Task.FromResult(true);
    }

    public Task<bool> RemoveJobsAsync(string agent, List<string> ids)
    {
        Calls.Add($"remove {agent} {string.Join(',', ids)}");
        return Task.FromResult(true);
    }

    public Task<LPRJob?> AllocateJobAsync() => Task.FromResult<LPRJob?>(new LPRJob(QueueName, new MemoryStream(), true));
    public Task<bool> JobPendingAsync(LPRJob job) => Task.FromResult(AcceptJobs);

    public Task<bool> EnqueueJobAsync(LPRJob job)
    {
        Enqueued.Enqueue(job);
        return Task.FromResult(true);
    }

    public Task JobAbortedAsync(LPRJob job)
    {
        Aborted.TrySetResult(job);
        return Task.CompletedTask;
    }
}
