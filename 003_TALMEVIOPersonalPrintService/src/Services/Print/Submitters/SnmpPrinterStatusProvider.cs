/*
 * Queries a managed printer's status over SNMP. A SnmpPrinterStatus is always returned instead of
 * an exception. IsEnabled stays false when checks are disabled in configuration, when the printer
 * definition does not qualify, or when its SNMP settings cannot be converted. Query failures set
 * ErrorMessage. GetStatusAsync resolves the host and queries a single address directly. With
 * several addresses it races them with staggered starts. The address that answers first is stored
 * in a static cache keyed by host and port, so the next lookup starts with that address.
 */
using System.Net;
using System.Net.Sockets;
using TALMEVIO.Logging.Structured;
using TALMEVIO.Net;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.SNMP;
using TALMEVIO.SNMP.Config;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;

public class SnmpPrinterStatusProvider : ISnmpPrinterStatusProvider
{
    /// <summary>
    /// Static, so every instance in the process shares the remembered winning addresses.
    /// </summary>
    private static readonly IPreferredAddressCache AddressCache = new DefaultPreferredAddressCache();
    private readonly IOptionsMonitor<PrintingConfiguration> _printingOptions;
    private readonly ILogger<SnmpPrinterStatusProvider> _logger;

    public SnmpPrinterStatusProvider(IOptionsMonitor<PrintingConfiguration> printingOptions,
        ILogger<SnmpPrinterStatusProvider> logger)
    {
        _printingOptions = printingOptions;
        _logger = logger;
    }

    public async Task<SnmpPrinterStatus> GetSnmpPrinterStatusAsync(ManagedPrinter p)
    {
        var status = new SnmpPrinterStatus();

        // A null current value counts as checks not disabled.
        if (_printingOptions.CurrentValue?.DisableStatusChecks ?? false)
        {
            _logger.LogTrace("Skipping SNMP printer status checks due to Printing:DisableStatusChecks");
            return status;
        }

        // The comm type is compared after upper-casing, so "tcpip/pjl" qualifies while "TCPIP/IPP"
        // does not. Failing any condition returns the status with IsEnabled false and no error.
        if (p.SnmpConfig == null || !p.CheckStatusBeforePrinting || !p.IsSnmpEnabled || !p.PrinterIsDirect ||
            string.IsNullOrEmpty(p.PrinterTcpHost) ||
            p.PrinterCommType.ToUpperInvariant() is not ("TCPIP/SOCK" or "TCPIP/PJL" or "TCPIP/ZPL" or "TCPIP/LPD"))
        {
            _logger.WithProperty("checkStatusBeforePrinting", p.CheckStatusBeforePrinting)
                .WithProperty("snmpEnabled", p.IsSnmpEnabled)
                .WithProperty("direct", p.PrinterIsDirect)
                .WithProperty("tcpHost", p.PrinterTcpHost)
                .WithProperty("commType", p.PrinterCommType)
                .LogTrace("Skipping SNMP printer status checks due to printer definition");
            return status;
        }

        SNMP_Config cfg;

        try
        {
            // A conversion failure returns with ErrorMessage set and IsEnabled still false.
            cfg = p.SnmpConfig.ToSnmpConfig();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Invalid printer SNMP configuration");
            status.ErrorMessage = "Invalid SNMP configuration";
            return status;
        }

        using var _ = _logger.WithProperty("printerTcpHost", p.PrinterTcpHost)
            .WithProperty("printerName", p.Id.PrinterName)
            .BeginScope();

        // The configuration is read again on each call, so changed retry and timeout settings
        // apply to the next status check; a missing SNMP section falls back to the defaults of
        // SnmpConfiguration.
        var config = _printingOptions.CurrentValue?.SNMP ?? new SnmpConfiguration();

        cfg.TransportConfig = new UDPTransportConfig
        {
            MaxRetries = config.MaxRetries,
            Timeout = config.Timeout
        };

        // From here on, failures are reported with IsEnabled true and an ErrorMessage.
        status.IsEnabled = true;

        try
        {
            _logger.LogDebug("Retrieving printer SNMP status");
            status.Status = await GetStatusAsync(p, cfg);
            _logger.WithProperty("errorMessage", status.ErrorMessage)
                .WithProperty("deviceStatus", status.Status?.DeviceStatus)
                .WithProperty("printerStatus", status.Status?.PrinterStatus)
                .WithProperty("errorsDetected", status.Status?.ErrorsDetected)
                .LogDebug("Determined printer SNMP status");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to retrieve printer SNMP status");
            // This also catches the IOException produced when every address attempt failed.
            status.ErrorMessage = "Printer SNMP status failed";
        }

        return status;
    }

    /// <summary>
    /// Used together with the DNS name as the key of the preferred-address cache.
    /// </summary>
    private const int Port = 161;

