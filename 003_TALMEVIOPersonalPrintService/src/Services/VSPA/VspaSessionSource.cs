/*
 * Builds and caches the VSPA session for the current user from the user's group names plus a
 * terminal name and IP address. GetSessionInfoAsync returns the cached session unless forceRefresh
 * is set. Otherwise it walks the modes from GetModesToTry, asks the source registered for each
 * mode, and keeps the first non-empty name and the first non-empty IP separately, so the two may
 * come from different modes. Group names are read only on Windows.
 */
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.Win32;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.VSPA;

/// <inheritdoc />
public class VspaSessionSource : IVspaSessionSource
{
    private readonly IOptionsMonitor<VspaConfiguration> _vspaConfiguration;
    private readonly IEnumerable<IVspaTerminalInfoSource> _terminalInfoSources;
    private readonly ILogger<VspaSessionSource> _logger;
    /// <summary>
    /// Null until the first GetSessionInfoAsync call completes. After that it is only ever replaced
    /// by a fully built session.
    /// </summary>
    private VspaSession? _session;

    /// <summary>
    /// Initializes a new instance of the <see cref="VspaSessionSource"/> class.
    /// </summary>
    /// <param name="vspaConfiguration">An instance of <see cref="VspaConfiguration"/>.</param>
    /// <param name="terminalInfoSources">An enumerable of instances that implement <see cref="IVspaTerminalInfoSource"/>.</param>
    /// <param name="logger">An instance of <see cref="ILogger"/>.</param>
    public VspaSessionSource(
        IOptionsMonitor<VspaConfiguration> vspaConfiguration,
        IEnumerable<IVspaTerminalInfoSource> terminalInfoSources,
        ILogger<VspaSessionSource> logger)
    {
        _vspaConfiguration = vspaConfiguration;
        _terminalInfoSources = terminalInfoSources;
        _logger = logger;
    }

    private IEnumerable<VspaTerminalInfoMode> GetModesToTry()
    {
        // A configured list with at least one mode replaces the default order entirely. A null
        // configuration, a null array or an empty array falls back to the default list below.
        var configured = _vspaConfiguration.CurrentValue?.TerminalInfoModes;
        if (configured is { Length: > 0 })
        {
            return configured;
        }

        // Default priority scheme to be used if not configured:
        return
        [
            VspaTerminalInfoMode.Citrix,
            VspaTerminalInfoMode.VMware,
            VspaTerminalInfoMode.LocalMachine,
        ];
    }

    /// <inheritdoc />
    public async Task<VspaSession> GetSessionInfoAsync(bool forceRefresh = false)
    {
        if (_session is not null && forceRefresh == false)
        {
            return _session;
        }

        // Cached only after the lookups, so a concurrent caller never sees this session with no
        // terminal or IP yet.
        var session = new VspaSession { UserGroups = GetUserGroups() };

        var modesToTry = GetModesToTry();

        VspaTerminalInfoMode? nameMode = null;
        string? name = null;

        VspaTerminalInfoMode? ipMode = null;
        string? ip = null;

        foreach (var mode in modesToTry)
        {
            // Only the first registered source for a mode is used. A mode with no registered
            // source is logged at trace level and skipped.
            var source = _terminalInfoSources.FirstOrDefault(x => x.Mode == mode);
            if (source is null)
            {
                _logger.WithProperty("mode", mode)
                    .LogTrace("VSPA Terminal info mode is not supported on this platform");
                continue;
            }

            // Once a mode yields a name, later modes are not asked for one, but they may still be
            // asked for the IP. Example: if Citrix returns a name but no IP and VMware returns an
            // IP, Terminal comes from Citrix and IpAddress comes from VMware.
            if (nameMode is null)
            {
                name = await source.GetNameAsync(forceRefresh);
                if (string.IsNullOrEmpty(name) == false)
                {
                    nameMode = mode;
                }
            }

            if (ipMode is null)
            {
                ip = await source.GetIpAddressAsync(forceRefresh);
                if (string.IsNullOrEmpty(ip) == false)
                {
                    ipMode = mode;
                }
            }

            // Stop when both values have been found.
            if (nameMode is not null && ipMode is not null)
            {
                break;
            }
        }

        // If no mode yields a value, Terminal or IpAddress holds the empty or null result of the
        // last source that was asked.
        session.Terminal = name;
        session.IpAddress = ip;
        _session = session;

        _logger.WithProperty("nameMode", nameMode)
            .WithProperty("name", _session.Terminal)
            .WithProperty("ipAddressMode", ipMode)
            .WithProperty("ipAddress", _session.IpAddress)
            .WithProperty("userGroups", _session.UserGroups)
            .LogInformation("Determined VSPA session information");

        return _session;
    }

    private static List<string> GetUserGroups()
    {
        // On other platforms UserGroups becomes an empty list, never null.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return GetWindowsUserGroups();
        }
        else
        {
            return [];
        }
    }

    [SupportedOSPlatform("windows")]
    private static List<string> GetWindowsUserGroups() => 
        UserGroup.GetCurrentUserGroups().Select(g => g.Name).ToList();
}
