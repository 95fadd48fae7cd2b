/*
 * Accepts audit records posted by the PPM user agent and stores them through the record
 * repository. When the configured reporting interval is zero, it also forwards each record to the
 * Gateway at once on a background task. If auditing is switched off by configuration, it still
 * answers Successful = true without storing anything. A failed store, an unusable Gateway or a
 * missing PPM reporter answer Successful = false, and every outcome is returned with HTTP 200.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Services.Validators;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TALMEVIO.Gateway.API.Models.Audit;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

/// <summary>
/// Handles audit submission requests.
/// </summary>
[Area("system")]
[Route("api/[area]/[controller]")]
[Authorize(Policy = "defaultPolicy")]
[ApiController]
public class AuditSubmitController : Controller
{
    private readonly IAuditValidator _validator;
    private readonly IAuditReporterLocator _reporterLocator;
    private readonly IAuditRecordRepository _recordRepository;
    private readonly ILogger<AuditSubmitController> _logger;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="AuditSubmitController"/> class.
    /// </summary>
    /// <param name="validator">Validator for audit operations.</param>
    /// <param name="reporterLocator">Locator for audit data reporters.</param>
    /// <param name="recordRepository">Repository for audit records.</param>
    /// <param name="logger">Logger for the controller.</param>
    public AuditSubmitController(IAuditValidator validator, IAuditReporterLocator reporterLocator, IAuditRecordRepository recordRepository, ILogger<AuditSubmitController> logger)
    {
        _validator = validator;
        _reporterLocator = reporterLocator;
        _recordRepository = recordRepository;
        _logger = logger;
    }

    /// <summary>
    /// Stores audit records sent from the Personal Print Management user agent.
    /// </summary>
    /// <param name="record">The audit record to store.</param>
    [HttpPost]
    public async Task<IActionResult> StoreAuditRecordAsync([FromBody] AuditRecord record)
    {
        _logger.LogTrace("Received request to store audit record");
        
        // The client, enabled and end-date checks run before anything else, so nothing is stored
        // when their combined result is not valid.
        var validationResult = CheckAuditStatus();
        if (!validationResult.IsValid)
        {
            _logger.WithProperty("message", validationResult.ToString()).LogTrace("Ignoring audit record request due to configuration");
            // The caller receives Successful = true here even though the record was neither stored
            // nor reported.
            return Ok(new AuditRecordSubmitResult { Successful = true });
        }

        var storedRecord = await _recordRepository.AddOrUpdateAsync(record);
        // A null from the repository is the only store failure this method checks for.
        if (storedRecord == null)
        {
            return Ok(new AuditRecordSubmitResult { Successful = false });
        }

        _validator.ValidateInterval(out var interval);
        // A zero interval means immediate reporting. With any other interval the record is only
        // stored, and this method starts no report.
        if (interval.Ticks == 0)
        {
            var brokerValidation = _validator.ValidateGateway(out var _);
            if (!brokerValidation.IsValid)
            {
                _logger.WithProperty("message", brokerValidation.ToString()).LogWarning("Gateway is unavailable for record reporting");
                return Ok(new AuditRecordSubmitResult { Successful = false });
            }
            
            _logger.LogTrace("Reporting audit record to Gateway");
            var reporter = _reporterLocator.GetReporter();
            // The reporter must exist and belong to the PPM client. Otherwise the answer is
            // Successful = false, although the record is already stored.
            if (reporter == null || reporter.Client != AuditClient.PPM)
            {
                _logger.LogWarning("Audit record reporter is unavailable");
                return Ok(new AuditRecordSubmitResult { Successful = false });
            }
            
            // The report is not awaited, so the response does not wait for the Gateway, and the
            // returned task and its result are discarded.
            _ = Task.Run(async () =>
            {
                return await reporter.ReportAuditRecordImmediateAsync(record);
            });
        }
        
          return Ok(new AuditRecordSubmitResult { Successful = true });
    }

    private AuditValidationResult CheckAuditStatus()
    {
        // Chains the PPM client check, the enabled check and the end-date check into one result
        // through AddResult, and discards their out values.
        return _validator
            .ValidateAuditClient(out var _, AuditClient.PPM)
            .AddResult(_validator.ValidateIsEnabled(out _))
            .AddResult(_validator.ValidateEndOnDate(out var _));
    }
}
