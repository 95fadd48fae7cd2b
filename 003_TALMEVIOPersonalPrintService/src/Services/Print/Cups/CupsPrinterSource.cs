/*
 * Lists CUPS destinations as LocalPrinter entries. The CUPS destination name becomes FullName, and
 * the "printer-info" option becomes DisplayName. The throwing variant does the synchronous work.
 * The async variant runs it on the thread pool and turns any failure into a logged error and an
 * empty result.
 */
using System.Runtime.Versioning;
using TALMEVIO.Cups;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Cups;

[SupportedOSPlatform("linux")]
[SupportedOSPlatform("osx")]
public class CupsPrinterSource : ILocalPrinterSource
{
    private readonly ICupsInterface _cupsInterface;
    private readonly ILogger<CupsPrinterSource> _logger;
    
    public CupsPrinterSource(ICupsInterface cupsInterface, ILogger<CupsPrinterSource> logger)
    {
        _cupsInterface = cupsInterface;
        _logger = logger;
    }

    public IEnumerable<LocalPrinter> GetLocalPrintersOrThrow()
    {
        // A destination without a "printer-info" option gets the default value of the option pair
        // as its DisplayName. ToList materializes the list so that the trace log and the caller
        // see the same single enumeration.
        var list = _cupsInterface.GetDestinations()
            .Select(destination => new LocalPrinter
            {
                DisplayName = destination.Options.FirstOrDefault(o => o.Key == "printer-info").Value,
                FullName = destination.Name
            }).ToList();
        // The check avoids building a dictionary per printer when trace logging is off.
        if (_logger.IsEnabled(LogLevel.Trace))
        {
            _logger.WithProperty("printers", list.Select(x => new Dictionary<string, object?>
            {
                { "displayName", x.DisplayName },
                { "fullName", x.FullName }
            })).LogTrace("Retrieved local printers via CUPS API");
        }

        return list;
    }

    public Task<IEnumerable<LocalPrinter>> GetLocalPrintersAsync()
    {
        return Task.Run(() =>
        {
            try
            {
                return GetLocalPrintersOrThrow();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to retrieve CUPS printers");
                // Callers of the async method never see the exception. An empty array here cannot
                // be told apart from having no printers.
                return Array.Empty<LocalPrinter>();
            }
        });
    }
}
