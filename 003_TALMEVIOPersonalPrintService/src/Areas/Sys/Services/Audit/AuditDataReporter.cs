/*
 * Uploads this service's stored audit records to the gateway, either by sweeping the managed audit
 * records directory into batches or by sending one record on demand. Both paths first require the
 * configured client to be PPM, auditing to be enabled and the gateway to be valid. Both also claim
 * each record in the static RecordsInTransit map before touching it, so a scheduled sweep and an
 * immediate upload never send the same record at the same time. The sweep feeds records one at a
 * time to the batch uploader, stops when it reports too many failed batches, and flushes whatever
 * the uploader still holds at the end.
 */
using TALMEVIO.Gateway.API.Models.Audit;
using TALMEVIO.Logging.Structured;

using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Services.Validators;

using Microsoft.Extensions.Logging;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit
{
    /// <summary>
    /// Reports stored audit data to the audit gateway, grouping records together into batches.
    /// </summary>
    internal class AuditDataReporter : IAuditDataReporter
    {
        /// <summary>
        /// The track that entries belong to
        /// </summary>
        public AuditClient Client => AuditClient.PPM;

        public AuditDataReporter(IAuditValidator validator, IAuditRecordRepository recordRepository, IAuditBatchUploader batchUploader, ILogger<AuditDataReporter> logger)
        {
            _validator = validator;
            _recordRepository = recordRepository;
            _batchUploader = batchUploader;
            _logger = logger;
        }
        #region IAuditDataReporter

        /// <summary>
        /// Asynchronously uploads batches of audit records.
        /// </summary>
        /// <param name="immediateMode">Indicates whether results should be immediately uploaded </param>
        /// <returns>Whether or not the transfer completed without an error</returns>
        public async Task<bool> ReportAuditDataAsync(bool immediateMode)
        {
            // Reporting is refused with a warning unless all three checks in CheckAuditStatus
            // pass.
            var auditStatus = CheckAuditStatus();
            if (!auditStatus.IsValid)
            {
                _logger.WithProperty("message", auditStatus.ToString()).LogWarning("Audit reporting is disabled");
                return false;
            }

            // Immediate mode runs on every short scheduler tick, so its start and end messages are
            // logged at trace level instead of information.
            if (immediateMode)
                _logger.LogTrace("Audit data transfer starting");
            else
                _logger.LogInformation("Audit data transfer starting");

            var diAudit = new DirectoryInfo(IO.PathHelper.GetManagedAuditRecordsDirPath());

            var recordsUploading = new List<AuditRecord>();
            // Each file name without its extension is used as the record id; a file that loads as
            // null or fails to load is skipped and the sweep carries on.
            foreach (var file in diAudit.GetFiles())
            {
                AuditRecord record;
                try
                {
                    var loaded = await _recordRepository.GetByIdAsync(Path.GetFileNameWithoutExtension(file.Name));
                    if (loaded is null) continue;
                    record = loaded;
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Failed to fetch audit record");
                    continue;
                }

                // A record already claimed by another run is left to that run; otherwise it is
                // claimed here and remembered in recordsUploading so the claim can be released
                // later.
                if (!RecordsInTransit.TryAdd(record.RecordFilename, record))
                    _logger.WithProperty("recordFilename", file.Name).LogDebug("Audit record is already in transit");
                else
                {
                    recordsUploading.Add(record);
                    try
                    {
                        // The file size in bytes goes along with the record; an exception here is
                        // logged and the sweep moves on, while the record stays claimed until the
                        // finally block.
                        var result = await _batchUploader.AddRecordAsync(record, (int)file.Length);
                        if (result == AuditBatchResult.MaxFailAttempts)
                        {
                            _logger.LogError("Audit record transfer cancelled: Too many failed batches");
                            // This early return is outside the try/finally below, so every claim
                            // made so far has to be released here.
                            foreach (var item in recordsUploading)
                                RecordsInTransit.TryRemove(item.RecordFilename!, out _);
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Failed to transfer audit records");
                    }
                }
            }

            try
            {
                // Records the uploader still holds after the sweep are sent in one last upload;
                // true is returned only if this step does not throw.
                if (!_batchUploader.IsEmpty)
                    await _batchUploader.UploadAllAsync();
                _batchUploader.LogDiagnostics(immediateMode);
                if (immediateMode)
                    _logger.LogTrace("Audit record transfer completed");
                else
                    _logger.LogInformation("Audit record transfer completed");
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to transfer audit records");
                return false;
            }
            finally
            {
                // Claims are released whether the flush succeeded or threw, so a later run can
                // pick the same files up again.
                foreach (var item in recordsUploading)
                    RecordsInTransit.TryRemove(item.RecordFilename!, out _);
            }
        }
        /// <summary>
        /// Static, so the claims are shared by every AuditDataReporter instance in the process even
        /// though the reporter is registered as transient; keyed by RecordFilename.
        /// </summary>
        private static readonly ConcurrentDictionary<string, AuditRecord> RecordsInTransit = new();

        public async Task<bool> ReportAuditRecordImmediateAsync(AuditRecord record)
        {
            var auditStatus = CheckAuditStatus();
            if (!auditStatus.IsValid)
            {
                _logger.WithProperty("message", auditStatus.ToString()).LogWarning("Audit reporting is disabled");
                return false;
            }

            using var logScope = _logger.WithProperty("recordFilename", record.RecordFilename).BeginScope();
            // Returns false without uploading when a sweep or another immediate call already holds
            // this record.
            if (!RecordsInTransit.TryAdd(record.RecordFilename, record))
            {
                _logger.LogInformation("Audit record is already in transit");
                return false;
            }

            try
            {
                _logger.LogInformation("Immediate audit record transfer starting");
                bool success = await _batchUploader.UploadRecordAsync(record);
                _logger.LogInformation("Immediate audit record transfer completed");
                return success;
            }
            finally
            {
                // Released even if the upload throws; the exception still reaches the caller.
                RecordsInTransit.TryRemove(record.RecordFilename!, out _);
            }
        }
        #endregion 

        #region private
        /// <summary>
        /// Combines the client check against PPM, the enabled check and the gateway check into one
        /// result; their out values are discarded.
        /// </summary>
        private AuditValidationResult CheckAuditStatus()
        {
            return _validator.ValidateAuditClient(out _, AuditClient.PPM)
                .AddResult(_validator.ValidateIsEnabled(out _))
                .AddResult(_validator.ValidateGateway(out _));
        }
        #endregion 

        #region fields
        private readonly IAuditValidator _validator;
        private readonly IAuditRecordRepository _recordRepository;
        private readonly IAuditBatchUploader _batchUploader;
        private readonly ILogger<AuditDataReporter> _logger;
        #endregion 
    }
}
