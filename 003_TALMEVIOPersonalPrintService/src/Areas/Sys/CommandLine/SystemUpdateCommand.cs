/*
 * Registers an administrator "update" command that asks the system service to start a
 * printer/driver update over IPC. The handler builds a client host, resolves a logger and the IPC
 * client, waits for the service, sends a SystemUpdate request and maps the reply to an exit code.
 * It returns 0 when the service reports the update started and 1 for every failure path.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.CommandLine;

using TALMEVIO.CommandLine;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using Microsoft.Extensions.CommandLineUtils;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Runtime.InteropServices;

public static class SystemUpdateCommand
{
    public static CommandLineApplication<LocalCommandLineContext> AddSystemUpdateCommand(this CommandLineApplication<LocalCommandLineContext> app)
    {
        app.AdministratorCommand("update", (cmd, context) =>
        {
            cmd.Description = "Initiates a printer/driver update";
            cmd.HelpOption(app.Context.HelpOptionTemplate);

            // The debug option is defined only on Windows; elsewhere it stays null, and the
            // handler then passes false.
            CommandOption debugOption = null;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                debugOption = cmd.Option("-d|--debug", "Enables debug output from the DRVX service.", CommandOptionType.NoValue);
            }

            // Whether debug output is enabled depends only on whether "-d" or "--debug" is
            // present.
            cmd.OnExecute(() => ExecuteAsync(app, debugOption?.HasValue() ?? false));
        });

        return app;
    }

    private static async Task<int> ExecuteAsync(CommandLineApplication<LocalCommandLineContext> app, bool enableDebug)
    {
        var host = app.Context.SystemServiceClientHostBuilder.Build();
        var logger = host.Services.GetService<ILogger<LocalCommandLineContext>>();

        logger.LogInformation("Executing 'system update' command");

        var ipc = host.Services.GetService<ISystemServiceIpc>();
        // A missing IPC client returns 1 before any attempt to contact the service.
        if (ipc == null)
        {
            logger?.LogError("Could not initialize IPC service");
            return 1;
        }

        if (await ipc.WaitForSystemServiceAsync(logger: logger) is false)
        {
            return 1;
        }

        try
        {
            logger.LogInformation("Requesting service to begin printer/driver update");

            var update = new Models.Sys.SystemUpdate
            {
                EnableDebug = enableDebug
            };

            update = await ipc.StartSystemUpdateAsync(update);

            // IsStarted only reports that the update began, because the command does not wait for
            // the update to finish.
            if (update.IsStarted)
            {
                return 0;
            }

            logger.LogError("Update failed to start");
            return 1;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to request system update");
            return 1;
        }
    }
}
