using TALMEVIO.PersonalPrint.Service.Models.Audit;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit {
    /// <summary>
    /// Expire covers un-uploaded records past their expiry date. Purge deletes records that have
    /// passed the purge threshold.
    /// </summary>
    public enum ExpiryType {
        Expire,
        Purge
    }

    /// <summary>
    /// Expires and purges audit records
    /// </summary>
    public interface IAuditExpirer
    {
        /// <summary>
        /// Determines and expires any un-uploaded audit records that have passed their expiry date
        /// </summary>
        /// <remarks>
        /// This operation is skipped for records that the user has marked as something
        /// other than <see cref="AuditSubmissionStatus.Unuploaded"/>; those will be
        /// deleted in <see cref="PurgeRecordsAsync"/> if they pass the purge threshold date
        /// commonly set in the configuration.
        /// </remarks>
        /// <returns>The initial wait-time before the next execution of this task</returns>
        public Task<TimeSpan> ExpireRecordsAsync();

        /// <summary>
        /// Determines and expires any records (uploaded or not) <em>and deletes them from
        /// local storage</em> if they've been uploaded and that success has been recorded.
        /// </summary>
        /// <returns>The initial wait-time before the next execution of this task</returns>
        public Task<TimeSpan> PurgeRecordsAsync();
    }
}
