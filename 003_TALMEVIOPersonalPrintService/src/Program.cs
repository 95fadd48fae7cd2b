using TALMEVIO.CommandLine;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.CommandLine;
using TALMEVIO.PersonalPrint.Service.Areas.User.CommandLine;
using TALMEVIO.PersonalPrint.Service.Diagnostics;

namespace TALMEVIO.PersonalPrint.Service;

public class Program
{
	public static int Main(string[] args)
	{
		// Bootstrap global logger early to capture startup logs
		Logging.TalmevioToSerilogProvider.Use("Global", true);

		// Create the command line parser and register commands organized by area
		var app = new CommandLineApplication<LocalCommandLineContext>(new LocalCommandLineContext(new LoggerFactory(), null), true)
		{
			Name = typeof(Program).Namespace,
			Description = "The Personal Print Service (User-level & System-level)"
		};
		
		app.HelpOption("-?|-h|--help");
		app.VersionOption("-v|--version", () => Runtime.VersionHelper.FullVersionString, null);
		app.OnExecute(() =>
		{
			// With no arguments, a process started by the service control manager runs as the
			// system service; from a console it only shows help.
			if (Microsoft.Extensions.Hosting.WindowsServices.WindowsServiceHelpers.IsWindowsService())
			{
				return app.Execute("system", "service");
			}
			else
			{
				// Do nothing, but show help information
				app.ShowHelp(null);
				
				// A non-zero exit code marks a run with no command.
				return 1;
			}
		});
        
        // Commands are grouped by area: system, user and diagnostics.
        return app
			.AddSystemCommand()
			.AddUserCommand()
			.AddDiagnosticsCommand()
			.Execute(args);
	}
}
