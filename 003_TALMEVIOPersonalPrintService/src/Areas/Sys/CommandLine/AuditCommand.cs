/*
 * Registers an administrator-only "audit" subcommand that asks the system service over IPC to
 * start an audit report and turns the result into an exit code. ExecuteAsync builds a client host,
 * waits for the service, sends an empty AuditReport and maps each known result to a log message.
 * The configuration failure messages name the custom config file to edit. Only AuditReportStarted
 * returns 0, and every other outcome, including exceptions, returns 1.
 */
using TALMEVIO.CommandLine;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using Microsoft.Extensions.CommandLineUtils;
using TALMEVIO.PersonalPrint.Service.IO;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.CommandLine;

public static class AuditCommand
{
    public static CommandLineApplication<LocalCommandLineContext> AddAuditCommand(this CommandLineApplication<LocalCommandLineContext> app)
    {
        // Through AdministratorCommand this subcommand is defined only when the process is
        // elevated or IsForceAdmin is set; otherwise it does not exist at all.
        app.AdministratorCommand("audit", (cmd, context) =>
        {
            cmd.Description = "Initiates a report of audit data";
            cmd.HelpOption(app.Context.HelpOptionTemplate);
            cmd.OnExecute(async () =>
            {
                return await ExecuteAsync(app);
            });
        });
        return app;
    }

    private static async Task<int> ExecuteAsync(CommandLineApplication<LocalCommandLineContext> app)
    {
        var host = app.Context.SystemServiceClientHostBuilder.Build();
        var logger = host.Services.GetService<ILogger<LocalCommandLineContext>>();

        logger.LogInformation("Executing 'system audit' command");
        var ipc = host.Services.GetService<ISystemServiceIpc>();

        if (ipc == null)
        {
            logger?.LogError("Could not initialize IPC service");
            return 1;
        }
        if (!await ipc.WaitForSystemServiceAsync(logger: logger))
        {
            return 1;
        }

        try
        {
            logger.LogInformation("Requesting service to begin audit report");
            var auditReport = await ipc.StartAuditReportAsync(new AuditReport());
            // The path is resolved before the switch so that each configuration error can name the
            // file the user must edit.
            var customConfigPath = PathHelper.GetCustomConfigPath();

            switch (auditReport.Result)
            {
                case AuditReportResult.AuditDisabled:
                    logger.LogError("Audit reporting is disabled. Please set the System:Audit:IsEnabled value in the following file to enable audit reporting:\r\n"
                            + customConfigPath);
                    return 1;

                case AuditReportResult.AuditHostNotConfigured:
                    logger.LogError("No GatewayUrl or System:Audit:Host is configured. Please set the appropriate value in the following file to enable audit reporting:\r\n"
                            + customConfigPath);
                    return 1;
                case AuditReportResult.GatewayNotConfigured:
                    logger.LogError("No GatewayUrl is configured. Please set the appropriate value in the following file to enable audit reporting:\r\n"
                            + customConfigPath);
                    return 1;

                case AuditReportResult.AuditReportStarted:
                    logger.LogInformation("Audit report initiated successfully.");
                    return 0;

                default:
                    // This is thrown inside the try, so an unrecognized result is caught below,
                    // logged, and returns 1.
                    throw new InvalidOperationException("Invalid audit report result type");
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to request system update");
            return 1;
        }
    }
}
