/*
 * Starts audit reporting in a background loop through whichever reporter the locator returns. Each
 * iteration first waits for the delay from GetDelay, which also re-reads the audit settings and
 * updates the Disabled and IsImmediate flags that the rest of the loop reads. The report itself is
 * started with Task.Run and not awaited, so a slow upload never holds up the next wait.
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
    /// Worker(s) to aggregate audit records and send to the tenant
    /// </summary>
    public class AuditScheduler : BackgroundService
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="logger">The logger instance to use.</param>
        /// <param name="validator">The IValidator instance to use.</param>
        public AuditScheduler(IAuditValidator validator, IServiceProvider services, ILogger<AuditScheduler> logger)
        {
            _validator = validator;
            _services = services;
            _logger = logger;
        }
        #region Worker
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            try
            {
                bool firstDelay = true;
                while (!stoppingToken.IsCancellationRequested)
                {
                    // Waiting before the first report means nothing is sent until the settings
                    // have been checked at least once.
                    await Task.Delay(GetDelay(firstDelay), stoppingToken);
                    firstDelay = false;

                    if (!Disabled)
                    {
                        using var scope = _services.CreateScope();
                        var reporter = scope.ServiceProvider.GetRequiredService<IAuditReporterLocator>().GetReporter();
                        if (reporter is null)
                        {
                            _logger.LogWarning("Audit record reporter is unavailable");
                            continue;
                        }

                        // The report runs fire-and-forget, so its success flag and any exception
                        // are not observed here; overlapping runs of the PPM reporter are kept
                        // apart by its own in-transit claims.
                        _ = Task.Run(async () => await reporter.ReportAuditDataAsync(IsImmediate));
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unhandled exception in audit report scheduling");
            }
        }
        #endregion

        #region private
        /// <summary>
        /// True if audit reporting is currently disabled
        /// </summary>
        internal bool Disabled { get; private set; }
        /// <summary>
        /// True when reporting runs on every retry interval instead of a configured period; passed
        /// to the reporter as its immediate-mode flag.
        /// </summary>
        internal bool IsImmediate { get; private set; }

        /// <summary>
        /// returns a preferred single TimeSpan needed for the next status check
        /// </summary>
        /// <param name="firstDelay">true if this is the first delay of the service lifetime</param>
        private TimeSpan GetDelay(bool firstDelay)
        {
            AuditValidationResult status;

            //Check whether or not to disable the feature
            status = CheckAuditStatus(out var client);
            // Only the switch into the disabled state is logged; later checks while disabled
            // return the retry interval quietly.
            if (!status.IsValid)
            {
                if (!firstDelay && Disabled)
                    return AuditValidator.RetryInterval;

                Disabled = true;
                _logger.WithProperty("message", status.ToString()).LogInformation("Audit reporting is disabled");
                return AuditValidator.RetryInterval;
            }

            _validator.ValidateInterval(out var reportingInterval);
            // Immediate mode needs both a zero reporting interval and the PPM client; a zero
            // interval with any other client falls through to the one-hour minimum below.
            IsImmediate = reportingInterval == TimeSpan.Zero && client == AuditClient.PPM;

            if (IsImmediate)
            {
                Disabled = false;
                _logger.LogTrace("Audit reporting is immediate");
                return AuditValidator.RetryInterval;
            }

            // Logs once when reporting comes back from the disabled state.
            if (Disabled)
            {
                Disabled = false;
                _logger.LogInformation("Audit reporting is enabled");
            }

            if (reportingInterval < MinimumInterval)
            {
                _logger.LogWarning($"Using minimum allowed audit interval of {MinimumInterval}");
                reportingInterval = MinimumInterval;
            }

            // Random.Next excludes its upper bound, so 0 to 3598 seconds are added; a configured
            // 30 minutes is first raised to 1 hour, giving a wait between 1:00:00 and 1:59:58.
            var randomizedDelay = reportingInterval.Add(TimeSpan.FromSeconds(new Random().Next(0, MaxAdditionalRandomDelay)));
            _logger.WithProperty("configuredInterval", reportingInterval).WithProperty("randomizedDelay", randomizedDelay)
                .LogDebug("Using randomized delay between audit reporting intervals");
            return randomizedDelay;
        }

        /// <summary>
        /// Requires a valid client, the enabled flag, a valid gateway and a valid end-on date; the
        /// client found is returned for the immediate-mode decision.
        /// </summary>
        private AuditValidationResult CheckAuditStatus(out AuditClient client)
        {
            DateTime endOn;
            return _validator.ValidateAuditClient(out client, AuditClient.None)
                .AddResult(_validator.ValidateIsEnabled(out _))
                .AddResult(_validator.ValidateGateway(out _))
                .AddResult(_validator.ValidateEndOnDate(out endOn));
        }
        #endregion 

        #region Fields
        private static readonly TimeSpan MinimumInterval = TimeSpan.FromHours(1);
        private const int MaxAdditionalRandomDelay = 3599;

        private readonly IAuditValidator _validator;
        private readonly IServiceProvider _services;
        private readonly ILogger<AuditScheduler> _logger;
        #endregion
    }
}
