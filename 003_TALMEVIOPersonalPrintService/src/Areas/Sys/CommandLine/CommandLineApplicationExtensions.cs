using TALMEVIO.CommandLine;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.CommandLine;
using TALMEVIO.PersonalPrint.Service.Process;
using Microsoft.Extensions.CommandLineUtils;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.CommandLine;

internal static class CommandLineApplicationExtensions
{
    /// <summary>
    /// Defines a command for a given CommandLineApplication that requires administrator privileges. 
    /// NOTE: This method is a wrapper for Microsoft.Extensions.CommandLineUtils.CommandLineApplication.Command() 
    /// that will only invoke the 'Command()' method if the process is running with elevated privileges.
    /// </summary>
    /// <param name="app">The application to extend.</param>
    /// <param name="name">The name of the new command.</param>
    /// <param name="configuration">A callback that will configure the new command.</param>
    /// <param name="throwOnUnexpectedArg">Determines the behavior when commands receive an unrecognized argument. If true, throw. If false, stop parsing and set RemainingArguments.</param>
    /// <returns>The CommandLineApplication instance.</returns>
    internal static CommandLineApplication<LocalCommandLineContext> AdministratorCommand(
        this CommandLineApplication<LocalCommandLineContext> app, string name,
        Action<CommandLineApplication, LocalCommandLineContext> configuration, bool throwOnUnexpectedArg = true)
    {
        //only allow system commands to excute if running as admin
        if (ProcessHelper.IsRunningAsAdmin() == false && app.Context.IsForceAdmin == false)
        {
            //do not configure the command if the process is not running with elevated privileges
            return app;
        }

        // Registration happens only after the privilege check above has passed.
        app.Command(name, configuration, throwOnUnexpectedArg);

        return app;
    }

    /// <summary>
    /// Groups all service subcommands under "system"; admin-only ones among them disappear for
    /// non-elevated runs.
    /// </summary>
    internal static CommandLineApplication<LocalCommandLineContext> AddSystemCommand(this CommandLineApplication<LocalCommandLineContext> app)
    {
        app.Command("system", (cmd, context) =>
        {
            cmd.HelpOption(context.HelpOptionTemplate);

            // Each Add call returns the same app, so the chain registers every subcommand on this
            // one "system" command.
            cmd.AddSystemService()
               .AddInitCommand()
               .AddPrinterCommand()
               .AddAddPrinterCommand()
               .AddShutdownCommand()
               .AddUninstallCommand()
               .AddSystemUpdateCommand()
               .AddAuditCommand()
               .AddEnsureCertInstalledCommand()
               ;

        }, throwOnUnexpectedArg: true);

        return app;
    }
}
