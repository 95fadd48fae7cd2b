/*
 * Launches the elevated driver utility found in the install directory, in upload or modify mode,
 * and waits for it to exit. When the gateway is enabled, the URL comes from the configured gateway
 * URI in place of the caller's, and an access token is added to the arguments. Every failure is
 * logged and swallowed, so callers never see an exception from the launch.
 */
using System.Buffers;
using System.Diagnostics;
using System.IO.Pipes;
using System.Runtime.Versioning;
using TALMEVIO.CommandLine;
using TALMEVIO.Extensions;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;
using TALMEVIO.VPSX.PDM;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.PrinterManagement;

/// <summary>
/// Provides the ability to interact with the DrvUtility process on Windows to upload drivers
/// </summary>
[SupportedOSPlatform("windows")]
public class WindowsDriverUploadService : IDriverUploadService
{
	private readonly IUserServiceGatewayInteraction _gatewayInteraction;
	private readonly ILogger<WindowsDriverUploadService> _logger;

	public WindowsDriverUploadService(IUserServiceGatewayInteraction gatewayInteraction, ILogger<WindowsDriverUploadService> logger)
	{
		_gatewayInteraction = gatewayInteraction;
		_logger = logger;
	}

	/// <summary>
	/// Arguments are built as "func url", plus " -m -t" and the quoted access token when the
	/// gateway is on; any exception, including the missing-file and missing-login ones thrown here,
	/// ends in the catch at the bottom.
	/// </summary>
	private async Task CallDrvUtility(string func, string url)
	{
		try
		{
			using var pdmInfo = new PdmInfo(null, false);
			string installDirectory = pdmInfo.GetInstallDirectory();
			if (string.IsNullOrEmpty(installDirectory))
			{
				throw new FileNotFoundException("Could not determine Drv Utility directory");
			}
			string drvUtility = Path.Combine(pdmInfo.GetInstallDirectory(), "ndrvu.exe");
			if (!File.Exists(drvUtility))
			{
				throw new FileNotFoundException("ndrvu.exe not found");
			}
			
			string args = func + " " + url;
			_logger.WithProperty("cmd", drvUtility)
				.WithProperty("args", args)
				.WithProperty("url", url)
				.LogInformation("Launching Printer Driver Upload Wizard");

			if (_gatewayInteraction.IsGatewayEnabled())
			{
				// A null token aborts the launch because the utility would otherwise start without
				// login data.
				string? accessToken = await _gatewayInteraction.GetAccessTokenAsync(true, null, true);
				if (accessToken == null)
				{
					throw new InvalidOperationException("Cannot upload driver without a valid login");
				}
				
				args += " -m -t \"" + accessToken + "\"";
			}

			// The "runas" verb asks Windows for elevation and works only with UseShellExecute; a
			// refused elevation prompt surfaces as an exception that the catch logs.
			var processStartInfo = new ProcessStartInfo(drvUtility, args)
			{
				CreateNoWindow = false,
				WindowStyle = ProcessWindowStyle.Normal,
				UseShellExecute = true,
				Verb = "runas"
			};
			using System.Diagnostics.Process? proc = System.Diagnostics.Process.Start(processStartInfo);
			if (proc == null)
			{
				_logger.LogError("Failed to launch ndrvu.exe for Printer Driver Upload Wizard");
				return;
			}
			await proc.WaitForExitAsync();
			_logger.WithProperty("exitCode", proc.ExitCode)
				.LogInformation("Printer Driver Upload Wizard process exited");
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Failed to launch Printer Driver Upload Wizard");
		}
	}

	/// <summary>
	/// With the gateway off, the caller's url is passed as is, so a null url leaves the utility
	/// with only "upldrv" and a trailing space.
	/// </summary>
	public async Task DisplayUploadWizard(string? url)
	{
		bool gatewayEnabled = _gatewayInteraction.IsGatewayEnabled();
		if (gatewayEnabled)
		{
			bool passedInUrl = ! string.IsNullOrEmpty(url);
			var gatewayUri = _gatewayInteraction.GetGatewayUri();
			if (gatewayUri == null)
			{
				_logger.LogError("No URL specified and no GatewayUrl configured");
				return;
			}
			if (passedInUrl)
			{
				_logger.WithProperty("ignoredUrl", url)
					.WithProperty("gatewayUrl", gatewayUri)
					.LogWarning("Ignoring specified URL and using the configured GatewayUrl instead");
			}

			// The configured gateway URI always wins over a passed URL, which is only logged as
			// ignored.
			url = gatewayUri.ToString();
		}
		await CallDrvUtility(func: "upldrv", url);
	}
	
	public async Task DisplayModifyWizard(string url)
	{
		bool gatewayEnabled = _gatewayInteraction.IsGatewayEnabled();
		if (gatewayEnabled)
		{
			var gatewayUri = _gatewayInteraction.GetGatewayUri();
			if (gatewayUri == null)
			{
				_logger.LogError("No GatewayUrl configured");
				return;
			}
			string index;
			// Only the driver index is kept from the caller's value: for an absolute URL, trailing
			// slashes are trimmed first so the text after the last '/' is a segment rather than
			// empty; a bare value with no '/' is taken as the index itself; a relative path with
			// '/' is rejected.
			if (Uri.TryCreate(url, UriKind.Absolute, out var indexUrl))
			{
				index = indexUrl.AbsolutePath.TrimEnd('/').SubstringAfterLast('/');
			}
			else if (! url.Contains('/'))
			{
				index = url;
			}
			else
			{
				_logger.WithProperty("url", url).LogError("No driver index found in URL");
				return;
			}

			// The index becomes the path of the configured gateway URI, so the host in the
			// caller's URL is never used.
			url = new UriBuilder(gatewayUri).WithPath(index).ToString();
		}
		await CallDrvUtility(func: "moddrv", url);
	}
}
