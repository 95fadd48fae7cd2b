/*
 * Asks the gateway for the Windows install details of one printer and turns every failure into a
 * PrinterAddException. It follows the CUPS path but also sends an install type and rejects replies
 * that forbid updates. A gateway not-found error is recognised by the error code in the response
 * body, not by the HTTP status. Any other exception is reported as ServiceNotAvailable.
 */
using TALMEVIO.Gateway.API.Client.PrintServer;
using TALMEVIO.Gateway.API.Models;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using System.Runtime.Versioning;


namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;


// This is one partial class
// Containing methods that are only compatible with Windows

public partial class GatewayPrinterInstallInfoSource : IPrinterInstallInfoSource
{
    [SupportedOSPlatform("windows")]
    public async Task<PrinterWindowsInstallInfo> GetPrinterWindowsInstallInfoAsync(string ippUrl, string installType = "new", CancellationToken cancellationToken = default)
    {
        try
        {
            // Only the part of the IPP URL after the last slash, as returned by
            // SubstringAfterLast('/'), is sent as the printer name.
            var printerName = ippUrl.SubstringAfterLast('/');
            var options = InstallUtils.GetWindowsInstallOptions();
            // The caller's install type, "new" by default, is written over the options from
            // InstallUtils before the request is sent, so it always wins over whatever those
            // options hold.
            options.InstallType = installType;
            var installInfo = await _client.GetPrinterWindowsInstallInfoAsync(printerName, options, cancellationToken);
            if (installInfo is not { } info)
            {
                throw new PrinterAddException(PrinterAddErrorType.PrinterNotFound, "No matching printer found");
            }
            if (info.IsNoDriverDefined)
            {
                throw new PrinterAddException(PrinterAddErrorType.NoDriverDefined, "No driver defined for the printer and current platform");
            }
            // This check runs only after a driver is known to exist, so a reply that has both
            // flags set is reported as NoDriverDefined.
            if (info.IsNoUpdateAllowed)
            {
                throw new PrinterAddException(PrinterAddErrorType.UpdatesNotAllowed, "No automatic printer updates allowed for printer");
            }
            return info;
        }
        catch (PrinterAddException)
        {
            // The error is rethrown so the typed errors above are not caught by the general
            // handler and relabelled as ServiceNotAvailable.
            throw;
        }
        // The gateway returns a 404 error if the printer doesn't exist
        // So we need to convert it to PrinterNotFound
        catch (HttpRequestException ex) when (ex.TryGetGatewayErrorResponse(out var errorResponse) && errorResponse?.ErrorCode == "ClientErrorNotFound")
        {
            throw new PrinterAddException(PrinterAddErrorType.PrinterNotFound, "No matching printer found", ex);
        }
        catch (Exception ex)
        {
            throw new PrinterAddException(PrinterAddErrorType.ServiceNotAvailable, "Failed to retrieve printer install info", ex);
        }
    }
}
