/*
 * Deletes audit record files once they are older than a configured number of hours, in two passes:
 * one expires '.old' files and one purges '.json' record files. Each pass reads its hour count
 * from the validator and walks the managed audit records directory. It deletes the files whose
 * last write time plus that count has passed and returns how long to wait until the next file
 * falls due, capped at the validator's default interval. A purged record that can be loaded is
 * deleted through the record repository instead of by a raw file delete.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Services.Validators;
using Microsoft.Extensions.Logging;

using System;
using System.IO;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit
{
    /// <summary>
    /// Worker to expire and/or purge audit records
    /// </summary>
    public class AuditExpirer : IAuditExpirer
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="logger">The logger instance to use.</param>
        public AuditExpirer(IAuditRecordRepository recordRepository, IAuditValidator validator, ILogger<AuditExpirer> logger, TimeProvider timeProvider)
        {
            this.recordRepository = recordRepository;
            this.validator = validator;
            this.logger = logger;
            this.timeProvider = timeProvider;
        }

        #region AuditMover
        /// <summary>
        /// Expire audit report files based on the configuration.
        /// </summary>
        /// <returns>TimeSpan for the next execution</returns>
        public Task<TimeSpan> ExpireRecordsAsync()
        {
            logger.LogTrace("Expiring audit records");
            // The validation result is ignored; only the hour count from the out parameter is
            // used.
            validator.ValidateExpire(out int expiryHours);
            return ManageRecordFilesAsync(ExpiryType.Expire, expiryHours);
        }

        /// <summary>
        /// Purge audit report files based on the configuration.
        /// </summary>
        /// <returns>TimeSpan for the next execution</returns>
        public Task<TimeSpan> PurgeRecordsAsync()
        {
            logger.LogTrace("Purging audit records");
            validator.ValidatePurge(out int purgeHours);
            return ManageRecordFilesAsync(ExpiryType.Purge, purgeHours);
        }
        #endregion

        #region private
        private async Task<TimeSpan> ManageRecordFilesAsync(ExpiryType eType, int hours)
        {
            // A zero or negative setting turns the pass off: no files are touched and the caller
            // is told to check again after the retry interval.
            if (hours <= 0)
                return AuditValidator.RetryInterval;

            // Starts at the full period and shrinks to the soonest remaining time among the files
            // not yet due.
            TimeSpan delay = TimeSpan.FromHours(hours);
            try
            {
                var diAudit = new DirectoryInfo(IO.PathHelper.GetManagedAuditRecordsDirPath());
                int filesDeleted = 0;
                foreach (var file in diAudit.GetFiles())
                {
                    if (Path.GetExtension(file.FullName).Equals(ExpiryTypeToExt(eType), StringComparison.OrdinalIgnoreCase))
                    {
                        // Example: with hours = 24, a file last written 20 hours ago leaves 4
                        // hours, so delay drops to 4 hours unless another file is due sooner; a
                        // file written 30 hours ago gives -6 hours and is deleted.
                        var expiryDate = file.LastWriteTime.AddHours(hours);
                        var remainingTime = expiryDate - timeProvider.GetLocalNow().DateTime;
                        if (remainingTime.TotalHours > 0)
                            delay = remainingTime < delay ? remainingTime : delay;
                        else
                        {
                            if (eType == ExpiryType.Purge)
                            {
                                // A record that loads is deleted through the repository; otherwise
                                // the bare file is removed.
                                var record = await recordRepository.GetByIdAsync(Path.GetFileNameWithoutExtension(file.Name));
                                if (record is not null)
                                    await recordRepository.DeleteAsync(record);
                                else
                                    file.Delete();
                            }
                            else
                                file.Delete();

                            filesDeleted++;
                        }
                    }
                }

                if (filesDeleted > 0)
                    logger.LogInformation($"{filesDeleted} record {(filesDeleted == 1 ? "file" : "files")} {eType}d");
            }
            catch (Exception ex)
            {
                // A failure ends the pass early, but the delay worked out so far is still
                // returned.
                logger.LogError(ex, "Unhandled exception while managing audit records");
            }

            // Caps the wait at the default interval, so a 24-hour setting with no pending files
            // still rechecks after that interval.
            delay = delay < AuditValidator.DefaultInterval ? delay : AuditValidator.DefaultInterval;
            logger.WithProperty("expiryType", eType).LogTrace("Completed audit record file management routine");
            return delay;
        }

        private static string ExpiryTypeToExt(ExpiryType eType) => eType switch
        {
            ExpiryType.Expire => ".old",
            ExpiryType.Purge => ".json",
            _ => string.Empty
        };

        private IAuditRecordRepository recordRepository;
        private IAuditValidator validator;
        private ILogger<AuditExpirer> logger;
        private TimeProvider timeProvider;
        #endregion
    }
}
