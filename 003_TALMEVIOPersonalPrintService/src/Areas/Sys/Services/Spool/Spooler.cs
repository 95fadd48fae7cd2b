/*
 * Tracks spooled jobs and the pipes carrying their data. AddJobAsync gives a job a new ID, the
 * next IPP job number, file paths and timestamps, and parks its pipe under that ID.
 * TransferJobAsync copies the pipe into an output stream. WaitForJobTransferAsync waits up to one
 * minute for that copy to start, then waits for it to finish, and removes the pipe afterwards.
 * Other job reads, updates and deletes go to the job repository, with DeleteJobAsync also removing
 * the spool file itself. Relative uptime counts seconds from a fixed point set at construction.
 */
using System.Collections.Concurrent;
using TALMEVIO.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.Logging.Structured;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool
{
    public class Spooler : ISpooler
    {
        private ISpoolerJobRepository _jobRepository;
        private ILogger<Spooler> _logger;
        private TimeProvider _timeProvider;
        /// <summary>
        /// Pipes awaiting transfer, keyed by the job ID string. Entries are added by AddJobAsync
        /// and removed only by WaitForJobTransferAsync.
        /// </summary>
        private readonly ConcurrentDictionary<string, JobPipe> _pendingJobPipes;
        /// <summary>
        /// Serializes GetNextIppJobIdAsync so concurrent jobs never take the same number from one
        /// seeding or increment.
        /// </summary>
        private readonly SemaphoreSlim _semaphore;
        private readonly DateTimeOffset _upTime;
        /// <summary>
        /// -1 means not yet seeded from the repository; afterwards it holds the last number handed
        /// out.
        /// </summary>
        private int _lastIppJobId;

        public Spooler(
            ISpoolerJobRepository jobRepository,
            ILogger<Spooler> logger,
            TimeProvider timeProvider)
        {
            _jobRepository = jobRepository;
            _logger = logger;
            _timeProvider = timeProvider;

            _pendingJobPipes = new ConcurrentDictionary<string, JobPipe>();
            _semaphore = new SemaphoreSlim(1, 1);

            // Set ten years before construction, about 315 million seconds, which stays well
            // inside int range for GetRelativeUpTime.
            _upTime = _timeProvider.GetLocalNow().AddYears(-10);
            _lastIppJobId = -1;
        }

        public async Task WaitForJobTransferAsync(
            ManagedJobId jobId,
            CancellationToken cancellationToken = default)
        {
            // The pipe must have been registered by AddJobAsync first; otherwise this throws at
            // once.
            if (!_pendingJobPipes.TryGetValue(jobId.ToString(), out var pipe))
            {
                throw new ArgumentException("No pending pipe found for specified job");
            }

            try
            {
                // TimeoutAfter bounds only the wait for a reader to attach. Once the copy begins,
                // the drain wait is limited only by the token.
                await pipe.WaitForConnectionAsync(cancellationToken)
                    .TimeoutAfter(TimeSpan.FromMinutes(1), cancellationToken);

                await pipe.WaitForInputDrainedAsync(cancellationToken);
            }
            catch (TimeoutException e)
            {
                // Rewrapped to say the transfer never started, keeping the original as the inner
                // exception.
                throw new TimeoutException("Job transfer was not initiated within timeout", e);
            }
            finally
            {
                // Removing the pipe in finally drops it whether the transfer succeeded, timed out
                // or was cancelled, so a later TransferJobAsync for this job throws
                // ArgumentException.
                _pendingJobPipes.TryRemove(jobId.ToString(), out var _);
            }
        }

        public async Task TransferJobAsync(
            ManagedJobId jobId,
            Stream outputStream,
            CancellationToken cancellationToken = default)
        {
            // The pipe stays in the dictionary here; WaitForJobTransferAsync is the one that
            // removes it.
            if (!_pendingJobPipes.TryGetValue(jobId.ToString(), out var pipe))
            {
                throw new ArgumentException("No pending pipe found for specified job");
            }

            await pipe.CopyToAsync(outputStream, cancellationToken);
        }

        public async Task<ManagedJob> AddJobAsync(JobPipe pipe)
        {
            var job = pipe.Job;

            // Any ID on the incoming job is replaced with a fresh GUID before the paths, which are
            // derived from the ID, are computed.
            job.Id.JobId = Guid.NewGuid().ToString();
            job.IppId = await GetNextIppJobIdAsync();
            job.Infile = _jobRepository.GetSpoolFilePath(job.Id);
            job.AttrFile = _jobRepository.GetAttributeFilePath(job.Id);
            job.CreationTime = _timeProvider.GetLocalNow();
            job.ProcessingTime = job.CreationTime;

            // Only file paths came from the repository. From here the pipe is reachable by
            // TransferJobAsync and WaitForJobTransferAsync under this ID.
            _pendingJobPipes.TryAdd(job.Id.ToString(), pipe);

            _logger
                .WithProperty("file", job.Infile)
                .LogInformation("Job spooled successfully");
            
            return job;
        }

        public async Task<ManagedJob> DeleteJobAsync(ManagedJob passedJob)
        {
            // Reloads the stored job so the spool path comes from the repository; a job it does
            // not know throws ArgumentNullException.
            var job = await _jobRepository.GetByIdAsync(passedJob.Id) ??
                      throw new ArgumentNullException(nameof(passedJob), "Object must have a valid ID");

            // Manually clean up the spool file since it may be encrypted and being loaded by the job repository
            try
            {
                if (File.Exists(job.Infile))
                {
                File.Delete(job.Infile);
                }
                
                _logger
                    .WithProperty("file", job.Infile)
                    .LogInformation("Job spool file deleted");
            }
            catch (Exception e)
            {
                // A failed file delete is logged and does not stop the repository delete below.
                _logger
                    .WithProperty("file", job.Infile)
                    .LogError(e, "Failed to delete job spool file");
            }
            
            return await _jobRepository.DeleteAsync(job, false);
        }

        public Task<ManagedJob?> GetJobAsync(ManagedJobId jobId)
        {
            return _jobRepository.GetByIdAsync(jobId);
        }

        public async Task<IEnumerable<ManagedJob>> GetJobsAsync(ManagedPrinterId? printer = null)
        {
            // A null printer means every job in the repository.
            if (printer == null)
            {
                return await _jobRepository.GetAllAsync();
            }

            return await _jobRepository.GetAllForPrinterAsync(printer);
        }

        public Task<ManagedJob> UpdateJobAsync(ManagedJob job)
        {
            return _jobRepository.AddOrUpdateAsync(job);
        }

        public int GetRelativeUpTime(DateTimeOffset? time = null)
        {
            time ??= _timeProvider.GetLocalNow();

            // Adds one to the whole seconds since _upTime, so any time at or after _upTime gives
            // at least 1. For example, 5.9 seconds past _upTime gives 1 + 5 = 6.
            return 1 + (int)(time - _upTime)!.Value.TotalSeconds;
        }

        /// <summary>
        /// Hands out IPP job numbers 1, 2, 3 and so on, seeded on first use from the largest stored
        /// IppId. For example, stored IppIds 3 and 7 make the first call return 8. A failed seed
        /// falls back to 1 and is not retried, since the counter is then no longer -1.
        /// </summary>
        private async Task<int> GetNextIppJobIdAsync()
        {
            await _semaphore.WaitAsync();
            int nextIppJobId;

            try
            {
                if (_lastIppJobId == -1)
                {
                    // We need to grab the value from the database
                    var jobs = (await _jobRepository.GetAllAsync()).ToList();

                    if (jobs.Count != 0)
                    {
                        _lastIppJobId = jobs.Max(j => j.IppId);
                        _logger
                            .WithProperty("lastIppJobId", _lastIppJobId)
                            .LogInformation("Determined last used IPP job ID");
                    }
                    else
                    {
                        _lastIppJobId = 0;
                        _logger.LogInformation("Starting IPP job ID at 1");
                    }
                }

                // int.MaxValue + 1 wraps to int.MinValue in unchecked arithmetic; the check below
                // catches that and restarts at 1.
                _lastIppJobId++;

                // Detect int max
                if (_lastIppJobId < 1)
                {
                    _logger.LogInformation("Resetting IPP job ID to 1 due to overflow");
                    _lastIppJobId = 1;
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to determine last used IPP job ID, so resetting to 1");
                _lastIppJobId = 1;
            }
            finally
            {
                // Read inside finally while the semaphore is still held, so no other caller can
                // change the value before it is returned.
                nextIppJobId = _lastIppJobId;
                _semaphore.Release();
            }

            return nextIppJobId;
        }
    }
}
