/*
 * Windows job manager that mirrors the service's job state onto the matching job in the Windows
 * print queue, then does the spooler work of SpoolerJobManager. Status is pushed to the OS job
 * while ExistsInSpooler is set and an OS job ID is known. When a push fails, the job is looked up
 * again and ExistsInSpooler is cleared if it is gone, which stops later pushes. Cleanup sends a
 * final cancel or delete command to the OS job, then deletes the spooler job and marks the job
 * complete. OS errors are logged rather than rethrown, so the spooler-side step always runs.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.Win32;
using TALMEVIO.Win32.Print;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Runtime.Versioning;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool
{
    [SupportedOSPlatform("windows")]
    public class WindowsJobManager
        : SpoolerJobManager
    {
        private ILogger<WindowsJobManager> _logger;

        public WindowsJobManager(
            ILogger<WindowsJobManager> logger,
            ISpooler spooler,
            TimeProvider timeProvider)
            : base(spooler, timeProvider)
        {
            _logger = logger;
        }

        #region ILocalJobManager

        public override async Task UpdateJobStatusAsync(ManagedJob job)
        {
            // Every log line in this call carries the OS job ID through the scope.
            using var logScope = _logger.WithProperty("osJobId", job.OSJobId).BeginScope();

            try
            {
                // An OS job ID of 0 means no OS job is known, so only the spooler-side update in
                // finally happens.
                if (job.ExistsInSpooler && job.OSJobId != 0)
                {
                    // Administer access is needed for the status write; the lookup after a failure
                    // opens the printer with only use access.
                    using var printer = new Win32.Print.Printer(job.OSPrinterName, AccessMask.PRINTER_ACCESS_ADMINISTER);

                    _logger
                        .WithProperty("status", job.Status.ToString())
                        .WithProperty("statusMessage", job.StatusMessage)
                        .LogDebug("Updating OS job status");

                    printer.UpdateJobStatus(job.OSJobId, job.Status.ToWindows(), job.StatusMessage);
                }

                // The return still runs the finally block, so the base update happens on every
                // path.
                return;
            }
            catch (Exception e)
            {
                // The original error is swallowed here; it is logged only if the OS job turns out
                // to still exist.
                _logger.LogDebug("Checking to see if OS job still exists after failed status update");

                try
                {
                    using var printer = new Win32.Print.Printer(job.OSPrinterName, AccessMask.PRINTER_ACCESS_USE);
                    var osJob = printer.GetJob(job.OSJobId);

                    // A job that still exists keeps ExistsInSpooler set, so the next update will
                    // try again.
                    if (osJob != null)
                    {
                        _logger.LogError(e, "Failed to update status for OS job, which still exists");
                    }
                    else
                    {
                        job.ExistsInSpooler = false;
                    }
                }
                catch (Win32PrintException we) when (we.WindowsErrorCode == WindowsErrorCode.ERROR_INVALID_PARAMETER)
                {
                    // This means that the job no longer exists, so prevent future attempts to update job -> spooler job status
                    job.ExistsInSpooler = false;
                }
                catch (Exception ex)
                {
                    // Assume that this means the job has gone away at some point
                    _logger.LogWarning(ex, "Failed to retrieve OS job to attempt a status update");
                    job.ExistsInSpooler = false;
                }

                // If this job has been deleted turn into non-persistent no-op
                if (!job.ExistsInSpooler)
                {
                    _logger.LogInformation("No longer attempting OS job status updates, as the OS job no longer exists");
                }
            }
            finally
            {
                // Runs after success, after a handled failure and after the early return; an
                // exception from it is not caught here.
                await base.UpdateJobStatusAsync(job);
                }
        }

        public override async Task CleanUpJobAsync(ManagedJob job)
        {
            try
            {
                // Only jobs that have an OS job and have finished, by cancel or by delivery, get a
                // final command.
                if (job.OSJobId != 0)
                {
                    if (job.IsCanceled || job.IsDelivered)
                    {
                        // Perform final commands towards the job
                        if (job.ExistsInSpooler)
                        {
                            // Cancel takes precedence when the job is both canceled and delivered;
                            // a delivered job is deleted from the OS queue.
                            var cmd = job.IsCanceled ? JobControl.JOB_CONTROL_CANCEL : JobControl.JOB_CONTROL_DELETE;

                            _logger
                                .WithProperty("command", cmd.ToString())
                                .LogDebug("Sending OS job control command");

                            using var printer = new Win32.Print.Printer(job.OSPrinterName, AccessMask.PRINTER_ACCESS_ADMINISTER);

                            printer.ExecuteJobCommand(job.OSJobId, cmd);
                        }
                    }
                }
                }
                catch (Exception e)
                {
                // Logged only, so the spooler cleanup in finally still runs.
                _logger.LogWarning(e, "Error executing command on OS job");
                }
            finally
                {
                await base.CleanUpJobAsync(job);
            }

            // Reached only if the base cleanup did not throw.
            job.Status = PrintJobStatus.Complete;
        }
        #endregion
    }
}
