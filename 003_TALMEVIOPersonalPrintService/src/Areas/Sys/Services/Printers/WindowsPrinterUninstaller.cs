/*
 * Supplies the Windows-specific steps the base uninstaller calls. A local printer is deleted
 * through the Win32 print API, and a managed printer through the driver utility executor, keyed by
 * its IPP URL. Cleanup removes the printer's subkey under the Managed Printers registry key and
 * reports the outcome as a bool instead of throwing.
 */
using System.Runtime.Versioning;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.Win32;
using TALMEVIO.Win32.Print;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

[SupportedOSPlatform("windows")]
internal class WindowsPrinterUninstaller : AbstractPrinterUninstaller
{
  private const AccessMask DesiredAccessMask = AccessMask.PrinterAllAccess;

  private readonly IDrvUtilityExecutor _executor;

  public WindowsPrinterUninstaller(
    ILogger<WindowsPrinterUninstaller> logger,
    IPrinterRepository printerRepository,
    IInstallStatusNotifier statusNotifier,
    IDrvUtilityExecutor executor
  )
    : base(logger, printerRepository, statusNotifier)
  {
    _executor = executor;
  }

  protected override Task PerformDeletionAsync(string localPrinterName)
  {
    // The printer is opened with full printer access, and the using block releases the handle
    // after Delete.
    using var printer = new Printer(localPrinterName, DesiredAccessMask);
    printer.Delete();
    return Task.CompletedTask;
  }

  protected override async Task<bool> PerformDeletionAsync(ManagedPrinterInstall uninstall)
  {
    var result = await _executor.DeletePrinterAsync(
      uninstall.VpsxIppUrl,
      new() { DoNotSave = uninstall.DoNotRegister },
      default);
    // Only a zero result from the executor counts as success; any other value is reported as a
    // failed deletion.
    return result == 0;
  }

  protected override bool PerformCleanup(ManagedPrinterInstall uninstall)
  {
    try
    {
      // The key must be writable for DeleteSubKeyTree to remove the printer's subkey.
      using var regKey = GetManagedPrintersKey(writeable: true);

      regKey.DeleteSubKeyTree(uninstall.VpsxIppUrl);

      return true;
    }
    catch (Exception)
    {
      return false;
    }
  }

  private static Microsoft.Win32.RegistryKey GetManagedPrintersKey(bool writeable)
  {
    const string keyPath =
      @"Software\Example Software, Inc.\VPSX Printer Driver Management\Managed Printers";
    // OpenSubKey returns null when the key is absent, in which case the key is created, so callers
    // receive an open key.
    return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath, writeable)
      ?? Microsoft.Win32.Registry.LocalMachine.CreateSubKey(keyPath, writeable);
  }
}
