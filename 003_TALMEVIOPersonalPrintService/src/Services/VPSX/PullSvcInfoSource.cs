/*
 * Works out whether the VPSX Pull Service is enabled and which IPP port it listens on. It finds
 * the install directory in the registry, then reads drvstart.ini and, only when the service is
 * enabled, pullstart.ini. Results are loaded lazily on the first call on Windows and kept in
 * instance fields for later calls. Off Windows nothing is loaded, so the answers stay false and
 * 7631. Every missing key, file, value or read error falls back to those defaults and is logged,
 * not thrown.
 */
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

using Microsoft.Win32;

using TALMEVIO.Logging.Structured;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    /// <summary>
    /// Source for <see cref="IPullSvcInfoSource"/> instances.
    /// </summary>
    public class PullSvcInfoSource : IPullSvcInfoSource
    {
        /// <summary>
        /// Returned when pullstart.ini is absent or unreadable, has no usable TCPPORTI, or when the
        /// service is disabled so that the file is never read.
        /// </summary>
        private const int DefaultIppPort = 7631;

        private readonly ILogger<PullSvcInfoSource> _logger;

        /// <summary>
        /// Set on every return path of LoadAsync after the registry is opened, so a failed lookup
        /// is not retried on later calls.
        /// </summary>
        private bool _loaded = false;
        private bool _enabled = false;
        private int _ippPort = DefaultIppPort;

        /// <summary>
        /// Initializes a new instance of the <see cref="PullSvcInfoSource"/> class.
        /// </summary>
        /// <param name="logger">Instance of <see cref="ILogger{PullSvcInfoSource}"/>.</param>
        public PullSvcInfoSource(ILogger<PullSvcInfoSource> logger)
        {
            _logger = logger;
        }

        /// <inheritdoc/>
        public async Task<bool> IsPullServiceEnabledAsync()
        {
            // The Windows check lets LoadAsync, which uses the registry, run only where it is
            // supported.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                if (!_loaded)
                {
                    await LoadAsync();
                }
            }

            return _enabled;
        }

        /// <inheritdoc/>
        public async Task<int> GetIppPortAsync()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                if (!_loaded)
                {
                    await LoadAsync();
                }
            }

            return _ippPort;
        }

        /// <summary>
        /// Loads the Pull Service information from the registry and configuration files.
        /// </summary>
        /// <returns>A task representing the asynchronous operation.</returns>
        [SupportedOSPlatform("windows")]
        private async Task LoadAsync()
        {
            // Determine the Pull Service installation directory from the registry
            using RegistryKey? regKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
            using RegistryKey? subKey = regKey.OpenSubKey("Software\\Example Systems, Inc.\\VPSX Printer Driver Management");

            // A missing key still counts as loaded, so the registry isn't read again and the
            // defaults stay.
            if (subKey == null)
            {
                _logger.LogWarning("VPSX Printer Driver Management registry key not found - Assuming Pull Service is disabled");
                _loaded = true;
                return;
            }

            // ToString is used because the registry value's type isn't checked.
            string? installDir = subKey.GetValue("Install Directory")?.ToString();
            if (installDir == null)
            {
                _logger.LogWarning("VPSX Printer Driver Management 'Install Directory' registry value not found - Assuming Pull Service is disabled");
                _loaded = true;
                return;
            }

            // The finally marks loading as done even if reading the files throws, so later calls
            // reuse the defaults instead of trying again.
            try
            {
                await LoadDrvstartIniAsync(installDir);
                // The port file is consulted only for an enabled service, so a disabled one
                // reports the default port.
                if (_enabled)
                {
                    await LoadPullStartIniAsync(installDir);
                }
            }
            finally
            {
                _loaded = true;
            }
        }

        /// <summary>
        /// Loads the Pull Service information from the drvstart.ini configuration file.
        /// </summary>
        /// <param name="installDir">Installation directory for the Pull Service.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        private async Task LoadDrvstartIniAsync(string installDir)
        {
            string drvstartPath = Path.Combine(installDir, "drvstart.ini");

            if (!File.Exists(drvstartPath))
            {
                _logger.LogWarning("drvstart.ini not found - Assuming Pull Service is disabled");
                return;
            }

            try
            {
                bool found = false;
                // Keywords reach this callback already uppercased, so "pullservice=yes" matches.
                // Only "YES" or "Y" in any case enables the service; "1" or "TRUE" do not. If the
                // keyword appears more than once, the last line wins.
                await ParseIniAsync(drvstartPath, (keyword, value) =>
                {
                    if (keyword == "PULLSERVICE")
                    {
                        _enabled = "YES".Equals(value, StringComparison.OrdinalIgnoreCase) ||
                                    "Y".Equals(value, StringComparison.OrdinalIgnoreCase);
                        found = true;

                        _logger.WithProperty("pullservice", _enabled).LogInformation("Found PULLSERVICE keyword");
                    }
                });

                if (!found)
                {
                    _logger.LogInformation("No PULLSERVICE keyword found in drvstart.ini - Assuming Pull Service is disabled");
                }
            }
            catch (Exception ex)
            {
                // The file is read in full before any line is handled, so a read failure leaves
                // _enabled false.
                _logger.LogError(ex, "Failed to read drvstart.ini - Assuming Pull Service is disabled");
            }
        }

        /// <summary>
        /// Loads the Pull Service information from the pullstart.ini configuration file.
        /// </summary>
        /// <param name="installDir">Installation directory for the Pull Service.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        private async Task LoadPullStartIniAsync(string installDir)
        {
            string pullStartPath = Path.Combine(installDir, "pullstart.ini");
            if (!File.Exists(pullStartPath))
            {
                _logger.LogWarning("pullstart.ini not found - Assuming default Pull Service IPP port");
                return;
            }

            try
            {
                bool found = false;
                await ParseIniAsync(pullStartPath, (keyword, value) =>
                {
                    // An ordinal match is enough because ParseIniAsync has already uppercased the
                    // keyword.
                    if (!"TCPPORTI".Equals(keyword))
                    {
                        return;
                    }

                    // "TCPPORTI = 8631" gives value "8631" and port 8631. Any integer int.TryParse
                    // accepts is stored as is. A later valid line overrides an earlier one, and an
                    // invalid line after a valid one keeps the earlier port.
                    if (int.TryParse(value, out int portI))
                    {
                        _ippPort = portI;
                        _logger.WithProperty("tcpporti", _ippPort).LogDebug("Determined Pull Service IPP port from pullstart.ini");
                        found = true;
                    }
                    else
                    {
                        _logger.LogError("Invalid TCPPORTI found in pullstart.ini - Assuming default Pull Service IPP port");
                    }
                });

                if (!found)
                {
                    _logger.LogWarning("No TCPPORTI found in pullstart.ini - Assuming default Pull Service IPP port");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to read pullstart.ini - Assuming default Pull Service IPP port");
            }
        }

        /// <summary>
        /// Parses an INI file and invokes an action for each keyword-value pair.
        /// </summary>
        /// <param name="path">Path to the INI file.</param>
        /// <param name="action">Action to invoke.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        private static async Task ParseIniAsync(string path, Action<string, string> action)
        {
            // The whole file is read into memory at once before any line is passed to the
            // callback.
            string[] lines = await File.ReadAllLinesAsync(path);
            foreach (string line in lines)
            {
                // Comment markers are recognised only in the first column, so an indented ";" line
                // is not skipped; it is used only if it contains '='.
                if (line.Length == 0 || line[0] == '*' || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }

                // The split happens at the first '=' only, so "KEY=a=b" yields keyword "KEY" and
                // value "a=b"; lines without '=', such as section headers, are ignored.
                string[] parts = line.Split('=', 2);
                if (parts.Length == 2)
                {
                    // Both sides are trimmed, so spaces around '=' don't matter; only the keyword
                    // is uppercased, and the value keeps its case.
                    action(parts[0].Trim()?.ToUpperInvariant(), parts[1].Trim());
                }
            }
        }
    }
}
