/*
 * Asks the gateway for the CUPS install details of one printer on Linux and macOS and turns every
 * failure into a PrinterAddException. The printer name is cut from the IPP URL and sent with
 * InstallUtils' CUPS options through the gateway client that the shared partial of this class
 * stores. A null reply or a reply with no driver is rejected before the model is returned. Callers
 * therefore only have to handle PrinterAddException and read its error type.
 */
using TALMEVIO.Gateway.API.Client.PrintServer;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using System.Net;
using System.Net.Http;
using System.Runtime.Versioning;


namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;


// This is one partial class
// Containing methods that are only compatible with Mac and Linux

public partial class GatewayPrinterInstallInfoSource : IPrinterInstallInfoSource
{
    [SupportedOSPlatform("linux")]
    [SupportedOSPlatform("osx")]
    public async Task<PrinterCupsInstallInfo> GetPrinterCupsInstallInfoAsync(string ippUrl, CancellationToken cancellationToken = default)
    {
        try
        {
            // The printer name sent to the gateway is whatever SubstringAfterLast('/') returns for
            // the IPP URL, so only the text after the last slash is used.
            var printerName = ippUrl.SubstringAfterLast('/');
            var info = await _client.GetPrinterCupsInstallInfoAsync(printerName, InstallUtils.GetCupsInstallOptions(), cancellationToken);
            // A null reply from the gateway counts as an unknown printer rather than a service
            // failure.
            if (info is not { } model)
            {
                throw new PrinterAddException(PrinterAddErrorType.PrinterNotFound, "No matching printer found");
            }
            if (model.IsNoDriverDefined)
            {
                throw new PrinterAddException(PrinterAddErrorType.NoDriverDefined, "No driver defined for the printer and current platform");
            }
            return model;
        }
        catch (PrinterAddException)
        {
            // The error is rethrown unchanged so the typed errors raised in the try block keep
            // their type and are not turned into ServiceNotAvailable by the general handler below.
            throw;
        }
        catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
        {
            // A gateway 404 means the printer is unknown, as on the Windows path.
            throw new PrinterAddException(PrinterAddErrorType.PrinterNotFound, "No matching printer found", ex);
        }
        catch (Exception ex)
        {
            // Any other failure is reported as ServiceNotAvailable.
            throw new PrinterAddException(PrinterAddErrorType.ServiceNotAvailable, "Failed to retrieve printer install info", ex);
        }
    }
}
