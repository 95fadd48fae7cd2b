/*
 * Job manager used off Windows, and the base of the Windows one, that works only through the
 * spooler's stored jobs. Cleanup deletes the job from the spooler. A status update applies only
 * when the spooler still has a job with the same ID.
 */
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool
{
    public class SpoolerJobManager
        : ILocalJobManager
    {
        private ISpooler _spooler;
        private TimeProvider _timeProvider;

        public SpoolerJobManager(ISpooler spooler, TimeProvider timeProvider)
        {
            _spooler = spooler;
            _timeProvider = timeProvider;
        }

        #region ILocalJobManager

        public virtual async Task CleanUpJobAsync(ManagedJob job)
        {
            await _spooler.DeleteJobAsync(job);
        }

        /// <summary>
        /// Status fields are copied onto the stored job, CompletedTime is stamped on the passed
        /// job, and the passed job is what UpdateJobAsync stores. Nothing happens when the spooler
        /// has no such job.
        /// </summary>
        public virtual async Task UpdateJobStatusAsync(ManagedJob job)
        {
            var spoolerJob = await _spooler.GetJobAsync(job.Id);

            if (spoolerJob != null)
            {
                spoolerJob.IsCanceled = job.IsCanceled;
                spoolerJob.IsDelivered = job.IsDelivered;
                spoolerJob.Status = job.Status;
                spoolerJob.StatusMessage = job.StatusMessage;

                if (job.IsCanceled || job.IsDelivered)
                {
                    job.CompletedTime = _timeProvider.GetLocalNow();
                }

                await _spooler.UpdateJobAsync(job);
            }
        }

        #endregion
    }
}
