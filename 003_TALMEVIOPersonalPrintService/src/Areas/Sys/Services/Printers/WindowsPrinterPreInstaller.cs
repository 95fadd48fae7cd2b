/*
 * Handles a printer pre-install request in two steps. First the managed printer creator builds a
 * printer from the request's IPP URL, local name and pull-service port; only if that succeeds is
 * the printer saved to the printer repository. Both steps write into the same request object,
 * which is returned whether the steps succeed or fail. On success it carries the printer; on
 * failure the printer is cleared and an error type is recorded.
 */
using System.Runtime.Versioning;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

[SupportedOSPlatform("windows")]
public class WindowsPrinterPreInstaller : IPrinterPreInstaller
{
  private readonly ILogger<WindowsPrinterPreInstaller> _logger;
  private readonly IManagedPrinterCreator _managedPrinterCreator;
  private readonly IPrinterRepository _printerRepository;

  public WindowsPrinterPreInstaller(
    ILogger<WindowsPrinterPreInstaller> logger,
    IManagedPrinterCreator managedPrinterCreator,
    IPrinterRepository printerRepository
  )
  {
    _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    _managedPrinterCreator = managedPrinterCreator ?? throw new ArgumentNullException(nameof(managedPrinterCreator));
    _printerRepository = printerRepository ?? throw new ArgumentNullException(nameof(printerRepository));
  }

  public async Task<ManagedPrinterPreInstall> PreInstallPrinterAsync(ManagedPrinterPreInstall preInstall)
  {
    using var logScope = _logger.WithProperty("ippUrl", preInstall.VpsxIppUrl)
      .WithProperty("localPrinterName", preInstall.LocalPrinterName)
      .BeginScope();

    _logger.LogInformation("Processing printer pre-install request");

    // Retrieve printer info from VPSX
    var success = await RetrievePrinterInfoAsync(preInstall);
    // The repository save runs only when the creator succeeded, so AddManagedPrinterAsync can rely
    // on Printer being set.
    if (success)
    {
      // Save info to the Service repo
      success = await AddManagedPrinterAsync(preInstall);
    }

    if (success)
    {
      _logger.LogInformation("Printer pre-install completed");
      return preInstall;
    }

    // Clearing Printer means a failed result never carries a printer that was built but not saved.
    // An error still at NotSpecified becomes Unknown, so every failed result leaves here with an
    // error other than NotSpecified.
    preInstall.Printer = null;
    if (preInstall.Error == PrinterAddErrorType.NotSpecified)
      preInstall.Error = PrinterAddErrorType.Unknown;

    _logger.LogError("Printer pre-install failed");

    return preInstall;
  }

  private async Task<bool> RetrievePrinterInfoAsync(ManagedPrinterPreInstall preInstall)
  {
    // Get VPSX printer info
    var result = await _managedPrinterCreator.CreateManagedPrinter(
      preInstall.VpsxIppUrl,
      preInstall.LocalPrinterName,
      preInstall.PullSvcPort,
      "new");

    if (result.IsSuccess)
    {
      preInstall.Printer = result.Printer;
      return true;
    }
    else
    {
      // The creator's error type is copied onto the request so the caller can see why creation
      // failed; PreInstallPrinterAsync replaces it only if it is NotSpecified.
      preInstall.Error = result.ErrorType;
      _logger.WithProperty("errorType", result.ErrorType)
        .WithProperty("errorDescription", result.ErrorDescription)
        .LogError("Failed to create managed printer object");
      return false;
    }
  }

  private async Task<bool> AddManagedPrinterAsync(ManagedPrinterPreInstall preInstall)
  {
    // The null-forgiving operator holds because this method runs only after
    // RetrievePrinterInfoAsync returned true, which sets Printer.
    using var logScope = _logger.WithProperty("printer", preInstall.Printer!.Id.ToString()).BeginScope();

    try
    {
      _logger.LogInformation("Saving managed printer");
      await _printerRepository.AddOrUpdateAsync(preInstall.Printer);
      _logger.LogInformation("Managed printer saved");
      return true;
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Failed to save managed printer");
      preInstall.Error = PrinterAddErrorType.RequestFailed;
      return false;
    }
  }
}
