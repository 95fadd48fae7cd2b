using System.Runtime.Versioning;
using System.Threading.Tasks;

using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Pre-install handler for CUPS-based printers.
/// </summary>
[SupportedOSPlatform("linux")]
[SupportedOSPlatform("osx")]
public class CupsPrinterPreInstaller : IPrinterPreInstaller
{
    /// <inheritdoc />
    public Task<ManagedPrinterPreInstall> PreInstallPrinterAsync(ManagedPrinterPreInstall preInstall)
    {
        // No preinstall steps needed for CUPS-based installs
        return Task.FromResult(preInstall);
    }
}
