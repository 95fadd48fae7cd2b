using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Models.Audit;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit {
    /// <summary>
    /// Outcome of adding a record. It separates a plain queueing from a triggered batch upload that
    /// succeeded or failed, and from reaching the failure limit.
    /// </summary>
    public enum AuditBatchResult {
        AddRecord,
        UploadBatchSuccess,
        UploadBatchFail,
        MaxFailAttempts
    }

    /// <summary>
    /// Defines an audit batch uploader that will bundle and upload <see cref="AuditRecord"/> as
    /// they are supplied.
    /// </summary>
    /// <remarks>Created for simplicity in testing.</remarks>
    public interface IAuditBatchUploader
    {
        /// <summary>
        /// Indicates whether or not the uploader is currently empty (no queued records to
        /// upload)
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Adds a new record to the batch uploader and may perform periodic check/upload/cleanup
        /// operations.
        /// </summary>
        /// <param name="record">The record to add</param>
        /// <param name="size">Size of the record <em>on disk</em></param>
        /// <returns>Whether or not an upload of all records was performed, and successful/failed</returns>
        Task<AuditBatchResult> AddRecordAsync(AuditRecord record, int size);

        /// <summary>
        /// Forcibly uploads any queued audit records
        /// </summary>
        /// <returns>Whether or not the upload was successful</returns>
        Task<bool> UploadAllAsync();

        /// <summary>
        /// Uploads a single audit record via the Gateway mechanism
        /// </summary>
        /// <param name="record">The record to upload</param>
        Task<bool> UploadRecordAsync(AuditRecord record);

        /// <summary>
        /// Writes uploader state to the log. The flag selects the immediate-mode or batched view.
        /// </summary>
        void LogDiagnostics(bool immediateMode);

    }
}
