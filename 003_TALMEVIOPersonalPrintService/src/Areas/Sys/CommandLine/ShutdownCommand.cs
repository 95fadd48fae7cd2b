/*
 * Registers an administrator "shutdown" command whose "userService" sub-command asks the system
 * service to shut down connected user service instances. The handler builds a client host,
 * resolves a logger and the IPC client, and waits for the system service before delegating. The
 * delegated work sits in a public overload, which UninstallCommand also calls. Running "shutdown"
 * without a sub-command prints help and returns 1.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.CommandLine;

using TALMEVIO.CommandLine;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

public static class ShutdownCommand
{
    public static CommandLineApplication<LocalCommandLineContext> AddShutdownCommand(this CommandLineApplication<LocalCommandLineContext> app)
    {
        app.AdministratorCommand("shutdown", (cmd, context) =>
        {
            cmd.Description = "Provides sub-commands related to cleanly shutting down Personal Print Manager/Service components.";
            cmd.HelpOption(context.HelpOptionTemplate);

            // The sub-command has no options or arguments; all of its work happens in the async
            // handler.
            cmd.Command("userService", userServiceCmd =>
            {
                userServiceCmd.Description = "Shuts down any connected User Service instances.";
                userServiceCmd.HelpOption(context.HelpOptionTemplate);

                userServiceCmd.OnExecute(() => ShutdownUserServiceAsync(app));
            });

            cmd.OnExecute(() =>
            {
                app.ShowHelp();
                return 1;
            });
        });

        return app;
    }

    private static async Task<int> ShutdownUserServiceAsync(CommandLineApplication<LocalCommandLineContext> app)
    {
        var host = app.Context.SystemServiceClientHostBuilder.Build();
        var logger = host.Services.GetService<ILogger<LocalCommandLineContext>>();

        logger.LogInformation("Executing 'system shutdown userService' command");

        var systemService = host.Services.GetService<ISystemServiceIpc>();
        // Checked before waiting on the service, so a missing IPC registration fails fast with
        // exit code 1.
        if (systemService == null)
        {
            logger.LogError("Missing required IWorkstationService implementation");
            return 1;
        }

        if (await systemService.WaitForSystemServiceAsync(logger: logger) is false)
        {
            return 1;
        }

        return await ShutdownUserServiceAsync(systemService, logger);
    }

    /// <summary>
    /// Returns 0 as soon as the IPC call completes without throwing. The code does not check
    /// whether any user service instance existed or actually stopped.
    /// </summary>
    public static async Task<int> ShutdownUserServiceAsync(ISystemServiceIpc systemService, ILogger logger)
    {
        logger.LogInformation("Requesting shutdown of all user service instances");

        try
        {
            // A fresh Shutdown request is sent with default values; exceptions from the call
            // become exit code 1 below.
            await systemService.ShutdownUserServiceAsync(new Shutdown());
            logger.LogInformation("Successfully requested the user service instance shutdown");
            return 0;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to request that the user service instances shutdown");
            return 1;
        }
    }
}
