/*
 * Registers an administrator "uninstall" command that shuts down user service instances and
 * removes every printer the system service reports, reusing ShutdownCommand and PrinterCommand.
 * After the service answers, both jobs run at the same time. The exit code is the highest code
 * among them, so any failure yields 1.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.CommandLine;

using TALMEVIO.CommandLine;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

public static class UninstallCommand
{
    public static CommandLineApplication<LocalCommandLineContext> AddUninstallCommand(this CommandLineApplication<LocalCommandLineContext> app)
    {
        app.AdministratorCommand("uninstall", (cmd, conext) =>
        {
            cmd.Description = "Uninstalls any managed printers and cleanly shuts down user service instances.";
            cmd.OnExecute(() => UninstallAsync(app));
        });

        return app;
    }

    private static async Task<int> UninstallAsync(CommandLineApplication<LocalCommandLineContext> application)
    {
        var host = application.Context.SystemServiceClientHostBuilder.Build();
        var logger = host.Services.GetService<ILogger<LocalCommandLineContext>>();

        logger.LogInformation("Executing 'system uninstall' command");

        var systemService = host.Services.GetService<ISystemServiceIpc>();
        if (systemService == null)
        {
            logger.LogError("Missing required ISystemServiceIpc");
            return 1;
        }

        if (await systemService.WaitForSystemServiceAsync(logger: logger) is false)
        {
            return 1;
        }

        // Both tasks catch their own exceptions and return codes, so WhenAll completes with both
        // results. Max gives 0 only if both succeeded.
        var results = await Task.WhenAll(
            ShutdownCommand.ShutdownUserServiceAsync(systemService, logger),
            UninstallPrintersAsync(systemService, logger));

        return results.Max();
    }

    private static async Task<int> UninstallPrintersAsync(ISystemServiceIpc systemService, ILogger logger)
    {
        int result = 0;

        try
        {
            // Materialised once so that the emptiness check and the per-printer removals see the
            // same list.
            var printers = (await systemService.GetPrintersAsync(false)).ToArray();
            // With no printers, result stays 0 and nothing is removed.
            if (printers.Any())
            {
                // Removals run in parallel, one per printer URL, and any single failure makes the
                // Max 1.
                var printerResults = await Task.WhenAll(
                    printers.Select(p => PrinterCommand.UninstallPrinterAsync(systemService, logger, p.VpsxIppUrl)));
                result = printerResults.Max();
            }
        }
        catch (Exception ex)
        {
            // Reached when listing the printers fails; individual removal failures are already
            // turned into 1 by UninstallPrinterAsync.
            logger.LogError(ex, "Failed to retrieve printers to uninstall");
            result = 1;
        }

        return result;
    }
}
