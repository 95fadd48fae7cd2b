/*
 * Removes a managed printer in stages. The request's IPP URL becomes a printer id, the stored
 * printer is looked up, and the local OS printer is optionally deleted. Then the repository entry
 * is removed, cleanup runs and completion is announced. Platform-specific deletion and cleanup
 * come from the abstract hooks. Outcomes are reported through the Error field of the returned
 * request rather than by exceptions. A separate path deletes a local printer by name alone.
 */
using System;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using TALMEVIO.Logging.Structured;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

internal abstract class AbstractPrinterUninstaller : IPrinterUninstaller
{
    private readonly IPrinterRepository _printerRepository;
    private readonly IInstallStatusNotifier _statusNotifier;
    private readonly ILogger _logger;

    protected abstract Task PerformDeletionAsync(string localPrinterName);
    protected abstract Task<bool> PerformDeletionAsync(ManagedPrinterInstall uninstall);
    protected abstract bool PerformCleanup(ManagedPrinterInstall uninstall);

    protected AbstractPrinterUninstaller(ILogger logger, IPrinterRepository printerRepository, IInstallStatusNotifier statusNotifier)
    {
        _logger = logger;
        _printerRepository = printerRepository;
        _statusNotifier = statusNotifier;
    }

    public async Task<ManagedPrinterInstall> UninstallPrinterAsync(ManagedPrinterInstall uninstall, bool removeLocal = true)
    {
        string vpsxIppUrl = uninstall.VpsxIppUrl;
        string? requestor = uninstall.Requestor;

        using var logScope = _logger
            .WithProperty("ippUrl", vpsxIppUrl)
            .WithProperty("requestor", requestor)
            .BeginScope();

        // An unparseable URL stops before any lookup and reports RequestFailed.
        if(!ManagedPrinterId.TryCreateFromVpsxUri(vpsxIppUrl, out ManagedPrinterId? printerId))
        {
            _logger.LogError("Invalid VPSX IPP URL for printer uninstall");
            uninstall.Error = PrinterAddErrorType.RequestFailed;
            return uninstall;
        }
        var printer = await _printerRepository.GetByIdAsync(printerId);
        if(printer == null)
        {
            _logger.LogError("No matching printer found for uninstall");
            uninstall.Error = PrinterAddErrorType.PrinterNotFound;
            return uninstall;
        }
        // Printer is set before local removal because the permission check reads its Creator.
        uninstall.Printer = printer;
        using var logScopeWithPrinter = _logger
            .WithProperty("printer", printer.Id.ToString())
            .WithProperty("localPrinterName", printer.LocalName)
            .BeginScope();


        // With removeLocal false, local deletion and its permission check are skipped. A failed
        // local deletion returns early with the error it set, leaving the repository entry in
        // place.
        if (removeLocal && !await RemoveLocalPrinterInternalAsync(uninstall))
        {
            return uninstall;
        }

        // A repository delete failure is only logged; cleanup, notification and the None result
        // still follow.
        try
        {
            _logger.LogInformation("Deleting managed printer");
            await _printerRepository.DeleteAsync(printer);
            _logger.LogInformation("Managed printer deleted");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to delete managed printer");
        }
        // The cleanup result is not checked.
        PerformCleanup(uninstall);

        await _statusNotifier.NotifyUninstallCompleteAsync(uninstall);
        uninstall.Error = PrinterAddErrorType.None;
        return uninstall;
    }

    private async Task<bool> RemoveLocalPrinterInternalAsync(ManagedPrinterInstall uninstall)
    {
        // Only an administrator or the printer's creator, compared case-insensitively, may delete
        // the local printer. Anyone else gets AccessDenied.
        if (!uninstall.IsAdministrator && !uninstall.Requestor
                .Equals(uninstall.Printer.Creator, StringComparison.OrdinalIgnoreCase))
        {
            _logger.WithProperty("creator", uninstall.Printer.Creator)
                .LogError("Printer creator does not match uninstall requestor");
            uninstall.Error = PrinterAddErrorType.AccessDenied;
            return false;
        }

        try
        {
            _logger.LogInformation("Deleting local printer");
            // A false return and an exception both map to SystemApiError.
            if (!await PerformDeletionAsync(uninstall))
            {
                _logger.LogError("Printer deletion failed");
                uninstall.Error = PrinterAddErrorType.SystemApiError;
                return false;
            }

            _logger.LogInformation("Local printer deleted");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Printer deletion failed");
            uninstall.Error = PrinterAddErrorType.SystemApiError;
            return false;
        }

        return true;
    }

    public async Task<LocalPrinterChange?> UninstallLocalPrinterAsync(LocalPrinterChange printerChange)
    {
        using var logScope = _logger.WithProperty("localPrinterName", printerChange.PrinterName)
            .BeginScope();

        // No permission check applies on this path. Success or failure is reported through
        // IsRemoved and Error instead of an exception.
        try
        {
            _logger.LogInformation("Deleting local printer");
            await PerformDeletionAsync(printerChange.PrinterName);
            _logger.LogInformation("Local printer deleted");
            printerChange.IsRemoved = true;
            printerChange.Error = LocalPrinterChangeResult.None;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Printer deletion failed");
            printerChange.IsRemoved = false;
            printerChange.Error = LocalPrinterChangeResult.RequestFailed;
        }

        // HowRemoved is set whatever the outcome.
        printerChange.HowRemoved = "DeleteLocalPrinterAsAdmin";
        return printerChange;
    }
}
