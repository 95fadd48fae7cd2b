/*
 * Adds a subcommand that writes a diagnostic zip archive to a chosen or default path. When the
 * command runs, a generic host is built over the user-level configuration, and that host supplies
 * the payload builder and an HTTP client for system service diagnostics. The host configuration
 * and the client's certificate trust both read the same configuration root, so they see the same
 * settings.
 */
using TALMEVIO.CommandLine;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Hosting;
using TALMEVIO.PersonalPrint.Service.Http;
using Microsoft.Extensions.CommandLineUtils;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System;
using System.IO;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Diagnostics;

internal static class BuildSupportPayloadCommand
{
    internal static CommandLineApplication<LocalCommandLineContext> AddBuildSupportPayloadCommand(
        this CommandLineApplication<LocalCommandLineContext> app)
    {
        app.Command("buildSupportPayload", (cmd) =>
        {
            cmd.Description = "Produces a support payload for use by TALMEVIO to diagnose issues with the Personal Print Manager.";
            cmd.HelpOption(app.Context.HelpOptionTemplate);
            var path = cmd.Option("-f|--filepath <filepath>", "The filepath to save the support payload to.", CommandOptionType.SingleValue);
            // The default file name is computed when the command executes, not when it is
            // registered. It is the user profile folder plus a UTC timestamp formatted
            // yyyyMMddTHHmmss, a literal Z and a .zip extension.
            cmd.OnExecute(() => BuildSupportPayloadAsync(app, path.HasValue() ? path.Value()! : Path.Join(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), $"personal-print-manager-support-payload.{TimeProvider.System.GetUtcNow():yyyyMMddTHHmmss}Z.zip")));
        }, false);

        return app;
    }

    private static async Task<int> BuildSupportPayloadAsync(CommandLineApplication<LocalCommandLineContext> app, string path)
    {
        // Empty args, so no command-line values are layered into this configuration.
        var configRoot = ServiceHost.BuildConfiguration([], ServiceLevel.User)
            .Build();

        // See: https://learn.microsoft.com/aspnet/core/fundamentals/generic-host
        var hostBuilder = Host.CreateDefaultBuilder()
            .ConfigureAppConfiguration((appConfig) =>
            {
                // App configuration, e.g. appsettings.json
                appConfig.AddConfiguration(configRoot);
            })
            .UseEnvironment(app.Context.Environment ?? "Production")
            .ConfigureServices((hostContext, services) =>
            {
                services.AddTransient<SupportPayloadBuilder>();
                services.AddHttpClient<SystemServiceDiagnostics>().WithHttpClientHandler()
                    .WithSystemServiceCertificateTrust(configRoot);
            });
        IHost host = hostBuilder.Build();

        var payloadBuilder = host.Services.GetService<SupportPayloadBuilder>()!;

        Console.WriteLine("Creating support payload: " + path);
        await payloadBuilder.BuildSupportPayload(path);
        Console.WriteLine("Support payload creation complete: " + path);

        // Zero is returned only after the payload finishes. Exceptions from building the host or
        // the payload propagate instead of producing a nonzero code.
        return 0;
    }
}
