/*
 * Adapter that ManagedPrinterMonitor and other callers use to reach local printers. Listing comes
 * from the local printer source, managed local-to-VPSX mappings and installs go through the
 * mapping source, and removal goes to the system service over IPC. Install and remove outcomes are
 * wrapped as PrinterOperationResult, so callers check success on the result rather than catching
 * exceptions.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.VSPA;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using TALMEVIO.PersonalPrint.Service.Services.VSPA;
using TALMEVIO.PersonalPrint.Service.Services;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA;
public class VspaLocalPrinterManager : IVspaLocalPrinterManager {
    private readonly ILocalPrinterSource _localPrinterSource;
    private readonly ILocalVpsxPrinterMappingSource _localVpsxPrinterMappingSource;
    private readonly ISystemServiceIpc _systemServiceIpc;
    public VspaLocalPrinterManager(ILocalPrinterSource localPrinterSource, ILocalVpsxPrinterMappingSource localVpsxPrinterMappingSource, ISystemServiceIpc systemServiceIpc) {
        _localPrinterSource = localPrinterSource;
        _localVpsxPrinterMappingSource = localVpsxPrinterMappingSource;
        _systemServiceIpc = systemServiceIpc;
    }
    public async Task<IEnumerable<LocalPrinter>> GetLocalPrintersAsync() {
        var printers = await _localPrinterSource.GetLocalPrintersAsync();
        return printers;
    }
    public async Task<IEnumerable<LocalVpsxPrinterMapping>> GetManagedPrintersAsync() {
        var printers = await _localVpsxPrinterMappingSource.GetLocalVpsxPrinterMappingsAsync();
        return printers;
    }
    /// <summary>
    /// Installation goes through the mapping source with the printer's URL, its default flag and
    /// false. The returned bool becomes Success or Fail, carrying both name and URL.
    /// </summary>
    public async Task<PrinterOperationResult> InstallLocalPrinterAsync(VspaMappedPrinter prtr) {
        var result = await _localVpsxPrinterMappingSource.AddPrinterAsync(prtr.Url, prtr.IsDefault, false);
        return result ? PrinterOperationResult.Success(prtr.PrinterName, prtr.Url) : PrinterOperationResult.Fail(prtr.PrinterName, prtr.Url);
    }
    /// <summary>
    /// Removal is requested from the system service rather than the mapping source. It asks not to
    /// register the change, names the current OS user as requestor and marks the request as
    /// administrator. Any exception is turned into Fail, and unlike install, the result carries
    /// only the printer name.
    /// </summary>
    public async Task<PrinterOperationResult> RemoveLocalPrinterAsync(string printer, string url) {
        try {
            var result = await _systemServiceIpc.UninstallPrinterAsync(new ManagedPrinterInstall {
                VpsxIppUrl = url,
                DoNotRegister = true,
                Requestor = Environment.UserName,
                IsAdministrator = true
            });
            return result.IsSuccessful ? PrinterOperationResult.Success(printer) : PrinterOperationResult.Fail(printer);
        } catch (Exception) {
            return PrinterOperationResult.Fail(printer);
        }
    }
    /// <summary>
    /// Runs the lookup on the thread pool over the supplied mappings. The local name must match
    /// exactly, case-sensitive, and the first match wins. No match yields an empty string rather
    /// than null, so callers should test for empty.
    /// </summary>
    public Task<string> GetManagedPrinterUrlAsync(IEnumerable<LocalVpsxPrinterMapping> printers, string localName) => Task.Run(() => {
        var printer = printers.FirstOrDefault(p => p.LocalPrinterName.Equals(localName));
        if (printer == null) {
            return string.Empty;
        }

        return printer.VpsxIppUrl;
    });
}
