/*
 * System API that returns cached print policy data and printer commands as JSON. Both actions are
 * open to anonymous callers despite the class-level policy. A forceRefresh query flag is passed
 * through to IPolicyCache, which decides whether to reload. Null properties are left out of the
 * serialized output.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

[Area("system")]
[Route("api/[area]/[controller]")]
[Authorize(Policy = "defaultPolicy")]
[ApiController]
public class PolicyController : Controller
{
    private readonly ILogger<PolicyController> _logger;
    private readonly IPolicyCache _policyCache;

    public PolicyController(IPolicyCache policyCache, ILogger<PolicyController> logger)
    {
        _policyCache = policyCache ?? throw new ArgumentNullException(nameof(policyCache));
        _logger = logger;
    }

    /// <summary>
    /// [AllowAnonymous] overrides the controller's defaultPolicy authorization for this action.
    /// </summary>
    [HttpGet("data")]
    [AllowAnonymous]
    public async Task<IActionResult> GetDataAsync([FromQuery] bool forceRefresh = false)
    {
        _logger.WithProperty("forceRefresh", forceRefresh).LogDebug("Received policy data rule request");
        PolicyData policyData = await _policyCache.GetPolicyDataAsync(forceRefresh);
        // WhenWritingNull drops null-valued properties from the JSON, so clients must treat absent
        // fields as null.
        var options = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
        return Json(policyData, options);
    }

    /// <summary>
    /// Same anonymous access and null-omitting serialization as GetDataAsync, but for the printer
    /// command set.
    /// </summary>
    [HttpGet("commands")]
    [AllowAnonymous]
    public async Task<IActionResult> GetCommandsAsync([FromQuery] bool forceRefresh = false)
    {
        _logger.WithProperty("forceRefresh", forceRefresh).LogDebug("Received policy printer commands request");
        PolicyPrinterCommands commands = await _policyCache.GetPolicyCommandsAsync(forceRefresh);
        var options = new JsonSerializerOptions { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
        return Json(commands, options);
    }
}
