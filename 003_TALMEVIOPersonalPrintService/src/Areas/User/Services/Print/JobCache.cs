using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

/// <summary>
/// Keeps live jobs in memory keyed by the job id string, each with its own lock and cancellation
/// source, and mirrors every change to the repository.
/// </summary>
internal class JobCache : IJobCache
{
    private readonly IUserJobRepository _repository;
    private readonly ILogger<JobCache> _logger;
    protected readonly ConcurrentDictionary<string, JobContext> Jobs = new();

    public JobCache(IUserJobRepository repository, ILogger<JobCache> logger)
    {
        _repository = repository;
        _logger = logger;
    }

    public async Task<bool> RegisterJobAsync(ManagedJob job)
    {
        ArgumentNullException.ThrowIfNull(job);

        if (string.IsNullOrEmpty(job.Id?.ToString()))
        {
            throw new ArgumentException("Invalid job");
        }

        JobContext context = new() { Job = job };
        // TryAdd fails when the id is already cached, so the new context is disposed and the
        // existing one is left untouched.
        if (!Jobs.TryAdd(job.Id.ToString(), context))
        {
            // Job already exists, there is a race condition under load
            context.Dispose();
            return false;
        }

        // A job that cannot be persisted is taken back out of the cache, so memory and storage
        // stay consistent.
        try
        {
            await _repository.AddOrUpdateAsync(job);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to save job attribute file");
            Jobs.Remove(job.Id.ToString(), out _);
            context.Dispose();
            return false;
        }

        // Subscribers are only told about jobs that were both cached and saved.
        JobUpdated?.Invoke(this, job);
        return true;
    }

    public bool TryGetJob(ManagedJobId id, out ManagedJob? job)
    {
        ArgumentNullException.ThrowIfNull(id);

        job = null;
        if (!Jobs.TryGetValue(id.ToString(), out var context))
        {
            return false;
        }

        job = context.Job;
        return true;

    }



    /// <summary>
    /// Falls back to the repository without caching the result, so a job loaded this way has no
    /// lock or cancellation source.
    /// </summary>
    public async Task<ManagedJob?> GetJobAsync(ManagedJobId id)
    {
        if (TryGetJob(id, out var job))
        {
            return job;
        }

        // Attempt to load from database if not found in cache
        ManagedJob? dbJob = await _repository.GetByIdAsync(id);
        return dbJob;
    }

    public async Task UnregisterJobAsync(ManagedJob job)
    {
        if (string.IsNullOrEmpty(job?.Id?.ToString()))
        {
            throw new ArgumentException("Invalid job");
        }

        // Only the caller that actually removes the entry runs the cleanup below, so files are not
        // deleted twice by concurrent calls.
        var removed = Jobs.TryRemove(job.Id.ToString(), out var context);
        if (!removed)
        {
            // Job might have already been removed due to race condition somewhere
            return;
        }

        _logger.WithProperty("job", job.Id).LogDebug("Unregistering job from cache");

        // Cancelling releases callers queued in RunInLockAsync with OperationCanceledException.
        // Only the token source is disposed: a queued wait sees its cancellation after this
        // returns, and on a disposed semaphore it would never complete.
        try
        {
            context?.CancellationTokenSource?.Cancel();
        }
        catch (Exception)
        {
            // Work registered on the token may throw while being cancelled
        }
        context?.CancellationTokenSource?.Dispose();

        // Spool File 
        if (!string.IsNullOrEmpty(job.Infile) && File.Exists(job.Infile))
        {
            try
            {

                File.Delete(job.Infile);
                _logger.WithProperty("path", job.Infile).LogDebug("Deleted job spool file");
            }
            catch (Exception ex)
            {
                _logger.WithProperty("path", job.Infile).LogError(ex, "Failed to delete job spool file");
            }
        }

        // Temp file
        if (!string.IsNullOrEmpty(job.TempFile) && File.Exists(job.TempFile))
        {
            try
            {
                File.Delete(job.TempFile);
                _logger.WithProperty("path", job.TempFile).LogDebug("Deleted job temporary file");
            }
            catch (Exception ex)
            {
                _logger.WithProperty("path", job.TempFile).LogError(ex, "Failed to delete job temporary file");
            }
        }

        // Job status file
        try
        {
            // Assets are kept here because the spool and temp files have already been handled
            // above.
            await _repository.DeleteAsync(job);
        }
        catch (Exception ex)
        {
            _logger.WithProperty("job", job.Id.ToString()).LogError(ex, "Failed to delete job attribute file");
        }
    }

    /// <summary>
    /// Cancellation takes precedence over delivery when both flags are set.
    /// </summary>
    public async Task UpdateJobAsync(ManagedJob job)
    {
        // Infer status from flags
        if (job.IsCanceled)
        {
            job.Status = PrintJobStatus.Deleting;
        }
        else if (job.IsDelivered)
        {
            job.Status = PrintJobStatus.Printed;
        }

        await _repository.AddOrUpdateAsync(job);
        JobUpdated?.Invoke(this, job);

    }

