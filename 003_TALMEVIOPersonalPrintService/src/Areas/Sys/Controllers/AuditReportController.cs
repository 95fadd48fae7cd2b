/*
 * Exposes a POST endpoint that starts an audit report on demand. The endpoint first runs the
 * configured validators, then looks up a reporter, then starts reporting on a background task.
 * Every path returns 200 OK with the posted report echoed back. Callers must read the report's
 * Result to learn whether the audit started or why it did not.
 */
using TALMEVIO.IPP;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Services.Validators;
using TALMEVIO.Logging.Structured;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

[Area("system")]
[Route(template: "api/[area]/[controller]")]
[Authorize(Policy = "defaultPolicy")]
[ApiController]
public class AuditReportController : Controller
{
    private readonly ILogger<AuditReportController> _logger;
    private readonly IAuditReporterLocator _reporterLocator;
    private readonly IAuditValidator _validator;

    public AuditReportController(ILogger<AuditReportController> logger,
                                   IAuditReporterLocator reporterLocator,
                                   IAuditValidator validator)
    {
        _logger          = logger;
        _reporterLocator = reporterLocator;
        _validator       = validator;
    }

    /// <summary>
    ///     Attempts to report the audit data from within the service, rather
    ///     than relying on the configured period and cycle schedule
    /// </summary>
    /// <param name="report">data intendended to identify who, and why makes the request</param>
    [HttpPost]
    public IActionResult StartAuditReport([FromBody] AuditReport report)
    {
        // The report is flagged as manual before validation, so the flag is present in every
        // response, including failures.
        report.IsManual = true;
        _logger.LogInformation("Received manual audit report request");

        // Besides returning the combined result, CheckAuditStatus writes a failure reason into
        // report.Result.
        var validationResults = CheckAuditStatus(report);
        if (!validationResults.IsValid)
        {
            _logger.WithProperty("message", validationResults.ToString())
                   .LogWarning("Unable to report audit data");

            // A failed validation still answers 200 OK; the reason is carried in report.Result,
            // not in the status code.
            return Ok(report);
        }

        // Only get a reporter if the validation above determined it to be a valid host
        var reporter = _reporterLocator.GetReporter();

        // When no reporter is available, Result keeps whatever value validation left, because this
        // branch does not set it.
        if (reporter is null)
        {
            _logger.LogWarning("Audit record reporter is unavailable");

            return Ok(report);
        }

        // Start the audit on a thread
#pragma warning disable S6966 // Awaitable method should be used
        Task.Run(() => reporter.ReportAuditDataAsync(false));
#pragma warning restore S6966 // Awaitable method should be used
        
        // The audit runs without being awaited, so this log and the response only mean the audit
        // was started, not that it finished.
        _logger.LogInformation("Manual audit report initiated");

        report.Result  = AuditReportResult.AuditReportStarted;

        return Ok(report);
    }

    /// <summary>
    /// Runs all four validators unconditionally, then picks the Result reason from the client type.
    /// </summary>
    private AuditValidationResult CheckAuditStatus(AuditReport report)
    {
        var validationResult = _validator.ValidateAuditClient(out var auditClientType,
            AuditClient.None);
        var enabledResult = _validator.ValidateIsEnabled(out _);
        var hostValidationResult = _validator.ValidateHost(out _);
        var gatewayValidationResult = _validator.ValidateGateway(out _);

        // A failed client or enabled check marks the audit disabled, and the host and gateway
        // checks are not used to choose a reason.
        if (!validationResult.IsValid || !enabledResult.IsValid)
        {
            report.Result = AuditReportResult.AuditDisabled;
        }
        else
        {
            // Client types other than Host and Gateway leave report.Result unchanged.
            switch (auditClientType)
            {
                case AuditClient.Host:

                    // hostValidationResult always overrides gatewayValidationResult if it's valid
                    gatewayValidationResult.OrResult(hostValidationResult);
                    // For a Host client, the not-configured reason is set only when neither the
                    // host check nor the merged gateway check is valid.
                    if (!hostValidationResult.IsValid && !gatewayValidationResult.IsValid)
                        report.Result = AuditReportResult.AuditHostNotConfigured;

                    break;
                case AuditClient.Gateway:
                    if (!gatewayValidationResult.IsValid)
                        report.Result = AuditReportResult.GatewayNotConfigured;

                    break;
            }
        }

        // The returned validity comes from chaining the client, enabled and gateway results. In
        // the Host case, the gateway result has already been merged with the host result.
        return validationResult.AddResult(enabledResult).AddResult(gatewayValidationResult);
    }
}
