using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Broker;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TALMEVIO.Gateway.API.Models.Remote;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

/// <summary>
/// Handles requests for broker data to the Personal Print Client.
/// </summary>
[Area("system")]
[Route("api/[area]/[controller]")]
[Authorize(Policy = "defaultPolicy")]
[ApiController]
public class BrokerController : Controller
{
    private readonly IGatewayBrokerService _brokerService;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="BrokerController"/> class.
    /// </summary>
    /// <param name="brokerService">Service for broker operations.</param>
    public BrokerController(IGatewayBrokerService brokerService)
    {
        _brokerService = brokerService;
    }
    
    /// <summary>
    /// Gets the broker status.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetBrokerStatusAsync()
    {
        // Aborting the HTTP request also cancels the status check.
        var status = await _brokerService.CheckBrokerStatusAsync(HttpContext.RequestAborted);
        // A null status still produces an object with empty DeviceId and Requester, so the
        // response body is never null.
        return Json(status ?? new PpmBroker
        {
            DeviceId = string.Empty,
            Requester = string.Empty,
        });
    }
}
