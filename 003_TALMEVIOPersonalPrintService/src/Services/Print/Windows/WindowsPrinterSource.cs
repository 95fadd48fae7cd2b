/*
 * Enumerates local printers through Win32 and maps each to LocalPrinter. GetLocalPrintersOrThrow
 * lets enumeration errors reach the caller, while GetLocalPrintersAsync runs it on a thread-pool
 * thread, logs any exception and returns an empty collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.Win32.Print;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Windows;

/// <summary>
/// Retrieves the locally installed printers via the Win32 API.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public class WindowsPrinterSource(ILogger<WindowsPrinterSource> logger) : ILocalPrinterSource
{
    public IEnumerable<LocalPrinter> GetLocalPrintersOrThrow()
    {
        var printers = PrinterInfo.GetPrinters(TALMEVIO.Win32.PrinterEnumFlags.PRINTER_ENUM_LOCAL, null);
        
        // The IsEnabled check avoids building the name list when trace logging is off.
        if (logger.IsEnabled(LogLevel.Trace))
            logger.WithProperty("printers", printers.Select(x => x.Name).ToList()).LogTrace("Retrieved local printer names via Win32 API");
        
        return printers.Select(p => new LocalPrinter(p)).ToList();
    }

    /// <summary>
    /// The catch inside the delegate means enumeration errors give an empty result rather than a
    /// faulted task.
    /// </summary>
    public Task<IEnumerable<LocalPrinter>> GetLocalPrintersAsync() => Task.Run(() =>
    {
        try
        {
            return GetLocalPrintersOrThrow();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to retrieve Windows printers");
            return Array.Empty<LocalPrinter>();
        }
    });
}
