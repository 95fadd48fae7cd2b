/*
 * Scans an IP range for printers by running the nfindprt executable with the range, netmask and
 * SNMP community. It captures the standard output and passes it to
 * IpRangeScanPrinter.ParseFindPrtOutput as tab-separated text. The argument checks throw, but any
 * failure while running or parsing is logged and gives a null result, as does empty output.
 */
using System.Diagnostics;
using TALMEVIO.Logging;
using TALMEVIO.Net;

namespace TALMEVIO.PrinterQuery;

public class Nfindprt
{
    public NfindPrtResuts Scan(IPAddressRange ipAddressRange, Netmask netmask, 
        string snmpCommunity = "public")
    {
        NfindPrtResuts results = null;

        if (snmpCommunity == null || snmpCommunity.Trim() == "")
        {
            throw new ArgumentException("snmpCommunity parameter cannot be null or blank", nameof(snmpCommunity));
        }

        // This is checked before logging or starting the process, so a missing executable surfaces
        // as an exception rather than a null result.
        if (!File.Exists(_nfindprtPath)) {
            throw new ArgumentException("Cannot locate nfindprt at path " + _nfindprtPath);
        }
        // The community string is masked in the log.
        Log.Info($"Scanning for printers via snmp: " + 
            $"Start: {ipAddressRange.Start}; " + 
            $"Stop: {ipAddressRange.Stop}; " + 
            $"Netmask: {netmask}; " + 
            $"Community: ****");

        try {
            Process process = new Process {
                StartInfo = new ProcessStartInfo {
                    FileName = _nfindprtPath,
                    ArgumentList = { $"{ipAddressRange.Start}", $"{ipAddressRange.Stop}", $"{netmask}",
                                     "-C", snmpCommunity, "-t" },
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                }
            };

            process.Start();
            // Reading all the output before WaitForExit keeps the child from blocking on a full
            // output pipe.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            // Empty output leaves results null, which the check below logs as an error.
            if (!string.IsNullOrEmpty(output)) {
                results = new NfindPrtResuts
                {
                    Printers = IpRangeScanPrinter.ParseFindPrtOutput(output, SeparatorType.Tab)
                };
            }
        }
        catch (Exception ex) {
            Log.Error("Exception in Nfindprt.Scan: " + ex.Message);
        }

        if (results?.Printers != null)
        {
            Log.Info($"Found {results.Printers.Count} printer(s) in {ipAddressRange.Start} - {ipAddressRange.Stop}.");
        }
        else {
            Log.Error($"Error scanning IP range {ipAddressRange.Start} - {ipAddressRange.Stop}.");
        }

        return results;
    }
    
    /// <summary>
    /// The path is resolved when the object is constructed. If ProgramW6432 is unset, Path.Combine
    /// gets null and construction throws.
    /// </summary>
    private readonly string _nfindprtPath = Path.Combine(Environment.GetEnvironmentVariable("ProgramW6432"), "TALMEVIO", "VPSX EOM", "bin",  @"nfindprt.exe");
}
