/*
 * System API that accepts a printer pre-install request with a VPSX IPP URL and a local printer
 * name and hands it to IPrinterPreInstaller. The URL and the name must be present, and the URL
 * must be absolute. Each failed check is logged and returned as 400 before the pre-installer is
 * called. The pre-installer's result is returned as JSON.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

[Area("system")]
[Route("api/[area]/[controller]")]
[Authorize(Policy = "defaultPolicy")]
[ApiController]
public class PrinterPreInstallController : Controller
{
    private readonly IPrinterPreInstaller _postInstaller;
    private readonly ILogger<PrinterPreInstallController> _logger;

    public PrinterPreInstallController(IPrinterPreInstaller postInstaller, ILogger<PrinterPreInstallController> logger)
    {
        _postInstaller = postInstaller ?? throw new ArgumentNullException(nameof(postInstaller));
        _logger = logger;
    }

    [HttpPost]
    public async Task<IActionResult> PostAsync([FromBody] ManagedPrinterPreInstall preInstall)
    {
        _logger.WithProperty("ippUrl", preInstall?.VpsxIppUrl)
               .WithProperty("localPrinterName", preInstall?.LocalPrinterName)
               .WithProperty("pullSvcPort", preInstall?.PullSvcPort)
               .LogDebug("Received printer pre-install request");
        // A null body fails here too, so the later checks can dereference preInstall safely.
        if (string.IsNullOrEmpty(preInstall?.VpsxIppUrl))
        {
            _logger.LogWarning("No VPSX IPP URL specified in printer pre-install request");
            return BadRequest("No VPSX IPP URL specified");
        }

        if (string.IsNullOrEmpty(preInstall.LocalPrinterName))
        {
            _logger.LogWarning("No local printer name specified in printer pre-install request");
            return BadRequest("No local printer name specified");
        }

        // Existence checks run before the URL parse, so a missing name is reported even when the
        // URL is also malformed.
        if (Uri.TryCreate(preInstall.VpsxIppUrl, UriKind.Absolute, out var ippUri) is false)
        {
            _logger.LogWarning("Invalid VPSX IPP URL specified in printer pre-install request");
            return BadRequest("Invalid VPSX IPP URL specified");
        }

        // Unlike PrinterInstallController, the URL's printer name is not upper-cased before it is
        // passed on.
        var result = await _postInstaller.PreInstallPrinterAsync(preInstall);
        return Json(result);
    }
}
