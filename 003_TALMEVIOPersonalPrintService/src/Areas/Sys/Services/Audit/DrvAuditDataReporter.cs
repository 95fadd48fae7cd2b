/*
 * Reports audit data on Windows only, by handing it off to the DRV utility instead of uploading
 * records itself. It reports as the DRVX client, works out a target host from the validator, and
 * runs the utility against that host. A zero exit code counts as success, and any exception is
 * logged and turned into false. Reporting of single records is not offered.
 */
using TALMEVIO.Gateway.API.Models.Audit;
using TALMEVIO.Logging.Structured;

using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Models.Audit;

using TALMEVIO.PersonalPrint.Service.Services.Validators;

using Microsoft.Extensions.Logging;

using System;
using System.Runtime.Versioning;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit
{
    /// <summary>
    /// Calls the DRV utility to report the audit data to the configured host.
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal class DrvAuditDataReporter : IAuditDataReporter
    {
        public DrvAuditDataReporter(IDrvUtilityExecutor drvUtilityExecutor, IAuditValidator validator, ILogger<DrvAuditDataReporter> logger)
        {
            _drvUtilityExecutor = drvUtilityExecutor;
            _validator = validator;
            _logger = logger;
        }

        /// <summary>
        /// The track that entries belong to
        /// </summary>
        public AuditClient Client => AuditClient.DRVX;

        /// <summary>
        /// Asynchronously calls the DRV utility to report the audit data.
        /// </summary>
        /// <param name="immediateMode">Indicates whether results should be immediately uploaded</param>
        /// <returns>Whether or not the data was registered for transfer without an error</returns>
        public async Task<bool> ReportAuditDataAsync(bool immediateMode)
        {
            try
            {
                // A failed check returns false with a warning before the utility is started.
                var status = CheckAuditStatus(out string host);
                if (!status.IsValid)
                {
                    _logger.WithProperty("message", status.ToString()).LogWarning("Unable to report audit data");
                    return false;
                }

                var exitCode = await _drvUtilityExecutor.ReportAuditDataAsync(host);
                // Any nonzero exit code is treated as failure; true only means the utility exited
                // with 0, which is logged as a started transfer.
                if (exitCode != 0)
                {
                    _logger.WithProperty("exitCode", exitCode).WithProperty("host", host).LogError("Audit data transfer reported failure");
                    return false;
                }

                _logger.WithProperty("host", host).LogDebug("Audit data transfer started successfully");
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to report audit data");
                return false;
            }
        }

        public Task<bool> ReportAuditRecordImmediateAsync(AuditRecord record)
        {
            _logger.LogError($"On-demand reporting of individual records is not supported");
            // The immediate path cannot be used with this reporter: the error is logged and
            // NotSupportedException is thrown instead of returning false.
            throw new NotSupportedException();
        }

        #region Private
        private AuditValidationResult CheckAuditStatus(out string host)
        {
            // A configured host is preferred; when its check fails, the gateway check is folded in
            // with OrResult and its out value replaces host.
            var result = _validator.ValidateHost(out host);
            if (!result.IsValid)
                _ = result.OrResult(_validator.ValidateGateway(out host));

            // Whatever the host outcome, the client must validate as DRVX and auditing must be
            // enabled.
            return result
                .AddResult(_validator.ValidateAuditClient(out _, AuditClient.DRVX))
                .AddResult(_validator.ValidateIsEnabled(out _));
        }

        private readonly IDrvUtilityExecutor _drvUtilityExecutor;
        private readonly IAuditValidator _validator;
        private readonly ILogger<DrvAuditDataReporter> _logger;

        #endregion
    }
}
