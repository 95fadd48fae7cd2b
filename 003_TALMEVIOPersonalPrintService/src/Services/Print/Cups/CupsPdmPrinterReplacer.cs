/*
 * Replaces CUPS destinations that point at a VPSX printer with managed printers installed through
 * the system service IPC. It first collects the local names of the managed printers and uses them
 * as an exclusion list for TryGetPossiblePdmUri. Each remaining candidate's URI is probed over IPP
 * for its "prtr-name" attribute. A printer is installed only if that probe returns a name, and the
 * CUPS destination is deleted only after the install succeeds. Failures are logged per
 * destination, so one bad destination does not stop the rest.
 */
using System.Runtime.Versioning;
using TALMEVIO.Cups;
using TALMEVIO.IPP;
using TALMEVIO.IPP.VPSX;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Cups;

[SupportedOSPlatform("linux")]
[SupportedOSPlatform("osx")]
public class CupsPdmPrinterReplacer : ICupsPdmPrinterReplacer
{
    private readonly ISystemServiceIpc _ipc;
    private readonly ICupsInterface _cupsInterface;
    private readonly ILogger<CupsPdmPrinterReplacer> _logger;

    public CupsPdmPrinterReplacer(ISystemServiceIpc ipc, ICupsInterface cupsInterface, ILogger<CupsPdmPrinterReplacer> logger)
    {
        _ipc = ipc;
        _cupsInterface = cupsInterface;
        _logger = logger;
    }

    public async Task MigrateCupsPdmPrintersAsync()
    {
        try
        {
            // Destinations whose CUPS name matches a managed printer's local name are skipped by
            // TryGetPossiblePdmUri; the set collapses duplicate local names.
            var existingNames = new HashSet<string>();
            var printers = await _ipc.GetPrintersAsync(onlyManaged: true);
            foreach (var printer in printers)
            {
                existingNames.Add(printer.LocalName);
            }

            var ippClient = new IPPClient
            {
                // general assumption since that is all VPSX printers have, 100% taken from unit tests as well...
                ValidateCertificates = false
            };
            
            var destinations = await _cupsInterface.GetDestinationsAsync();

            foreach (var dest in destinations)
            {
                if (!dest.TryGetPossiblePdmUri(existingNames, out var destUri))
                {
                    continue;
                }
                // TryGetPossiblePdmUri returns true only with a non-null URI, so the
                // null-forgiving operator holds here; the scope tags every log line of this
                // iteration and is disposed when the iteration ends.
                using var _ = _logger.WithProperty("deviceUri", destUri!.ToString())
                    .WithProperty("name", dest.Name)
                    .BeginScope();

                try
                {
                    // double check that it is is a vpsx managed printer
                    var res = await ippClient.GetPrinterAttributes(new PrinterAttributesRequest(destUri!)
                    {
                        RequestedAttributes = ["prtr-name"]
                    });
                    // A failed IPP response or an empty printer name leaves the CUPS destination
                    // untouched and moves on to the next one.
                    if (!res.IsSuccess() || string.IsNullOrEmpty(res.Printer?.Name))
                    {
                        _logger.LogWarning("Could not verify that CUPS destination is a VPSX printer");
                        continue;
                    }
                    
                    // replacing cups print queue with ppm queue
                    _logger.LogInformation("Replacing CUPS PDM printer with PPM printer");
                    var install = new ManagedPrinterInstall
                    {
                        VpsxIppUrl = destUri.ToString(),
                        Requestor = Environment.UserName,
                        IsAdministrator = true
                    };
                    // The returned object replaces the request, and IsSuccessful and Error are
                    // read from what the service sent back.
                    install = await _ipc.InstallPrinterAsync(install);
                    if (install.IsSuccessful)
                    {
                        // Deleting only after a successful install means a failed install never
                        // removes the user's existing CUPS queue.
                        await _cupsInterface.DeleteDestinationAsync(dest.Name, dest.Instance);
                    }
                    else
                    {
                        _logger.WithProperty("error", install.Error).LogWarning("Failed to replace PDM printer with a PPM printer");
                    }
                }
                catch (Exception e)
                {
                    // Catching per destination keeps the loop going over the remaining
                    // destinations.
                    _logger.LogWarning(e, "Could not replace existing PDM CUPS printer");
                }
            }
        }
        catch (Exception e)
        {
            // Failures while listing managed printers or CUPS destinations are logged here instead
            // of propagating to the caller.
            _logger.LogWarning(e, "Could not replace existing PDM CUPS printers");
        }
    }
}
