using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

/// <summary>
/// Handles requests for DSR printer data.
/// </summary>
[Area("system")]
[Route("api/[area]/[controller]")]
[Authorize(Policy = "defaultPolicy")]
[ApiController]
public class DsrPrinterController : Controller
{
    private readonly IDsrPrinterRepository _dsrPrinterRepository;
    private readonly ILogger<DsrPrinterController> _logger;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="DsrPrinterController"/> class.
    /// </summary>
    /// <param name="dsrPrinterRepository">Repository for DSR printers.</param>
    /// <param name="logger">Logger for the controller.</param>
    public DsrPrinterController(IDsrPrinterRepository dsrPrinterRepository, ILogger<DsrPrinterController> logger)
    {
        _dsrPrinterRepository = dsrPrinterRepository;
        _logger = logger;
    }
    
    /// <summary>
    /// Gets the list of DSR printers.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetAllAsync()
    {
        _logger.LogTrace("Received request for all DSR printers");
        // The list is returned as the repository gives it, with no filtering or ordering.
        var printers = await _dsrPrinterRepository.GetAllAsync();
        // Count() walks the sequence here, and Json walks it again when the response is written.
        _logger.WithProperty("count", printers.Count()).LogTrace("Returning DSR printers");
        return Json(printers);
    }
}
