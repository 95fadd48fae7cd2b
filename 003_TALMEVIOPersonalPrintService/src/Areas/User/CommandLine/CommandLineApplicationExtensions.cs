using TALMEVIO.CommandLine;
using Microsoft.Extensions.CommandLineUtils;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.CommandLine;

internal static class CommandLineApplicationExtensions
{
    /// <summary>
    /// Groups the user-level subcommands under "user": the per-user service itself and the
    /// clients that talk to a running instance of it.
    /// </summary>
    internal static CommandLineApplication<LocalCommandLineContext> AddUserCommand(this CommandLineApplication<LocalCommandLineContext> app)
    {
        app.Command("user", (cmd, context) =>
        {
            cmd.HelpOption(context.HelpOptionTemplate);

            // Each Add call returns the same app, so the chain registers every subcommand on this
            // one "user" command.
            cmd.AddUserService()
               .AddVspaCommand()
               ;

        }, throwOnUnexpectedArg: true);

        return app;
    }
}
