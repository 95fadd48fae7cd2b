/*
 * Registers an "init" subcommand that prepares the service after an install or upgrade. It builds
 * a host from the context's system-service client builder and waits for the system service. It
 * then runs a fixed sequence: gateway bootstrap registration when a bootstrap file exists, printer
 * removals and then additions from the Init settings, optional per-user service start,
 * Windows-only printer/driver update and port monitor cleanup, and CUPS printer migration where
 * that service is registered. The platform checks decide both which options are offered and which
 * services are registered. The exit code is 1 only when the system service is not reached, and 0
 * otherwise.
 */
using System.Runtime.InteropServices;
using TALMEVIO.CommandLine;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Services.Print.Cups;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.CommandLine
{
    public static class InitCommand
    {
        /// <summary>
        /// Extension method that registers the command on the given app and returns the same app so
        /// further registrations can be chained.
        /// </summary>
        public static CommandLineApplication<LocalCommandLineContext> AddInitCommand(this CommandLineApplication<LocalCommandLineContext> app)
        {
            app.Command("init", (cmd, context) =>
            {
                cmd.Description = $"Initializes the service for use after an install or upgrade based on parameters from the {Constants.CustomConfigurationFileName}.";
                cmd.HelpOption(context.HelpOptionTemplate);
                var additionalCfgOpt = cmd.Option("-c|--config", $"Specifies an additional config file to load in addition to the {Constants.CustomConfigurationFileName}.", Microsoft.Extensions.CommandLineUtils.CommandOptionType.SingleValue);
                // Both Windows-only options stay null on other platforms, and the null-conditional
                // checks when the command runs turn them into false.
                Microsoft.Extensions.CommandLineUtils.CommandOption cleanPdmAdvOpt = null;
                Microsoft.Extensions.CommandLineUtils.CommandOption startUserServicesOpt = null;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    cleanPdmAdvOpt = cmd.Option("--clean-pdm-adv", "Performs clean-up of any left over artifacts when upgrading from PDM Advanced to Personal Print Manager.", Microsoft.Extensions.CommandLineUtils.CommandOptionType.NoValue);
                    startUserServicesOpt = cmd.Option("--start-user-services", "Starts user service instances for any existing user logon sessions in the appropriate user context.", Microsoft.Extensions.CommandLineUtils.CommandOptionType.NoValue);
                }
                cmd.OnExecute(() =>
                {
                    // The config path is passed only when the option was supplied. Otherwise it is
                    // null, and no extra configuration source is added.
                    return InitAsync(app, additionalCfgOpt.HasValue() ? additionalCfgOpt.Value() : null, cleanPdmAdvOpt?.HasValue() ?? false, startUserServicesOpt?.HasValue() ?? false);
                });
            }, true);
            return app;
        }

        private static async Task<int> InitAsync(CommandLineApplication<LocalCommandLineContext> app, string? additionalConfig, bool cleanPdmAdv, bool startUserServices)
        {
            // The platform-specific services are registered only on matching platforms, so the
            // later GetService calls return null elsewhere and their steps are skipped. TryAdd
            // keeps any implementation the base builder already registered.
            var hostBuilder = app.Context.SystemServiceClientHostBuilder
            .ConfigureServices((HostBuilderContext hostContext, IServiceCollection services) =>
            {
                services.ConfigurePpm(hostContext.Configuration);
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    services.TryAddTransient<IPortMonitorCleanup, PortMonitorCleanup>();
                }
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux) || RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    services.TryAddTransient<Cups.ICupsInterface, Cups.LocalCupsInterface>();
                    services.TryAddTransient<ICupsPdmPrinterReplacer, CupsPdmPrinterReplacer>();
                }
            });
            if (!String.IsNullOrEmpty(additionalConfig))
            {
                // optional: true means a missing file does not fail the build. Because this source
                // is added after the existing ones, its keys override theirs.
                hostBuilder = hostBuilder.ConfigureAppConfiguration((_, config) =>
                {
                    config.AddJsonFile(additionalConfig, optional: true, reloadOnChange: false);
                });
            }
            // The bootstrap file's existence is captured once, before the host is built, and that
            // snapshot alone decides whether registration is attempted.
            string bootstrapPath = PathHelper.GetSystemServiceBootstrapPath();
            bool bootstrapExists = File.Exists(bootstrapPath);
            var hostInfra = hostBuilder.Build();
            var logger = hostInfra.Services.GetRequiredService<ILogger<ISystemServiceIpc>>();
            // The scope attaches the config path and clean-up flag to every entry logged until the
            // method returns.
            using var scope = logger
                .WithProperty("additionalConfig", additionalConfig)
                .WithProperty("cleanPdmAdv", cleanPdmAdv)
                .BeginScope();
            logger.LogInformation("Executing 'system init' command");
            var initOptions = hostInfra.Services.GetRequiredService<IOptions<InitConfigModel>>();
            var service = hostInfra.Services.GetRequiredService<ISystemServiceIpc>();
            // If the service cannot be reached, the method exits with 1 before any initialization
            // step runs.
            if (!await service.WaitForSystemServiceAsync(logger: logger))
            {
                return 1;
            }
            logger.LogInformation("Performing initialization");
            if (bootstrapExists)
            {
                var bootResult = await service.PerformBootstrapRegistrationAsync();
                // A null result is treated the same as an unsuccessful one. Either way the failure
                // is only logged, and initialization continues.
                if (bootResult is not null && bootResult.Success)
                    logger.LogInformation("Gateway bootstrap registration successful");
                else
                    logger.LogError("Gateway bootstrap registration failed");
            }
            else
            {
                logger.WithProperty("pathChecked", bootstrapPath).LogInformation("No Gateway bootstrap.json file found");
            }
            logger.LogInformation("Performing initialization");
            // A missing Init section, a null list and an empty list all take the else branch.
            // Removals always run before additions.
            if (initOptions.Value?.PrintersToRemove?.Any() == true)
            {
                logger.WithProperty("count", initOptions.Value.PrintersToRemove.Count).LogInformation("Removing printers");
                foreach (var printer in initOptions.Value.PrintersToRemove)
                {
                    await PrinterCommand.UninstallPrinterAsync(service, logger, printer);
                }
            }
            else
            {
                logger.LogInformation("No printers to remove");
            }
            if (initOptions.Value?.PrintersToAdd?.Any() == true)
            {
                logger.WithProperty("count", initOptions.Value.PrintersToAdd.Count).LogInformation("Adding printers");
                foreach (var printer in initOptions.Value.PrintersToAdd)
                {
                    // Every printer in the list is requested with asDefault: true.
                    await PrinterCommand.AddPrinterAsync(service, logger, printer, asDefault: true);
                }
            }
            else
            {
                logger.LogInformation("No printers to add");
            }
            if (startUserServices)
            {
                // Exceptions are caught here so a failure to reach user sessions does not stop the
                // Windows update or the CUPS migration that follow.
                try
                {
                    logger.LogInformation("Attempting to ensure user services are running");
                    var result = await service.EnsureUserServicesRunningAsync();
                    // Sessions are split by start state into three log properties. Sessions in any
                    // other state do not appear in the entry.
                    var l = logger.WithProperty("started", result.Sessions.Where(s => s.State == UserServiceStartState.Started).Select(s => s))
                        .WithProperty("alreadyRunning", result.Sessions.Where(s => s.State == UserServiceStartState.AlreadyRunning).Select(s => s))
                        .WithProperty("failed", result.Sessions.Where(s => s.State == UserServiceStartState.FailedToStart).Select(s => s));
                    // Success is judged only by the error message. An empty message is logged as
                    // success even if some sessions are listed as failed.
                    if (String.IsNullOrEmpty(result.ErrorMessage))
                    {
                        l.LogInformation("Ensured user services are running successfully");
                    }
                    else
                    {
                        l.WithProperty("errorMessage", result.ErrorMessage).LogError("Failed to ensure user services are running");
                    }
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Failed to ensure user services are running");
                }
            }
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && cleanPdmAdv)
            {
                logger.LogInformation("Requesting service to begin printer/driver update");
                var sysUpdate = await service.StartSystemUpdateAsync(new SystemUpdate { SavePrinterNames = true });
                // A failed start is logged but does not skip the port monitor cleanup below.
                if (!sysUpdate.IsStarted)
                {
                    logger.LogError("Printer/driver update failed to start");
                }
                // Cleanup runs when KeepPortMonitor is false or not configured at all; only an
                // explicit true skips it.
                if (initOptions.Value?.KeepPortMonitor != true)
                {
                    var portClean = hostInfra.Services.GetService<IPortMonitorCleanup>();
                    portClean?.CleanupPortMonitor();
                }
                else
                {
                    logger.LogInformation("Skipping Port Monitor cleanup due to Init:KeepPortMonitor option");
                }
            }
            // The replacer is registered only on Linux and macOS, so on Windows this resolves to
            // null and migration is skipped. No command option controls this step.
            var migrator = hostInfra.Services.GetService<ICupsPdmPrinterReplacer>();
            if (migrator != null)
            {
                await migrator.MigrateCupsPdmPrintersAsync();
            }
            logger.LogInformation("Initialization complete");
            // Failures logged in earlier steps do not change the exit code.
            return 0;
        }
    }
}
