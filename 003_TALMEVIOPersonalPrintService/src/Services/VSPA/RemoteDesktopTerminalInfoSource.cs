/*
 * Reports the Remote Desktop client's name and IP address for the current session, querying once
 * and caching both in shared fields until a caller passes forceRefresh. Either getter triggers the
 * query, so a later call reuses the first result.
 */
using System.Net.Sockets;
using TALMEVIO.Net.TerminalServices;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.Win32;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.VSPA;

#pragma warning disable CA1416

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public class RemoteDesktopTerminalInfoSource : IVspaTerminalInfoSource
{
	private readonly ILogger<RemoteDesktopTerminalInfoSource> _logger;
	private bool _initialized;
	private string _name;
	private string _ip;

	public VspaTerminalInfoMode Mode => VspaTerminalInfoMode.RemoteDesktop;

	public RemoteDesktopTerminalInfoSource(ILogger<RemoteDesktopTerminalInfoSource> logger)
		=> _logger = logger;

	public Task<string> GetNameAsync(bool forceRefresh = false)
	{
		EnsureInitialized(forceRefresh);
		return Task.FromResult(_name);
	}

	public Task<string> GetIpAddressAsync(bool forceRefresh = false)
	{
		EnsureInitialized(forceRefresh);
		return Task.FromResult(_ip);
	}

	private void EnsureInitialized(bool forceRefresh = false)
	{
		if (_initialized && !forceRefresh) return;
		// Set before querying, so a failed query is logged once and not retried without
		// forceRefresh; the fields then keep their earlier values, or null.
		_initialized = true;
		try
		{
			var client = TerminalServices.QueryClientInfo();
			// Set name and IP.
			_name = client.ClientName;
			// A null client address yields a null IP.
			_ip = client.ClientAddress?.ToString();
		}
		catch (Exception ex)
		{
			_logger.LogWarning(ex, "Failed to obtain Windows Remote Desktop Services session information");
		}
	}
}
