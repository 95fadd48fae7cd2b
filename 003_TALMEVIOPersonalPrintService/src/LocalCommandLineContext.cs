/*
 * Command line context that fixes the base directory at construction and supplies a host builder
 * for service client commands, creating the default one lazily when none was passed in.
 */
using Microsoft.Extensions.Hosting;

namespace TALMEVIO.PersonalPrint.Service;

public class LocalCommandLineContext : CommandLine.CommandLineContext
{
	private IHostBuilder? _systemServiceClientHostBuilder;

	public LocalCommandLineContext(ILoggerFactory loggerFactory, IHostBuilder? systemServiceClientHostBuilder = null) : base(loggerFactory)
	{
		_systemServiceClientHostBuilder = systemServiceClientHostBuilder;
		// In development this is the working directory; otherwise it is the folder of the running
		// executable, and it is null if MainModule is null.
		BasePath = IsDevelopment ? Directory.GetCurrentDirectory() : Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName);
	}

	/// <summary>
	/// Builds the default builder on first access and caches it in the field, so later reads return
	/// the same instance.
	/// </summary>
	public IHostBuilder SystemServiceClientHostBuilder => _systemServiceClientHostBuilder ?? (_systemServiceClientHostBuilder = Hosting.CommandLineHost.CreateDefaultBuilder(this));

	public string BasePath { get; }

	public bool IsForceAdmin { get; set; } = false;
}
