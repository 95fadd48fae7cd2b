using Microsoft.Extensions.CommandLineUtils;
using System;

using LoggingExtensions = Microsoft.Extensions.Logging.LoggerExtensions;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.CommandLine
{
	/// <summary>
	/// Command Line Context used to share arguments
	/// </summary>
	public class CommandLineContext
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandLineContext" /> class.
		/// </summary>
		/// <param name="loggerFactory"></param>
		/// <exception cref="System.ArgumentNullException">loggerFactory</exception>
		public CommandLineContext(ILoggerFactory loggerFactory)
		{
			// A null factory fails at construction rather than when the first logger is created.
			LoggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
		}

		/// <summary>
		/// Gets or sets the help option template, This defaults to '-? | -h | --help;
		/// </summary>
		/// <value>The help option template.</value>
		public string HelpOptionTemplate { get; set; } = "-?|-h|--help";

		/// <summary>
		/// Gets or sets the silent option.
		/// </summary>
		/// <value>The silent option.</value>
		public CommandOption SilentOption { get; set; } = new CommandOption("-s|--silent", CommandOptionType.NoValue);

		/// <summary>
		/// Gets the logger factory.
		/// </summary>
		/// <value>The logger factory.</value>
		public ILoggerFactory LoggerFactory { get; }
		
		/// <summary>
		/// Gets a value indicating whether this instance is silent.
		/// </summary>
		/// <value><c>true</c> if this instance is silent; otherwise, <c>false</c>.</value>
		public bool IsSilent => SilentOption?.HasValue() ?? false;

		/// <summary>
		/// Gets the new configuration environment name from the environment settings.
		/// </summary>
		/// <value>The environment name.</value>
		public string? Environment => System.Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT");

		/// <summary>
		/// Get whether this is development mode, else assumes production
		/// </summary>
		public bool IsDevelopment => "development".Equals(Environment, StringComparison.OrdinalIgnoreCase);
	}
}
