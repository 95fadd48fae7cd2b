using Microsoft.Extensions.CommandLineUtils;
using TALMEVIO.CommandLine;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Hosting;
using TALMEVIO.PersonalPrint.Service.Models.VSPA;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.CommandLine;

/// <summary>
/// Subcommand that hands a VSPA session event to the running user service of the current user,
/// for the "CommandLine" VSPA operation mode.
/// </summary>
public static class VspaCommand
{
    public static CommandLineApplication<LocalCommandLineContext> AddVspaCommand(this CommandLineApplication<LocalCommandLineContext> app)
    {
        app.Command("vspa", cmd =>
        {
            cmd.Description = "Sends a VSPA session event (Connect, Reconnect or Disconnect) to the running user service.";
            cmd.HelpOption(app.Context.HelpOptionTemplate);
            var eventArg = cmd.Argument("event", "The VSPA session event: Connect, Reconnect or Disconnect.");
            cmd.OnExecute(async () =>
            {
                return await ExecuteAsync(app, eventArg.Value);
            });
        }, false);
        return app;
    }

    /// <summary>
    /// Returns 0 when the user service processed the event, and 1 on a missing or unknown event,
    /// a connection failure or an event the service did not process.
    /// </summary>
    private static async Task<int> ExecuteAsync(CommandLineApplication<LocalCommandLineContext> app, string? eventName)
    {
        // The client host reads clientConfig.json, which names the port and key of the running
        // user service.
        var host = CommandLineHost.CreateUserServiceClientBuilder(app.Context).Build();
        var logger = host.Services.GetService<ILogger<IUserServiceClient>>()!;

        using var scope = logger.WithProperty("event", eventName).BeginScope();

        logger.LogInformation("Executing 'user vspa' command");

        // Names are matched case-insensitively; numbers outside the enum are rejected too.
        if (string.IsNullOrEmpty(eventName) ||
            !Enum.TryParse<VspaEventType>(eventName, true, out var eventType) ||
            !Enum.IsDefined(eventType))
        {
            logger.LogError("Missing or invalid 'event' argument");
            app.ShowHelp("vspa");
            return 1;
        }

        var userService = host.Services.GetService<IUserServiceClient>();
        if (userService == null)
        {
            return 1;
        }

        try
        {
            var result = await userService.VspaConnectAsync(new VspaEvent { EventType = eventType });

            if (result.Success)
            {
                logger.WithProperty("terminal", result.Terminal)
                      .WithProperty("ipAddress", result.IpAddress)
                      .LogInformation("VSPA event processed by the user service");
                return 0;
            }

            logger.LogError("The user service did not process the VSPA event");
            return 1;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to send the VSPA event to the user service");
            return 1;
        }
    }
}
