namespace TALMEVIO.PersonalPrint.Service.Areas.User.CommandLine;

using TALMEVIO.CommandLine;
using Microsoft.Extensions.CommandLineUtils;

/// <summary>
/// The "service" command hosts the per-user service in this process instead of sending it a
/// request.
/// </summary>
internal static class ServiceCommand
{
    internal static CommandLineApplication<LocalCommandLineContext> AddUserService(this CommandLineApplication<LocalCommandLineContext> app)
    {
        app.Command("service", cmd =>
        {
            cmd.Description = "Launches the personal print user-level service.";
            cmd.HelpOption(app.Context.HelpOptionTemplate);
            cmd.OnExecute(() =>
            {
                // Arguments after "service" are passed through to the service host. Returns 0 once
                // Run returns.
                UserService.Run(cmd.RemainingArguments.ToArray());
                return 0;
            });
        }, false);

        return app;
    }
}
