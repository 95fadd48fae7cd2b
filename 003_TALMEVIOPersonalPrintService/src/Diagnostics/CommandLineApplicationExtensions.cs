/*
 * Registers a diag command that uses the context's help template, rejects unexpected arguments and
 * nests the support payload subcommand under it.
 */
using TALMEVIO.CommandLine;

namespace TALMEVIO.PersonalPrint.Service.Diagnostics;

internal static class CommandLineApplicationExtensions
{
    internal static CommandLineApplication<LocalCommandLineContext> AddDiagnosticsCommand(
        this CommandLineApplication<LocalCommandLineContext> app)
    {
        app.Command("diag", (cmd, context) =>
        {
            cmd.HelpOption(context.HelpOptionTemplate);
            cmd.AddBuildSupportPayloadCommand();
        }, throwOnUnexpectedArg: true);

        return app;
    }
}
