// Stand-in for the print server's LPR queue (what 003 LPRSubmitter / 001 LPRClient send to): the
// project's own 001 LPRServer, with this ILPRQueue storing every received job in PrintServerState.
using TALMEVIO.LPR;

namespace TALMEVIO.Stubs.PrintServer;

/// <summary>
/// The queue of one printer (queue name = printer name). The server's default queue has an empty
/// name and refuses jobs, so a queue naming no printer is answered with an error.
/// </summary>
public class LprQueue(PrintServerState state, string queueName, ILogger logger) : ILPRQueue
{
    public string QueueName => queueName;

    private IEnumerable<StubJob> JobsOf(List<string> ids) =>
        state.Jobs(j => j.IsActive && j.Printer.Equals(queueName, StringComparison.OrdinalIgnoreCase)
            && (ids.Count == 0 || ids.Contains(j.Id.ToString()) || ids.Contains(j.Owner, StringComparer.OrdinalIgnoreCase)));

    public Task<string> GetQueueStatusShortAsync(List<string> ids) =>
        Task.FromResult(string.Concat(JobsOf(ids).Select(j => $"{j.Id} {j.Owner} {j.FileName}\n")));

    public Task<string> GetQueueStatusLongAsync(List<string> ids) =>
        Task.FromResult(string.Concat(JobsOf(ids).Select(j =>
            $"{j.Owner}: active [job {j.Id} {j.Host}]\n\t{j.FileName} {j.Data.Length} bytes on {j.Printer}\n")));

    public Task<bool> PrintAnyWaitingJobsAsync() => Task.FromResult(true);

    public Task<bool> RemoveJobsAsync(string agent, List<string> ids)
    {
        var removed = JobsOf(ids).Where(j => string.IsNullOrEmpty(agent) || j.Owner.Equals(agent, StringComparison.OrdinalIgnoreCase))
            .Count(state.CancelJob);
        return Task.FromResult(removed > 0);
    }

    public Task<LPRJob?> AllocateJobAsync() => Task.FromResult<LPRJob?>(new LPRJob(queueName, new MemoryStream(), true));

    public Task<bool> JobPendingAsync(LPRJob job) => Task.FromResult(state.FindPrinter(queueName) != null);

    public Task<bool> EnqueueJobAsync(LPRJob job)
    {
        var printer = state.FindPrinter(queueName);
        if (printer == null)
        {
            return Task.FromResult(false);
        }
        var data = job.SpoolStream is MemoryStream ms ? ms.ToArray() : [];
        var stored = state.AddJob(printer.Name, "LPR", data, j =>
        {
            j.Owner = job.User;
            j.JobName = job.JobName;
            j.FileName = string.IsNullOrEmpty(job.FileName) ? job.Title : job.FileName;
            j.Host = job.Host;
        });
        logger.LogInformation("LPR job {Id} ({Bytes} bytes) from {User} queued on {Printer}", stored.Id, data.Length, job.User, printer.Name);
        return Task.FromResult(true);
    }

    public Task JobAbortedAsync(LPRJob job)
    {
        logger.LogWarning("LPR job from {User} for {Queue} aborted", job.User, job.Queue);
        return Task.CompletedTask;
    }
}

/// <summary>Runs the LPRServer on 127.0.0.1 with one LprQueue per printer, added as printers are.</summary>
public class LprHostedService(PrintServerState state, ILogger<LprQueue> logger) : IHostedService
{
    private readonly LPRServer _server = new(new LPRServerConfig
    {
        BindAddress = "127.0.0.1",
        Port = state.Settings.PrintServer.LprPort
    });

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _server.DefaultQueue = new LprQueue(state, "", logger);
        foreach (var printer in state.Printers)
        {
            _server.AddQueue(new LprQueue(state, printer.Name, logger));
        }
        state.PrinterAdded += name => _server.AddQueue(new LprQueue(state, name, logger));
        _server.Start();
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        _server.Stop();
        return Task.CompletedTask;
    }
}
