/*
 * Authorized system API that lists pending manual MFP deployments and registers one from a request
 * body. Both actions delegate to IManualDeploymentService and pass the request-aborted token, so a
 * dropped client cancels the service call.
 */
using TALMEVIO.Gateway.API.Models.MFP;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.MFP;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

[Area("system")]
[Route("api/[area]/[controller]")]
[Authorize(Policy = "defaultPolicy")]
[ApiController]
public class ManualDeploymentController : Controller
{
    private readonly IManualDeploymentService _deploymentService;

    public ManualDeploymentController(IManualDeploymentService deploymentService)
    {
        _deploymentService = deploymentService;
    }

    [HttpGet("pending")]
    public async Task<IActionResult> GetPendingAsync()
    {
        var result = await _deploymentService.GetPendingManualDeploymentsAsync(HttpContext.RequestAborted);
        return Ok(result);
    }

    [HttpPost("register")]
    public async Task<IActionResult> RegisterAsync([FromBody] MfpManualRegistrationRequest request)
    {
        var result = await _deploymentService.RegisterAsync(request, HttpContext.RequestAborted);
        return Ok(result);
    }
}
