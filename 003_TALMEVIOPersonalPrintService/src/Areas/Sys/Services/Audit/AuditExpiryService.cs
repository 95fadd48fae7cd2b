/*
 * Runs the audit expirer in a background loop every 15 minutes while the configured client is PPM,
 * auditing is enabled and the end-on date check passes. When any of these checks fails, it waits
 * the validator's retry interval and checks again. Each cycle creates a fresh DI scope for the
 * transient expirer, runs the expire pass before the purge pass, and ignores the delays they
 * return. AddAudit registers this service only on platforms other than Windows.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Services.Validators;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit
{
    /// <summary>
    /// Worker to periodically expire and purge audit records
    /// </summary>
    public class AuditExpiryService : BackgroundService
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="logger">The logger instance to use.</param>
        public AuditExpiryService(IServiceProvider services, IAuditValidator validator, ILogger<AuditExpiryService> logger)
        {
            this.services = services;
            this.validator = validator;
            this.logger = logger;
        }

        #region BackgroundService
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            logger.LogInformation("Starting audit expiry service");
            try
            {
                while (!stoppingToken.IsCancellationRequested)
                {
                    var auditStatus = CheckAuditStatus();
                    if (!auditStatus.IsValid)
                    {
                        logger.WithProperty("message", auditStatus.ToString()).LogWarning("Auditing is disabled");
                        // Cancellation during this wait surfaces as OperationCanceledException and
                        // ends the loop quietly.
                        await Task.Delay(AuditValidator.RetryInterval, stoppingToken);
                    }
                    else
                    {
                        // The scope, and the expirer resolved from it, are disposed at the end of
                        // each iteration.
                        using var scope = services.CreateScope();
                        var expirer = scope.ServiceProvider.GetRequiredService<IAuditExpirer>();
                        _ = await expirer.ExpireRecordsAsync();
                        _ = await expirer.PurgeRecordsAsync();

                        var delay = TimeSpan.FromMinutes(15);
                        await Task.Delay(delay, stoppingToken);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // Any other exception is logged and ExecuteAsync returns, so no further cycles
                // run.
                logger.LogError(ex, "Unhandled exception in audit report expiry service");
            }
        }
        #endregion BackgroundService

        #region private

        /// <summary>
        /// Combines the client check against PPM, the enabled check and the end-on date check;
        /// unlike the PPM reporter, no gateway check is made here.
        /// </summary>
        private AuditValidationResult CheckAuditStatus()
        {
            DateTime endOn;
            return validator.ValidateAuditClient(out _, AuditClient.PPM)
                .AddResult(validator.ValidateIsEnabled(out _))
                .AddResult(validator.ValidateEndOnDate(out endOn));
        }

        #endregion 

        #region Fields
        private readonly IServiceProvider services;
        private readonly IAuditValidator validator;
        private readonly ILogger<AuditExpiryService> logger;
        #endregion 

    }
}
