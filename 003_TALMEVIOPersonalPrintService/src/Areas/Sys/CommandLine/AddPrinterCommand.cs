/*
 * Registers an "add-printer" subcommand that takes a printer URI, a local printer name and an
 * optional pull service port, and asks the system service over IPC to register that printer as
 * managed. ExecuteAsync builds a client host and opens a logging scope carrying all three inputs.
 * It then validates the arguments before any IPC, so bad input returns 1 without contacting the
 * service. Once the service is reachable, the printer's short name is checked against
 * whitelist.txt and blacklist.txt under the base path. A rejected printer exits with 0 without
 * being registered, and validation, service or registration failures exit with 1.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.CommandLineUtils;
using TALMEVIO.CommandLine;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.Security;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.Logging.Structured;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.CommandLine;

public static class AddPrinterCommand
{
    /// <summary>
    /// Uses plain Command rather than AdministratorCommand, so this subcommand is defined whether
    /// or not the process is elevated. The trailing false means unrecognized arguments stop parsing
    /// instead of throwing. The app is returned for chaining.
    /// </summary>
    public static CommandLineApplication<LocalCommandLineContext> AddAddPrinterCommand(this CommandLineApplication<LocalCommandLineContext> app)
    {
        app.Command("add-printer", cmd =>
        {
            cmd.Description = "Receives notifications from PDM when a VPSX managed printer is being installed or updated.";
            cmd.HelpOption(app.Context.HelpOptionTemplate);
            var ippUriArg = cmd.Argument("uri", "The VPSX IPP URL of the printer being installed.");
            var nameArg = cmd.Argument("name", "The local name of the printer being installed.");
            var pullSvcPort = cmd.Option("--pullsvcport", "The port that should be used for printers that must print to the VPSX Pull Service for Direct Secure Release"
                                        , CommandOptionType.SingleValue);
            cmd.OnExecute(async () =>
            {
                // Arguments are declared uri first and name second, but ExecuteAsync takes name
                // before uri. Omitted arguments arrive as null and are rejected inside
                // ExecuteAsync.
                return await ExecuteAsync(app, nameArg.Value, ippUriArg.Value, pullSvcPort.Value());
            });
        }, false);
        return app;
    }

    private static async Task<int> ExecuteAsync(CommandLineApplication<LocalCommandLineContext> app, string printerName, string ippUri, string? pullSvcPortStr)
    {
        // We need to decode the printer name because Windows gives us a URL-encoded name, we need it to be real before we pass it to the service
        printerName = System.Net.WebUtility.UrlDecode(printerName);

        var host = app.Context.SystemServiceClientHostBuilder.Build();
        var logger = host.Services.GetService<ILogger<ISystemServiceIpc>>()!;

        using var scope = 
            logger.WithProperty("uri", ippUri)
                  .WithProperty("name", printerName)
                  .WithProperty("pullsvcport", pullSvcPortStr)
                  .BeginScope();

        logger.LogInformation("Executing 'system add-printer' command");

        if (string.IsNullOrEmpty(ippUri))
        {
            logger.LogError("Missing required 'uri' argument");
            app.ShowHelp("add-printer");
            return 1;
        }
        if (!Uri.TryCreate(ippUri, UriKind.Absolute, out _))
        {
            logger.LogError("Invalid 'uri' value");
            app.ShowHelp("add-printer");
            return 1;
        }
        if (string.IsNullOrEmpty(printerName))
        {
            logger.LogError("Missing required 'name' argument");
            app.ShowHelp("add-printer");
            return 1;
        }

        // This default is used when --pullsvcport is absent or empty. A given value must parse and
        // fall in 1025–65535: "9100" is accepted, while "80" or "abc" exits with 1.
        int pullSvcPort = 7631;

        if (!string.IsNullOrEmpty(pullSvcPortStr))
        {
            if (!int.TryParse(pullSvcPortStr, out pullSvcPort) || pullSvcPort < 1025 || pullSvcPort > 65535)
            {
                logger.LogError("Invalid --pullsvcport");
                logger.LogError("Must be an integer between 1025 and 65535");
                app.ShowHelp("add-printer");
                return 1;
            }
        }

        var systemService = host.Services.GetService<ISystemServiceIpc>();

        if (systemService == null)
        {
            return 1;
        }

        // Waiting for the service comes before the filter check, so even a printer that ends up
        // skipped needs the service to be reachable.
        if (!await systemService.WaitForSystemServiceAsync(logger: logger))
        {
            return 1;
        }

        try
        {
            // The filter matches on the short VPSX name, not the full local name.
            string vpsxPrinter = GetVpsxPrinterName(printerName);

            var filter = new WildcardFilter(
                Path.Combine(app.Context.BasePath,  "whitelist.txt"),
                Path.Combine(app.Context.BasePath,  "blacklist.txt")
            );

            // The callback routes the filter's own decision messages into this command's log
            // scope.
            bool isAccepted = await filter.IsAcceptable(vpsxPrinter, msg =>
            {
                logger.LogInformation(msg);
            });

            if (isAccepted == false)
            {
                logger.LogInformation($"'{vpsxPrinter}' will not be registered as a managed printer");
                // A filtered-out printer is an expected outcome, so it returns 0 rather than a
                // failure code.
                return 0;
            }

        logger.LogInformation($"Performing post-install managed printer registration - PRINTER({printerName})");

            var request = new ManagedPrinterPreInstall
            {
                LocalPrinterName = printerName,
                VpsxIppUrl = ippUri,
                PullSvcPort = pullSvcPort
            };

            // The exit code depends only on response.IsSuccessful, and response.Error is logged on
            // failure.
            var response = await systemService.PreInstallPrinterAsync(request);

            if (response.IsSuccessful)
            {
                logger.LogInformation($"Post-install managed printer registration completed successfully - PRINTER({printerName})");
                return 0;
            }
            else
            {
                logger.LogError($"Post-install managed printer registration failed - PRINTER({printerName}) ERROR({response.Error})");
                return 1;
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, $"Failed to perform post-install managed printer registration - PRINTER({printerName})");
            return 1;
        }
    }

    /// <summary>
    /// Extracts the printer name the VPSX ecosystem knows it by from
    /// the printer name on the current computer.
    /// </summary>
    private static string GetVpsxPrinterName(string localPrinterName)
    {
        // Given what we know about NovaPDM printer naming, we take everything up
        // until the first ' ' as the VPSX printer name.
        int firstSpaceIndex = localPrinterName.IndexOf(' ');
        // A space wins over slashes, so "\\srv\PRN 01" gives "\\srv\PRN", and "PRN01 on srv" gives
        // "PRN01".
        if (firstSpaceIndex != -1)
        {
            return localPrinterName[..firstSpaceIndex];
        }

        // With no space, the text after the last '\' or '/' is used: "\\srv\PRN01" gives "PRN01".
        // A name with neither character is returned unchanged.
        int lastSlashIndex = localPrinterName.LastIndexOfAny(['\\', '/']);
        if (lastSlashIndex != -1)
        {
            return localPrinterName[(lastSlashIndex+1)..];
        }

        return localPrinterName;
    }
}