    public event EventHandler<ManagedJob>? JobUpdated;



    /// <summary>
    /// Serialises work on one job; the func receives the cached instance, which may differ from the
    /// argument if the job was already registered.
    /// </summary>
    public async Task<TResult?> RunInLockAsync<TResult>(ManagedJob job, Func<ManagedJob, CancellationToken, Task<TResult?>> func) where TResult : class
    {
        ArgumentNullException.ThrowIfNull(job);
        if (job.Id == null)
        {
            throw new ArgumentException("Invalid job");
        }

        // GetOrAdd; only add if the job is not already cached
        var context = Jobs.GetOrAdd(job.Id.ToString(), (_) => new JobContext { Job = job });
        job = context.Job;
        var semaphore = context.Semaphore;
        var cts = context.CancellationTokenSource;

        var token = cts.Token;

        // Waiting on the job's token means a cancel releases queued callers with
        // OperationCanceledException instead of letting them run.
        await semaphore.WaitAsync(token);
        try
        {
            return await func.Invoke(job, token);
        }
        finally
        {
            try
            {
                semaphore.Release();
            }
            catch (ObjectDisposedException)
            {
                // Might occur if job was canceled
            }
        }
    }

    /// <summary>
    /// Order matters: cancel the token first so the running work can stop, then take the lock so no
    /// work is in progress while files are deleted.
    /// </summary>
    public async Task CancelJobAsync(ManagedJob job)
    {
        if (job?.Id == null)
        {
            throw new ArgumentNullException(nameof(job));
        }

        // Make sure job exists
        if (!Jobs.TryGetValue(job.Id.ToString(), out var context))
        {
            return;
        }

        // Status is set to Deleted here, but a later UpdateJobAsync would change it to Deleting
        // because IsCanceled is set.
        job.Status = PrintJobStatus.Deleted;
        job.IsCanceled = true;
        try
        {
            context.CancellationTokenSource.Cancel();
        }
        catch(Exception)
        {
            // If something is already running, it could be disposed
        }

        // The semaphore is never released here; UnregisterJobAsync removes the job, so this
        // semaphore is not locked again.
        await context.Semaphore.WaitAsync();

        await UnregisterJobAsync(job);

        _logger.WithProperty("jobId", job.Id).LogInformation("Managed job canceled");

    }
    /// <summary>
    /// Restores jobs left from a previous run; if loading fails, the list stays empty and nothing
    /// is restored.
    /// </summary>
    public async Task InitializeAsync()
    {
        // Look at repository for unsent jobs
        List<ManagedJob> existingJobs = new();
        try
        {
            _logger.LogDebug("Checking for previously unsent jobs");
            existingJobs.AddRange(await _repository.GetAllAsync());

            if (existingJobs.Count == 0)
            {
                _logger.LogInformation("No previously unsent jobs found");
                return;
            }

            _logger.WithProperty("count", existingJobs.Count).LogInformation("Found previously unsent jobs");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to load previously saved jobs");
        }

        foreach (var job in existingJobs)
        {
            // Jobs without a spool file cannot be resent, so only their stored record is removed.
            if (string.IsNullOrEmpty(job.Infile) || !File.Exists(job.Infile))
            {
                // If there is no spool file for the job, we can't re-try, so delete it
                try
                {
                    _logger.WithProperty("jobId", job.Id).LogDebug("Deleting unsent job with missing spool file");

                    await _repository.DeleteAsync(job);

                    _logger.WithProperty("jobId", job.Id).LogInformation("Deleted unsent job with missing spool file");
                }
                catch (Exception e) 
                {
                    _logger.LogError(e, "Failed to delete unsent job with missing spool file");
                }
                continue;
            }

            // Add job to cache so it can be reprocessed, this way if a job is previously caught in a loop
            // you can UnregisterJob meanwhile, or update it to be deleted so it is removed cleanly.
            Jobs.TryAdd(job.Id.ToString(), new JobContext { Job = job });

            // Restored jobs are held for the user instead of being sent automatically.
            job.Status = PrintJobStatus.UserIntervention;
            job.StatusMessage = "Previously Unsent";
            try
            {
                await _repository.AddOrUpdateAsync(job);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to save initial job state");
            }
        }
    }



    /// <summary>
    /// Dispose nulls both members, so code reading them after disposal gets null rather than a
    /// disposed object.
    /// </summary>
    protected class JobContext : IDisposable
    {
        public required ManagedJob Job { get; init; }

        public SemaphoreSlim Semaphore { get; private set; } = new SemaphoreSlim(1, 1);

        public CancellationTokenSource CancellationTokenSource { get; private set; } = new CancellationTokenSource();
        
        public void Dispose()
        {
            Semaphore?.Dispose();
            Semaphore = null!;

            CancellationTokenSource?.Dispose();
            CancellationTokenSource = null!;
        }
    }
}
