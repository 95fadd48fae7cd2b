/*
 * Registers a "printer" command with "add" and "remove" sub-commands, and holds the install and
 * uninstall logic that other commands reuse. Each command-line handler builds a client host from
 * the context, resolves a logger and the system service IPC client, and waits for the system
 * service to answer. It then hands off to a public overload that takes the IPC client and logger
 * directly. Those overloads send a ManagedPrinterInstall request over IPC and turn the reply into
 * an exit code: 0 on success, 1 on failure, and 4 when a timed install wait runs out.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.CommandLine;

using TALMEVIO.CommandLine;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using Microsoft.Extensions.CommandLineUtils;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

public static class PrinterCommand
{
    /// <summary>
    /// Returns the same app so that registrations can be chained.
    /// </summary>
    public static CommandLineApplication<LocalCommandLineContext> AddPrinterCommand(this CommandLineApplication<LocalCommandLineContext> app)
    {
        app.Command("printer", (cmd, context) =>
        {
            cmd.Description = "Provides sub-commands related to printer management.";
            cmd.HelpOption(context.HelpOptionTemplate);

            cmd.Command("add", addCmd =>
            {
                addCmd.Description = "Installs the printer with the specified VPSX IPP URI.";
                addCmd.HelpOption(context.HelpOptionTemplate);

                // A flag with no value; its presence alone sets DoNotRegister to true on the
                // install request.
                var registerOpt = addCmd.Option(
                    "-r|--do-not-register",
                    "Do not register printer add with ServerX",
                    CommandOptionType.NoValue);

                // Takes a whole number of seconds; text that does not parse as an int becomes a
                // null wait time rather than an error.
                var monitorOpt = addCmd.Option("-m <time>", "Monitor request completion", CommandOptionType.SingleValue);

                var uriArg = addCmd.Argument("uri", "The VPSX IPP URI of the printer to add.");

                addCmd.OnExecute(() => AddPrinterAsync(app, uriArg.Value, registerOpt.HasValue(), monitorOpt.Value()));
            });

            // Registered through AdministratorCommand, unlike "add", which uses a plain Command.
            cmd.AdministratorCommand("remove", (removeCmd, _) =>
            {
                removeCmd.Description = "Uninstalls the printer with the specified VPSX IPP URI.";
                removeCmd.HelpOption(context.HelpOptionTemplate);

                var uriArg = removeCmd.Argument("uri", "The VPSX IPP URI of the printer to remove.");

                removeCmd.OnExecute(() => UninstallPrinterAsync(app, uriArg.Value));
            });

            // Bare "printer" does nothing on its own, so it prints help and exits with 1.
            cmd.OnExecute(() =>
            {
                app.ShowHelp();
                return 1;
            });
        });

        return app;
    }

    /// <summary>
    /// Null, empty, non-numeric or fractional input returns null instead of throwing, e.g. "30"
    /// gives 30 seconds and "1.5" gives null.
    /// </summary>
    private static TimeSpan? ParseNullableTimeSpanFromString(string? value)
    {
        if (!int.TryParse(value, out int seconds))
        {
            return null;
        }

        return TimeSpan.FromSeconds(seconds);
    }

    /// <summary>
    /// The wait time is parsed before the URI is validated, so an unparseable -m value never stops
    /// the command; it only removes the limit.
    /// </summary>
    private static async Task<int> AddPrinterAsync(
        CommandLineApplication<LocalCommandLineContext> app,
        string ippUri,
        bool doNotRegister,
        string? monitorRequestCompletionTimeString = null)
    {
        TimeSpan? monitorRequestCompletionTime = ParseNullableTimeSpanFromString(monitorRequestCompletionTimeString);
        var host = app.Context.SystemServiceClientHostBuilder.Build();
        var logger = host.Services.GetService<ILogger<LocalCommandLineContext>>();

        using var logScope = logger.WithProperty("uri", ippUri).BeginScope();
        logger.LogInformation("Executing 'system printer add' command");

        // The argument's value is null when the user omits it, and that case is caught here before
        // any IPC work starts.
        if (string.IsNullOrEmpty(ippUri))
        {
            logger.LogError("Missing required 'uri' argument");
            app.ShowHelp("printer add");
            return 1;
        }

        // Only checks that the text is an absolute URI, with any scheme; "printer1" fails here,
        // while any absolute URI passes through to the service.
        if (!Uri.TryCreate(ippUri, UriKind.Absolute, out var _))
        {
            logger.LogError("Invalid 'uri' value");
            app.ShowHelp("printer add");
            return 1;
        }

        var systemService = host.Services.GetService<ISystemServiceIpc>();
        // If the system service never becomes reachable, the command exits with 1;
        // WaitForSystemServiceAsync receives the logger.
        if (await systemService.WaitForSystemServiceAsync(logger: logger) is false)
        {
            return 1;
        }

        return await AddPrinterAsync(systemService, logger, ippUri, doNotRegister, monitorRequestCompletionTime);
    }

    /// <summary>
    /// Public entry point for callers that already hold an IPC client, such as the init overload
    /// below; asDefault maps to MakeSystemDefault on the request.
    /// </summary>
    public static async Task<int> AddPrinterAsync(
        ISystemServiceIpc systemService,
        ILogger logger,
        string ippUri,
        bool doNotRegister,
        TimeSpan? monitorRequestCompletionTime = default,
        bool asDefault = false)
    {
        // Returns 1 without touching IPC when no client was supplied.
        if (systemService == null)
        {
            logger?.LogError("Missing required IWorkstationService implementation");
            return 1;
        }

        using var logContext = logger.WithProperty("uri", ippUri).BeginScope();

        logger.LogInformation("Installing printer");

        try
        {
            // The requestor identity fields all describe the current user, as read through
            // PrinterInstallHelper.
            var managedPrinter = new Models.PrinterManagement.ManagedPrinterInstall
            {
                VpsxIppUrl = ippUri,
                Requestor = PrinterInstallHelper.GetUsername(),
                RequestorPrimaryGroup = PrinterInstallHelper.GetUserPrimaryGroup(),
                RequestorUpn = PrinterInstallHelper.GetUserPrincipalName(),
                DoNotRegister = doNotRegister,
                MakeSystemDefault = asDefault
            };

            // The reply replaces the request object, and its IsSuccessful and Error fields decide
            // the exit code.
            managedPrinter = await systemService.InstallPrinterAsync(
                managedPrinter,
                monitorRequestCompletionTime);

            if (managedPrinter.IsSuccessful)
            {
                logger.LogInformation("Successfully installed printer");
                return 0;
            }

            logger.WithProperty("error", managedPrinter.Error.ToString()).LogError("Failed to install printer");
            return 1;
        }
        catch (TimeoutException)
        {
            // A timeout with a caller-set limit is logged as information, since the install may
            // still finish. A timeout with no limit is logged as an error; both cases return the
            // distinct code 4.
            if (monitorRequestCompletionTime.HasValue)
            {
                logger.LogInformation($"Printer Installation took longer than the requested timeout of {monitorRequestCompletionTime.Value.TotalSeconds} seconds. No longer waiting for it to complete.");
            }
            else
            {
                logger.LogError($"Waiting for Printer Installation timed out, but we expected to wait forever.");
            }
            return 4;
        }
        catch (Exception ex)
        {
            // Any other exception, including IPC failures, maps to exit code 1.
            logger.LogError(ex, "Failed to request printer install");
            return 1;
        }
    }

    /// <summary>
    /// Installs the printer, registered, optionally as the system default (used by init).
    /// </summary>
    public static Task<int> AddPrinterAsync(ISystemServiceIpc systemService, ILogger logger, string ippUri, bool asDefault)
        => AddPrinterAsync(systemService, logger, ippUri, doNotRegister: false, asDefault: asDefault);

    /// <summary>
    /// Follows the same flow as the "add" handler but does no URI validation, so a missing or
    /// malformed URI goes straight to the service.
    /// </summary>
    private static async Task<int> UninstallPrinterAsync(CommandLineApplication<LocalCommandLineContext> app, string ippUri)
    {
        var host = app.Context.SystemServiceClientHostBuilder.Build();
        var logger = host.Services.GetService<ILogger<LocalCommandLineContext>>();

        using var logScope = logger.WithProperty("uri", ippUri).BeginScope();
        logger.LogInformation("Executing 'system printer remove' command");

        var systemService = host.Services.GetService<ISystemServiceIpc>();
        if (await systemService.WaitForSystemServiceAsync(logger: logger) is false)
        {
            return 1;
        }

        return await UninstallPrinterAsync(systemService, logger, ippUri);
    }

    /// <summary>
    /// Public so that UninstallCommand can remove each managed printer. Success here is judged by
    /// Error being 0, not by IsSuccessful. The request carries Environment.UserName as the
    /// requestor and sets IsAdministrator to true.
    /// </summary>
    public static async Task<int> UninstallPrinterAsync(ISystemServiceIpc systemService, ILogger logger, string ippUri)
    {
        using var logContext = logger.WithProperty("uri", ippUri).BeginScope();

        try
        {
            logger.LogInformation("Uninstalling printer");
            
            var managedPrinter = await systemService.UninstallPrinterAsync(
                new Models.PrinterManagement.ManagedPrinterInstall
                {
                    VpsxIppUrl = ippUri,
                    Requestor = Environment.UserName,
                    IsAdministrator = true
                });

            if (managedPrinter.Error == 0)
            {
                logger.LogInformation("Successfully uninstalled printer");
                return 0;
            }

            logger.WithProperty("error", managedPrinter.Error.ToString()).LogError("Failed to uninstall printer");
            return 1;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to request printer uninstall");
            return 1;
        }
    }
}
