/*
 * Enumerates printers on one server and returns their details. Unless DisableBulk is set, a single
 * detailed query runs in the background under Timeout, and any exception from it is logged and
 * falls through to the slower path. That path enumerates basic printer data under the same timeout
 * and then opens each printer in turn to upgrade its entry. Printers that cannot be opened or
 * queried are returned with the data already held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Win32;
using TALMEVIO.Win32.Print;
using TALMEVIO.Logging;
using TALMEVIO.Migration.WebApi.Util;

namespace TALMEVIO.Migration.Agent
{
    [SupportedOSPlatform("windows")]
    public class PrinterQuery
    {
        public string Server { get; }
        public bool DisableBulk { get; set; }
        /// <summary>
        /// Default enumeration covers local queues, connections and the named server.
        /// </summary>
        public PrinterEnumFlags Flags { get; set; } = PrinterEnumFlags.Local | PrinterEnumFlags.Connections | PrinterEnumFlags.Name;
        public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(10);
        private readonly ILogger _logger = Log.GetLogger<PrinterQuery>();

        /// <summary>
        /// A null scanParams keeps the default of bulk enabled with a ten-minute timeout.
        /// </summary>
        public PrinterQuery(string server, ScanParameters scanParams = null)
        {
            Server = server;
            if (scanParams != null)
            {
                DisableBulk = scanParams.DisableBulkDetailPrinterQuery;
                Timeout = scanParams.PrinterQueryTimeout;
            }
        }

        /// <summary>
        /// Queries printers from a print server, first attempting a bulk query for efficiency,
        /// then falling back to individual queries if necessary.
        /// </summary>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        /// <returns>List of printer information objects</returns>
        public async Task<List<PrinterInfo>> QueryPrintersAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                if (!DisableBulk)
                {
                    // Success returns immediately. Any exception from this call is caught below
                    // and leads to the basic path with the same token.
                    return await ThreadUtils.RunInBackgroundWithTimeout(
                        () => PrinterInfo.GetDetailedPrinters(Flags, Server, true),
                        Timeout,
                        cancellationToken,
                        "Detailed printer query");
                }
            }
            catch (Exception e)
            {
                _logger.LogEvent(LogEvents.Instance.AgentDetailedPrinterQueryFailed, Server, e);
            }

            // Not inside the try, so a failure or timeout of the basic query reaches the caller.
            var basicPrinters = await ThreadUtils.RunInBackgroundWithTimeout(
                () => PrinterInfo.GetBasicPrinters(Flags, Server),
                Timeout,
                cancellationToken,
                "Basic printer query");

            // The per-printer queries run one after another when ToList forces the lazy Select.
            // They run outside the timeout wrapper, so Timeout does not bound them.
            return basicPrinters.Select(p => QueryIndividualPrinter(p)).ToList();
        }

        /// <summary>
        /// Queries detailed information for an individual printer.
        /// Attempts multiple information levels to retrieve printer details.
        /// </summary>
        /// <param name="basicInfo">Basic printer information</param>
        /// <returns>Detailed printer information or basic information if detailed query fails</returns>
        private PrinterInfo QueryIndividualPrinter(PrinterInfo basicInfo)
        {
            // Starts with the basic entry, so each failure path still returns something for this
            // printer.
            var p = basicInfo;

            try
            {
                using (var printer = new Printer(basicInfo.Name, AccessMask.PRINTER_ACCESS_USE))
                {
                    try
                    {
                        // The detailed query is tried first, and a result returns at once without
                        // the port-level fallback.
                        return printer.GetDetailedPrinterInfo(true);
                    }
                    catch (Exception e)
                    {
                        _logger.LogEvent(
                            LogEvents.Instance.AgentIndividualPrinterScanFailed, 
                            Server, 
                            basicInfo.Name, 
                            2, 
                            e);
                    }

                    try
                    {
                        // Replaces the result with the port-level info, but DriverName and Comment
                        // are then copied from the basic entry onto it.
                        p = printer.GetPrinterInfoWithPort();
                        p.DriverName = basicInfo.DriverName;
                        p.Comment = basicInfo.Comment;
                    }
                    catch (Exception e)
                    {
                        _logger.LogEvent(
                            LogEvents.Instance.AgentIndividualPrinterScanFailed, 
                            Server, 
                            basicInfo.Name, 
                            5, 
                            e);
                    }
                }
            }
            catch (Exception e)
            {
                // If the printer cannot be opened, neither query is tried and the basic entry is
                // returned.
                _logger.LogEvent(LogEvents.Instance.AgentOpenIndividualPrinterFailed, Server, basicInfo.Name, e);
            }
            
            return p;
        }
    }
}
