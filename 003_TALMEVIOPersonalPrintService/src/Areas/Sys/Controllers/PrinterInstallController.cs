/*
 * System API that installs, uninstalls and cleans up managed printers identified by a VPSX IPP
 * URL, and removes local printers. Each action checks its body and answers 400 on a missing or
 * non-absolute URL. Uninstall and cleanup also require a requestor. The checked request goes to
 * IPrinterInstaller or IPrinterUninstaller, and their result comes back as JSON. Install
 * upper-cases the printer name at the end of the URL. Uninstall and cleanup make the same call and
 * differ only in whether the local printer is removed too.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

[Area("system")]
[Route("api/[area]/[controller]")]
[Authorize(Policy = "defaultPolicy")]
[ApiController]
public class PrinterInstallController : Controller
{
    private readonly IPrinterInstaller _installer;
    private readonly IPrinterUninstaller _uninstaller;
    private readonly ILogger<PrinterInstallController> _logger;

    public PrinterInstallController(IPrinterInstaller installer, IPrinterUninstaller uninstaller, ILogger<PrinterInstallController> logger)
    {
        _installer = installer ?? throw new ArgumentNullException(nameof(installer));
        _uninstaller = uninstaller;
        _logger = logger;
    }

    [HttpPost]
    public async Task<IActionResult> PostAsync([FromBody] ManagedPrinterInstall install)
    {
        _logger.WithProperty("ippUrl", install?.VpsxIppUrl)
               .WithProperty("requestor", install?.Requestor)
               .WithProperty("isAdministrator", install?.IsAdministrator)
               .LogDebug("Received printer install request");
        // Null body and empty URL both hit this check, so later lines can dereference install.
        if (string.IsNullOrEmpty(install?.VpsxIppUrl))
        {
            _logger.LogWarning("Missing VPSX IPP URL in printer install request");
            return BadRequest("No VPSX IPP URL specified");
        }

        // Only absolute URLs pass; the parsed Uri itself is not used afterwards.
        if (Uri.TryCreate(install.VpsxIppUrl, UriKind.Absolute, out var ippUri) is false)
        {
            _logger.LogWarning("Invalid VPSX IPP URL in printer install request");
            return BadRequest("Invalid VPSX IPP URL specified");
        }

        // Upper-cases the text after the last slash, for example ".../bucket/prn1" becomes
        // ".../bucket/PRN1"; with a trailing slash that text is empty and the URL is unchanged.
        var lastSlashIndex = install.VpsxIppUrl.LastIndexOfAny(['/']);
        if (lastSlashIndex != -1)
        {
            var printerName = install.VpsxIppUrl.Substring(lastSlashIndex + 1).ToUpperInvariant();
            install.VpsxIppUrl = install.VpsxIppUrl[..(lastSlashIndex + 1)] + printerName;
        }

        var result = await _installer.InstallPrinterAsync(install);
        return Json(result);
    }

    [HttpDelete]
    public async Task<IActionResult> DeleteAsync([FromBody] ManagedPrinterInstall install)
    {
        _logger.WithProperty("ippUrl", install?.VpsxIppUrl)
               .WithProperty("requestor", install?.Requestor)
               .WithProperty("isAdministrator", install?.IsAdministrator)
               .LogDebug("Received printer uninstall request");
        // Unlike install, uninstall also requires a requestor, and the URL is passed on without
        // upper-casing the printer name.
        if (string.IsNullOrEmpty(install?.VpsxIppUrl))
        {
            return BadRequest("No VPSX IPP URL specified");
        }

        if (string.IsNullOrEmpty(install.Requestor))
        {
            return BadRequest("No Requestor specified");
        }

        if (Uri.TryCreate(install.VpsxIppUrl, UriKind.Absolute, out var ippUri) is false)
        {
            return BadRequest("Invalid VPSX IPP URL specified");
        }

        // Passes true for removeLocal, the same parameter CleanupAsync sets to false.
        var result = await _uninstaller.UninstallPrinterAsync(install, true);
        return Json(result);
    }

    [HttpDelete("local")]
    public async Task<IActionResult> DeleteLocalAsync([FromBody] LocalPrinterChange printerToDelete)
    {
        try
        {
            // An uninstaller that does not support local removal throws NotImplementedException,
            // which is reported as HTTP 501.
            var result = await _uninstaller.UninstallLocalPrinterAsync(printerToDelete);
            return Json(result);
        }
        catch (NotImplementedException)
        {
            return StatusCode(501);
        }
    }

    [HttpDelete("cleanup")]
    public async Task<IActionResult> CleanupAsync([FromBody] ManagedPrinterInstall install)
    {
        _logger.WithProperty("ippUrl", install?.VpsxIppUrl)
               .WithProperty("requestor", install?.Requestor)
               .WithProperty("isAdministrator", install?.IsAdministrator)
               .LogDebug("Received managed printer cleanup request");
        if (string.IsNullOrEmpty(install?.VpsxIppUrl))
        {
            return BadRequest("No VPSX IPP URL specified");
        }

        if (string.IsNullOrEmpty(install.Requestor))
        {
            return BadRequest("No Requestor specified");
        }

        if (Uri.TryCreate(install.VpsxIppUrl, UriKind.Absolute, out var ippUri) is false)
        {
            return BadRequest("Invalid VPSX IPP URL specified");
        }

        // Same checks as DeleteAsync, but the local printer is left in place.
        var result = await _uninstaller.UninstallPrinterAsync(install, removeLocal: false);
        return Json(result);
    }
}
