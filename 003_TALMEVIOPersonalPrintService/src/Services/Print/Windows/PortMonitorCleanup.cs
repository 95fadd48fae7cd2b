/*
 * Removes a leftover print-monitor registration under the machine's Print\Monitors registry key
 * once the TALMEVIO port monitor's own product key is gone. The product key is checked first; only
 * when it is absent is the monitors key opened for writing and the named subkey deleted. Failures
 * inside the try are logged, not rethrown.
 */
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System.Runtime.Versioning;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Windows;

[SupportedOSPlatform("windows")]
public class PortMonitorCleanup(ILogger<PortMonitorCleanup> logger) : IPortMonitorCleanup
{
    /// <summary>
    /// The presence of this key alone means the monitor is still installed, so cleanup is skipped.
    /// </summary>
    private const string TalmevioPortMonitorKey = @"SOFTWARE\Northwind Printing Company\TALMEVIO/PortMonitor";
    private const string PrintMonitorsKey = @"SYSTEM\CurrentControlSet\Control\Print\Monitors";
    private const string PrintMonitorsSubKey = "TALMEVIO Port Monitor";

    public void CleanupPortMonitor()
    {
        // Only existence is tested, and the handle is disposed before the writable open below.
        using (var talmevioKey = Registry.LocalMachine.OpenSubKey(TalmevioPortMonitorKey))
        {
            if (talmevioKey is not null)
            {
                logger.LogInformation("TALMEVIO/PortMonitor is still installed. No clean-up required.");
                return;
            }
        }

        logger.LogInformation("TALMEVIO/PortMonitor is not installed. Checking for leftover registration...");

        // Write access is needed for DeleteSubKeyTree.
        using var monitorsKey = Registry.LocalMachine.OpenSubKey(PrintMonitorsKey, writable: true);

        try
        {
            if (monitorsKey is null)
            {
                logger.WithProperty("key", PrintMonitorsKey)
                    .LogWarning("Could not open registry key to check for leftover TALMEVIO/PortMonitor registration.");
                return;
            }

            var subKeyNames = monitorsKey.GetSubKeyNames();
            // LINQ Contains matches names exactly and case-sensitively.
            if (!subKeyNames.Contains(PrintMonitorsSubKey))
            {
                logger.LogInformation("No leftover TALMEVIO/PortMonitor registration detected.");
                return;
            }

            // Passing false avoids an exception if the subkey disappears between listing and
            // deletion.
            monitorsKey.DeleteSubKeyTree(PrintMonitorsSubKey, false);
            logger.LogInformation("TALMEVIO/PortMonitor registration removed successfully.");
        }
        catch (Exception exception)
        {
            // Swallowing the error lets the caller carry on.
            logger.LogError(exception, "Failed to clean-up TALMEVIO/PortMonitor registration.");
        }
    }
}
