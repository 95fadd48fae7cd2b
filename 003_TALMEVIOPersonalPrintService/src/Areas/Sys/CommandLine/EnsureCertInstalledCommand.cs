/*
 * Registers an administrator-only "ensure-cert-installed" subcommand that makes sure a certificate
 * for system service communication is configured. It delegates to ServiceCertificateManager,
 * passing the host configuration and the system clock. Unlike the other commands it makes no IPC
 * call and runs synchronously, returning 0 on success or 1 after logging any exception from that
 * call.
 */
using TALMEVIO.CommandLine;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using Microsoft.Extensions.CommandLineUtils;
using Microsoft.Extensions.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.CommandLine;

public static class EnsureCertInstalledCommand
{
    public static CommandLineApplication<LocalCommandLineContext> AddEnsureCertInstalledCommand(this CommandLineApplication<LocalCommandLineContext> app)
    {
        app.AdministratorCommand("ensure-cert-installed", (cmd, context) =>
        {
            cmd.Description = "Creates a certificate for use by system service communication if one does not already exist.";
            cmd.HelpOption(app.Context.HelpOptionTemplate);

            // ExecuteAsync returns an int directly, so this lambda hands back the exit code
            // without awaiting.
            cmd.OnExecute(() =>
            {
                return ExecuteAsync(app);
            });

        });
        return app;
    }

    private static int ExecuteAsync(CommandLineApplication<LocalCommandLineContext> app)
    {
        var host = app.Context.SystemServiceClientHostBuilder.Build();
        // GetRequiredService throws if no IConfiguration is registered. Because it sits outside
        // the try, that exception propagates instead of returning 1.
        var config = host.Services.GetRequiredService<IConfiguration>();
        var logger = host.Services.GetService<ILogger<ISystemServiceIpc>>()!;

        try
        {
            ServiceCertificateManager.EnsureSystemServiceCertificateConfigured(config, TimeProvider.System);
            return 0;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to ensure the system certificate is installed correctly");
            return 1;
        }
    }
}
