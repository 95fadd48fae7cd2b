/*
 * System API over IPrinterRepository for managed printers. Clients can list printers, optionally
 * limited to managed ones, and fetch one by VPSX IPP URI, by local IPP URI, or by bucket and name.
 * Add/update and delete take a ManagedPrinter body. Every lookup ends in a ManagedPrinterId: URI
 * forms are parsed by ManagedPrinterId and rejected with 400 when parsing fails, and a lookup that
 * finds nothing returns 404. Results are serialized with Json().
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

[Area("system")]
[Route("api/[area]/[controller]")]
[Authorize(Policy = "defaultPolicy")]
[ApiController]
public class PrinterController : Controller
{
    private readonly IPrinterRepository _printerRepository;
    private readonly ILogger<PrinterController> _logger;


    public PrinterController(IPrinterRepository printerRepository, ILogger<PrinterController> logger)
    {
        _printerRepository = printerRepository ?? throw new ArgumentNullException(nameof(printerRepository));
        _logger = logger;
    }


    /// <summary>
    /// GET api/system/printer; onlyManaged=true keeps only printers whose IsManaged flag is set.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetAllAsync([FromQuery] bool onlyManaged = false)
    {
        _logger.WithProperty("onlyManaged", onlyManaged)
               .LogDebug("Received request for all printers");
        var printers = await _printerRepository.GetAllAsync();
        var result = printers;
        if (onlyManaged)
        {
            // Where is lazy, so the Count() in the log call and the JSON serialization each
            // enumerate the filtered sequence.
            result = printers.Where(p => p.IsManaged);
        }

        _logger.WithProperty("count", result.Count()).LogDebug("Returning matching printers");

        return Json(result);
    }

    /// <summary>
    /// The template matches one path segment starting with the literal text "vpsxuri=", for example
    /// .../printer/vpsxuri=&lt;encoded uri&gt;, so it does not clash with the two-segment
    /// {bucket}/{name} route.
    /// </summary>
    [HttpGet("vpsxuri={vpsxuri}")]
    public async Task<IActionResult> GetByVpsxUriAsync(string vpsxuri)
    {
        _logger.WithProperty("vpsxuri", vpsxuri).LogDebug("Received request for printer by VPSX IPP URI");
        // If the URI cannot be turned into a ManagedPrinterId, the request gets 400 without a
        // repository call.
        if (ManagedPrinterId.TryCreateFromVpsxUri(vpsxuri, out ManagedPrinterId? id) is false)
        {
            _logger.LogWarning("Invalid VPSX IPP URI in printer request");
            return BadRequest("Invalid VPSX URI");
        }

        var printer = await _printerRepository.GetByIdAsync(id);
        if (printer is not null)
        {
            return Json(printer);
        }

        return NotFound();
    }

    [HttpGet("localuri={localuri}")]
    public async Task<IActionResult> GetByLocalUriAsync(string localuri)
    {
        // Same flow as the VPSX lookup, but the id is parsed from the Personal Print Manager's
        // local IPP URI.
        _logger.WithProperty("localuri", localuri).LogDebug("Received request for printer by Personal Print Manager IPP URI");
        if (ManagedPrinterId.TryCreateFromLocalUri(localuri, out ManagedPrinterId? id) is false)
        {
            _logger.LogWarning("Invalid Personal Print Manager IPP URI in printer request");
            return BadRequest("Invalid local URI");
        }

        var printer = await _printerRepository.GetByIdAsync(id);
        if (printer is not null)
        {
            return Json(printer);
        }

        return NotFound();
    }

    [HttpGet("{bucket}/{name}")]
    public async Task<IActionResult> GetByIdAsync(string bucket, string name)
    {
        _logger.WithProperty("bucket", bucket)
               .WithProperty("name", name)
               .LogDebug("Received request for printer by Personal Print Manager ID (bucket+name)");
        // Both parts of the id must be non-empty before a ManagedPrinterId is built from them.
        if (string.IsNullOrEmpty(bucket) || string.IsNullOrEmpty(name))
        {
            _logger.LogWarning("Invalid Personal Print Manager ID in printer request");
            return BadRequest("Invalid printer ID");
        }

        var printer = await _printerRepository.GetByIdAsync(new ManagedPrinterId(bucket, name));
        if (printer is not null)
        {
            return Json(printer);
        }

        return NotFound();
    }

    [HttpPost]
    public async Task<IActionResult> PostAsync([FromBody] ManagedPrinter printer)
    {
        // A null body, a null Id or an empty bucket or printer name is rejected before anything is
        // logged or stored.
        if (printer?.Id is null || string.IsNullOrEmpty(printer.Id.Bucket) || string.IsNullOrEmpty(printer.Id.PrinterName))
        {
            return BadRequest("Invalid printer ID");
        }

        _logger.WithProperty("printer", printer.Id.ToString()).LogDebug("Received printer add/update");
        // Add and update share one call; the repository decides between them by id, and its result
        // is returned as JSON.
        var result = await _printerRepository.AddOrUpdateAsync(printer);
        return Json(result);
    }

    [HttpDelete]
    public async Task<IActionResult> DeleteAsync([FromBody] ManagedPrinter printer)
    {
        if (printer?.Id is null || string.IsNullOrEmpty(printer.Id.Bucket) || string.IsNullOrEmpty(printer.Id.PrinterName))
        {
            return BadRequest("Invalid printer ID");
        }

        _logger.WithProperty("printer", printer.Id.ToString()).LogDebug("Received printer delete");
        var deleted = await _printerRepository.DeleteAsync(printer, false);
        // A null result from the repository means no printer matched, which maps to 404.
        if (deleted is null)
        {
            _logger.LogWarning("No matching printer found for printer delete");
            return NotFound();
        }

        return Json(deleted);
    }
}