    private static async Task<SNMP_PrinterStatus> GetStatusAsync(ManagedPrinter p, SNMP_Config cfg)
    {
        var entry = await NetUtils.DnsGetHostEntryIfNotIPAddressAsync(p.PrinterTcpHost);
        // Only IPv4 and IPv6 addresses are kept, so other address families count as unresolved.
        var ipAddresses = entry.AddressList
            .Where(x => x.AddressFamily is AddressFamily.InterNetwork or AddressFamily.InterNetworkV6)
            .ToList();
        switch (ipAddresses.Count)
        {
            case 0:
                throw new IOException("Could not resolve IP addresses for host: " + p.PrinterTcpHost);
            case 1:
                return await new SNMP_Printer(ipAddresses[0], cfg).GetPrinterStatusAsync();
            default:
                {
                    var dnsName = p.PrinterTcpHost!;

                    // The preferred family is parsed from the printer's PrinterTcpFamily setting.
                    var first = GetFirstAddress(dnsName, ipAddresses, ManagedJob.ParseAddressFamily(p.PrinterTcpFamily));
                    if (first == null)
                    {
                        throw new IOException("Could not resolve first IP address for host: " + p.PrinterTcpHost);
                    }

                    // Moving the chosen address to index 0 gives it no start delay, and the others
                    // keep their relative order; for example, [A, B, C] with C chosen becomes [C,
                    // A, B], which start at 0, 150 and 300 ms.
                    if (!first.Equals(ipAddresses[0]))
                    {
                        ipAddresses.Remove(first);
                        ipAddresses.Insert(0, first);
                    }

                    // Only the first non-null status completes this source, and later successful
                    // attempts are ignored because TrySetResult returns false.
                    var tcs = new TaskCompletionSource<SNMP_PrinterStatus>();

                    var cts = new CancellationTokenSource();

                    // Awaiting tcs.Task below returns as soon as one attempt succeeds, while this
                    // background task waits for all attempts to finish.
                    _ = Task.Run(async () =>
                        {
                            var exceptions = await Task.WhenAll(ipAddresses.Select((x, idx) => TryParallelStatusAsync(tcs, dnsName, x, idx, cfg, cts.Token)));
                            // Still incomplete after all attempts means none delivered a status.
                            // The resulting IOException lists every address and wraps the first
                            // recorded exception, which can be null if the attempts only returned
                            // null statuses.
                            if (!tcs.Task.IsCompleted)
                            {
                                var ex = exceptions.FirstOrDefault(x => x != null);
                                tcs.TrySetException(new IOException("Failed to determine SNMP printer status using the following IP addresses: " + string.Join(", ", ipAddresses), ex));
                            }
                        },
                        cts.Token);

                    return await tcs.Task;
                }
        }
    }

    /// <summary>
    /// A cached address is used only while it is still among the resolved addresses. Otherwise the
    /// first address of the preferred family is chosen, falling back to the first address overall.
    /// For example, with [v6, v4] and a preferred InterNetwork family, v4 is chosen.
    /// </summary>
    private static IPAddress? GetFirstAddress(string dnsName, List<IPAddress> ipAddresses, AddressFamily preferredFamily)
    {
        var cachedAddress = AddressCache.GetPreferredAddress(dnsName, Port);
        if (cachedAddress != null && ipAddresses.Any(x => cachedAddress.Equals(x)))
            return cachedAddress;
        if (preferredFamily == AddressFamily.Unknown)
        {
            return ipAddresses.FirstOrDefault();
        }
        return ipAddresses.FirstOrDefault(x => x.AddressFamily == preferredFamily) ?? ipAddresses.FirstOrDefault();
    }
    
    /// <summary>
    /// Returns exceptions instead of throwing them, so Task.WhenAll collects every outcome and the
    /// caller can choose one to report.
    /// </summary>
    private static async Task<Exception?> TryParallelStatusAsync(TaskCompletionSource<SNMP_PrinterStatus> tcs, string dnsName, IPAddress address, int addressIndex, SNMP_Config config, CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }
        if (addressIndex != 0)
        {
            try
            {
                // we prefer the address family of the hostname, so we will wait a bit before trying the others
                await Task.Delay(addressIndex * 150, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // Cancellation during the stagger delay ends the attempt quietly instead of
                // reporting an error.
                return null;
            }
        }
        try
        {
            var printer = new SNMP_Printer(address, config);
            var status = await printer.GetPrinterStatusAsync();
            // A null status does not complete the race, and only the attempt whose TrySetResult
            // succeeds writes its address to the cache, so the cache records the actual winner.
            if (!cancellationToken.IsCancellationRequested && status != null && tcs.TrySetResult(status))
            {
                AddressCache.SetPreferredAddress(dnsName, Port, address);
            }
        }
        catch (Exception ex)
        {
            return ex;
        }
        return null;
    }
}
