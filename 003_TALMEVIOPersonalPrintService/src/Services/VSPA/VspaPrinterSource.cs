using System.Net.Http;
using TALMEVIO.Extensions;
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.PrintServer.VSPA;
using TALMEVIO.Gateway.API.Models;
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.VSPA;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.VSPA;

/// <summary>
/// Provides access to VSPA printer data from the TALMEVIO/Gateway.
/// </summary>
public sealed class VspaPrinterSource : IVspaPrinterSource, IDisposable
{
    private readonly IGatewayClient _gatewayClient;
    private readonly IUserServiceGatewayInteraction _gatewayInteraction;
    private readonly IGatewayStatusService _gatewayStatus;
    private readonly IOptionsMonitor<VspaConfiguration> _vspaConfig;
    private readonly IOptionsMonitor<GeneralServiceConfig> _generalConfig;
    private readonly ILogger<VspaPrinterSource> _logger;
    /// <summary>
    /// One slot, so add, remove and default updates run one at a time against the cached list;
    /// reads in GetVspaPrintersAsync do not take it.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    /// <summary>
    /// Null until the first successful report; null means "never loaded", which is different
    /// from an empty list returned by the gateway.
    /// </summary>
    private List<VspaMappedPrinter>? _printers;

    /// <summary>
    /// Initializes a new instance of the <see cref="VspaPrinterSource"/> class.
    /// </summary>
    /// <param name="gatewayClient">An instance of <see cref="IGatewayClient"/>.</param>
    /// <param name="gatewayInteraction">An instance of <see cref="IUserServiceGatewayInteraction"/>.</param>
    /// <param name="gatewayStatus">An instance of <see cref="IGatewayStatusService"/>.</param>
    /// <param name="vspaConfig">An instance of <see cref="VspaConfiguration"/>.</param>
    /// <param name="generalConfig">An instance of <see cref="GeneralServiceConfig"/>.</param>
    /// <param name="logger">An instance of <see cref="ILogger"/>.</param>
    public VspaPrinterSource(
        IGatewayClient gatewayClient,
        IUserServiceGatewayInteraction gatewayInteraction,
        IGatewayStatusService gatewayStatus,
        IOptionsMonitor<VspaConfiguration> vspaConfig,
        IOptionsMonitor<GeneralServiceConfig> generalConfig,
        ILogger<VspaPrinterSource> logger)
    {
        _gatewayClient = gatewayClient;
        _gatewayInteraction = gatewayInteraction;
        _gatewayStatus = gatewayStatus;
        _vspaConfig = vspaConfig;
        _generalConfig = generalConfig;
        _logger = logger;
    }

    /// <summary>
    /// Gets a collection of <see cref="VspaMappedPrinter"/> associated with the VSPA session reported to the Gateway.
    /// </summary>
    /// <param name="session">Instance of <see cref="VspaSession"/> which contains VSPA session information.</param>
    /// <param name="forceRefresh">Force the service to refresh the results on each call.</param>
    /// <param name="cancellationToken">Cancellation token to signal stop of processing.</param>
    /// <returns>Returns a collection of VSPA printers or null in case of an error.</returns>
    public async Task<IEnumerable<VspaMappedPrinter>?> GetVspaPrintersAsync(
        VspaSession session,
        bool forceRefresh = false,
        CancellationToken cancellationToken = default)
    {
        // The cache is served whenever it exists and no refresh is asked for, even if the gateway
        // has since become unavailable; only a refresh or a first call reaches the gateway.
        if (_printers is not null && forceRefresh == false)
        {
            return _printers;
        }

        // check service is configured to use the TALMEVIO/gateway and it is available for requests
        bool gatewayIsAvailable = await CheckGatewayStatusAsync();
        if (gatewayIsAvailable == false)
        {
            return null;
        }

        try
        {
            // report the gateway for mapping/retrieval from VSPA database
            var roamingDefault = _vspaConfig.CurrentValue.RoamingDefaultPrinter;
            // The roaming default flag is read from the current configuration on every report, so
            // a changed setting applies from the next refresh.
            var printers = await _gatewayClient.ReportVspaSessionAsync(session, roamingDefault, cancellationToken);

            // cast session printers to VSPA printers
            _printers = printers
                .Select(p => new VspaMappedPrinter(p, CreatePrinterUrl(p.PrinterName)))
                .ToList();

            // debug display
            foreach (var printer in _printers)
            {
                _logger.WithProperty("name", printer.PrinterName)
                    .WithProperty("url", printer.Url)
                    .WithProperty("sources", printer.Sources.Select(x => 
                        new Dictionary<string, object>
                        {
                            { "type", x.Type },
                            { "item", x.Item }
                        }))
                    .LogInformation("VSPA printer received");
            }

            return _printers;
        }
        catch (HttpRequestException httpEx) when (httpEx.TryGetGatewayErrorResponse(out GatewayErrorResponse? errorResponse))
        {
            _logger.WithProperty("error", errorResponse?.Error)
                .WithProperty("errorCode", errorResponse?.ErrorCode)
                .WithProperty("errorDescription", errorResponse?.ErrorDescription)
                .LogError(httpEx, "Failed to retrieve VSPA mapped printers due to Gateway error");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to retrieve mapped printers from VSPA database");
        }

        // Both gateway errors and other failures end here with null, which callers cannot tell
        // apart from an unavailable gateway; the previous cache is kept.
        return null;
    }

    /// <summary>
    /// Adds a printer associated with the VSPA session to the Gateway.
    /// </summary>
    /// <param name="session">Instance of <see cref="VspaSession"/> which contains VSPA session information.</param>
    /// <param name="url">URL of the printer to add.</param>
    /// <param name="isDefault">Indicates whether the added printer should be mapped as the current default.</param>
    /// <param name="cancellationToken">Cancellation token to signal stop of processing.</param>
    /// <returns>An awaitable <see cref="Task"/>.</returns>
    public async Task AddPrinterAsync(VspaSession session, string url, bool isDefault = false, CancellationToken cancellationToken = default)
    {
        // check service is configured to use the TALMEVIO/gateway and it is available for requests
        bool gatewayIsAvailable = await CheckGatewayStatusAsync();
        if (gatewayIsAvailable == false)
        {
            return;
        }

        // parse the printer URL
        Uri? printerUri;
        // Only absolute URLs are accepted; a relative path such as "/printers/p1" fails here and
        // nothing is reported.
        bool isValidUri = Uri.TryCreate(url, UriKind.Absolute, out printerUri);
        if (isValidUri == false)
        {
            _logger.WithProperty("printerUrl", url)
                .LogError("Failed to report added printer due to invalid printer URL");
            return;
        }

        // extract the printer name from the URI
        var printerName = GetPrinterNameFromUri(printerUri!);

        // avoid race conditions on the printer mapped cache
        await _semaphore.WaitAsync(cancellationToken);

        try
        {
            // check if printer is already mapped
            var mappedPrinter = GetMappedPrinterByName(printerName);
            // The name check ignores case, so "p1" and "P1" count as the same printer and no
            // duplicate is sent to the gateway.
            if (mappedPrinter is not null)
            {
                _logger.WithProperty("printerName", printerName)
                    .LogInformation("Mapped printer already present. Canceling report");
                return;
            }

            // build a desktop printer for this reporting
            var desktopPrinter = new VspaDesktopPrinter
            {
                Type = GetMappingTypeFromConfig(),
                Item = GetMappingItemFromConfig(session),
                Server = GetServerFromUri(printerUri!),
                PrinterName = printerName,
                IsDefault = isDefault,
            };

            // report to VSPA database through TALMEVIO/Gateway
            _logger.WithProperty("printerName", desktopPrinter.PrinterName)
                .WithProperty("server", desktopPrinter.Server)
                .WithProperty("isDefault", isDefault)
                .LogInformation("Adding printer to VSPA database");
            var createdDesktopPrinter = await _gatewayClient.AddVspaDesktopPrinterAsync(desktopPrinter, cancellationToken);
            // The cache is only updated when the gateway returns a created printer; a null result
            // leaves the cache as it was without logging a failure.
            if (createdDesktopPrinter is not null)
            {
                _logger.WithProperty("printerName", desktopPrinter.PrinterName)
                    .LogInformation("Printer added to VSPA database");
                // Only a list already loaded by a report is updated, so a later
                // GetVspaPrintersAsync call still asks the gateway when no report has loaded it yet.
                _printers?.Add(new VspaMappedPrinter
                {
                    PrinterName = desktopPrinter.PrinterName,
                    Server = desktopPrinter.Server,
                    Sources = new List<VspaSessionPrinterSource>
                    {
                        new()
                        {
                            Type = desktopPrinter.Type,
                            Item = desktopPrinter.Item,
                        }
                    },
                    IsDefault = isDefault,
                    Url = CreatePrinterUrl(desktopPrinter.PrinterName),
                });
            }
        }
        catch (HttpRequestException httpEx) when (httpEx.TryGetGatewayErrorResponse(out GatewayErrorResponse? errorResponse))
        {
            _logger.WithProperty("error", errorResponse?.Error)
                .WithProperty("errorCode", errorResponse?.ErrorCode)
                .WithProperty("errorDescription", errorResponse?.ErrorDescription)
                .LogError(httpEx, "Failed to report added printer due to Gateway error");
        }
        catch (Exception ex)
        {
            _logger.WithProperty("printerName", printerName)
                .LogError(ex, "Failed to report added printer");
        }
        finally
        {
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Removes a printer associated with the VSPA session from the Gateway.
    /// </summary>
    /// <param name="session">Instance of <see cref="VspaSession"/> which contains VSPA session information.</param>
    /// <param name="name">Name of the printer to remove.</param>
    /// <param name="cancellationToken">Cancellation token to signal stop of processing.</param>
    /// <returns>An awaitable <see cref="Task"/>.</returns>
    public async Task RemovePrinterAsync(VspaSession session, string name, CancellationToken cancellationToken = default)
    {
        // check service is configured to use the TALMEVIO/gateway and it is available for requests
        bool gatewayIsAvailable = await CheckGatewayStatusAsync();
        if (gatewayIsAvailable == false)
        {
            return;
        }

        // avoid race conditions on the printer mapped cache
        await _semaphore.WaitAsync(cancellationToken);

        try
        {
            // check if printer is already mapped
            VspaMappedPrinter? mappedPrinter = GetMappedPrinterByName(name);
            // Only printers known to the cache can be removed; if the list was never loaded, every
            // removal is skipped.
            if (mappedPrinter is null)
            {
                _logger.WithProperty("printerName", name)
                    .LogInformation("Mapped printer not found. Canceling report");
                return;
            }

            // build a desktop printer for this reporting using the form provided printer data
            var desktopPrinter = new VspaDesktopPrinter
            {
                Type = mappedPrinter.Sources.FirstOrDefault()?.Type ?? GetMappingTypeFromConfig(),
                Item = mappedPrinter.Sources.FirstOrDefault()?.Item ?? GetMappingItemFromConfig(session),
                Server = mappedPrinter.Server,
                PrinterName = mappedPrinter.PrinterName,
                IsDefault = mappedPrinter.IsDefault,
            };

            // report to VSPA database through TALMEVIO/Gateway
            _logger.WithProperty("printerName", desktopPrinter.PrinterName)
                .WithProperty("server", desktopPrinter.Server)
                .LogInformation("Removing printer from VSPA database");
            var removedDesktopPrinter = await _gatewayClient.DeleteVspaDesktopPrinterAsync(desktopPrinter, cancellationToken);
            if (removedDesktopPrinter is not null)
            {
                _logger.WithProperty("printerName", desktopPrinter.PrinterName)
                    .LogInformation("Printer removed from VSPA database");
                // The same instance found above is removed, so reference equality is enough here.
                _printers?.Remove(mappedPrinter);
            }
        }
        catch (HttpRequestException httpEx) when (httpEx.TryGetGatewayErrorResponse(out GatewayErrorResponse? errorResponse))
        {
            _logger.WithProperty("error", errorResponse?.Error)
                .WithProperty("errorCode", errorResponse?.ErrorCode)
                .WithProperty("errorDescription", errorResponse?.ErrorDescription)
                .LogError(httpEx, "Failed to report removed printer due to Gateway error");
        }
        catch (Exception ex)
        {
            _logger.WithProperty("printerName", name)
                .LogError(ex, "Failed to report removed printer");
        }
        finally
        {
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Reports the default printer of the VSPA session to the TALMEVIO/Gateway.
    /// </summary>
    /// <param name="session">Instance of <see cref="VspaSession"/> which contains VSPA session information.</param>
    /// <param name="printer">Instance of <see cref="LocalVpsxPrinterMapping"/> which contains VSPA printer information.</param>
    /// <param name="roamingDefault">True, if the default printer is roaming, false otherwise.</param>
    /// <param name="cancellationToken">Cancellation token to signal stop of processing.</param>
    /// <returns>An awaitable <see cref="Task"/>.</returns>
    public async Task SetDefaultPrinterAsync(
        VspaSession session,
        LocalVpsxPrinterMapping? printer,
        bool roamingDefault,
        CancellationToken cancellationToken = default)
    {
        // check service is configured to use the TALMEVIO/gateway and it is available for requests
        bool gatewayIsAvailable = await CheckGatewayStatusAsync();
        if (gatewayIsAvailable == false)
        {
            return;
        }

        // avoid race conditions on the printer cache
        await _semaphore.WaitAsync(cancellationToken);

        try
        {
            // build a desktop printer for this reporting
            var desktopPrinter = new VspaDesktopPrinter
            {
                Type = GetMappingTypeFromConfig(),
                Item = GetMappingItemFromConfig(session),
                IsDefault = true,
            };

            // check if printer has a chosen default
            if (printer is not null)
            {
                // set printer data
                Uri? printerUri;
                bool isValidUri = Uri.TryCreate(printer.VpsxIppUrl, UriKind.Absolute, out printerUri);
                if (isValidUri == false)
                {
                    _logger.WithProperty("printerUrl", printer.VpsxIppUrl)
                        .LogError("Failed to report default printer due to invalid printer URL");
                    // Returns inside the try, so the finally still releases the semaphore.
                    return;
                }
                desktopPrinter.Server = GetServerFromUri(printerUri!);
                desktopPrinter.PrinterName = printer.Name;
            }

            // report to VSPA database through TALMEVIO/Gateway
            _logger.WithProperty("printerName", desktopPrinter.PrinterName)
                .WithProperty("server", desktopPrinter.Server)
                .WithProperty("isDefault", desktopPrinter.IsDefault)
                .WithProperty("isRoaming", roamingDefault)
                .LogInformation("Updating default printer in VSPA database");
            var createdDesktopPrinter = await _gatewayClient.SetDefaultVspaDesktopPrinterAsync(desktopPrinter, roamingDefault, cancellationToken);
            if (createdDesktopPrinter is null)
            {
                return;
            }

            // reset the old default printer and set the new
            if (_printers is null)
            {
                // Without a loaded cache there is nothing to sync, and the gateway update above
                // still stands.
                return;
            }
            // Only the first default is cleared; the cache is expected to hold at most one default
            // at a time.
            var oldDefaultPrinterIndex = _printers.FindIndex(p => p.IsDefault == true);
            if (oldDefaultPrinterIndex != -1)
            {
                _printers[oldDefaultPrinterIndex].IsDefault = false;
            }
            if (printer is null)
            {
                return;
            }
            // If the new default is not in the cache, no entry is marked as default after the old
            // one was cleared.
            var newDefaultPrinter = GetMappedPrinterByName(printer.Name);
            if (newDefaultPrinter is not null)
            {
                newDefaultPrinter.IsDefault = true;
            }
        }
        catch (HttpRequestException httpEx) when (httpEx.TryGetGatewayErrorResponse(out GatewayErrorResponse? errorResponse))
        {
            _logger.WithProperty("error", errorResponse?.Error)
                .WithProperty("errorCode", errorResponse?.ErrorCode)
                .WithProperty("errorDescription", errorResponse?.ErrorDescription)
                .LogError(httpEx, "Failed to report default printer due to Gateway error");
        }
        catch (Exception ex)
        {
            _logger.WithProperty("printerName", printer?.Name)
                .LogError(ex, "Failed to report default printer");
        }
        finally
        {
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Checks the gateway status and determines if the service is configured to use the gateway.
    /// </summary>
    /// <returns>An awaitable <see cref="Task&lt;Boolean&gt;"/>. Returns true if the gateway is available for requests, false otherwise.</returns>
    private async Task<bool> CheckGatewayStatusAsync()
    {
        if (_gatewayInteraction.IsGatewayEnabled() == false)
        {
            _logger.LogInformation("PPM is not configured to use the TALMEVIO/Gateway");
            return false;
        }

        bool gatewayIsAvailable = await _gatewayStatus.IsGatewayAvailableAsync();
        if (gatewayIsAvailable == false)
        {
            _logger.LogWarning("The TALMEVIO/Gateway is unavailable");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gets the already mapped printer with the passed name.
    /// </summary>
    /// <param name="printerName">The printer name.</param>
    /// <returns>Returns the mapped printer, or null if no printer with that name has been mapped.</returns>
    private VspaMappedPrinter? GetMappedPrinterByName(string printerName)
    {
        // Case-insensitive match on the name; returns null both when the name is absent and when
        // the cache is not loaded.
        return _printers?.Find(p => p.PrinterName.Equals(printerName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Gets the name of the printer from the passed printer URI.
    /// </summary>
    /// <param name="printerUri">The printer URI.</param>
    /// <returns>Returns a string which is the name of the printer.</returns>
    private static string GetPrinterNameFromUri(Uri printerUri)
    {
        var segments = printerUri.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
        return segments.Length >= 1 ? segments[^1].ToUpperInvariant() : string.Empty;
    }

    /// <summary>
    /// Gets the query parameter with key <b>server</b> from the passed printer URI.
    /// </summary>
    /// <param name="printerUri">The printer URI.</param>
    /// <returns>Returns a string which is the value of query parameter 'server'</returns>
    internal static string GetServerFromUri(Uri printerUri)
    {
        try
        {
            // Uri.Query includes the leading '?'; an empty query means there is no server
            // parameter to read.
            if (string.IsNullOrEmpty(printerUri.Query))
            {
                return string.Empty;
            }

            var queryParam = System.Web.HttpUtility.ParseQueryString(printerUri.Query);
            // Missing parameter gives an empty string, so callers never get null for the server.
            return queryParam["server"] ?? string.Empty;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Builds a printer URL with the passed printer name and the <see cref="GeneralServiceConfig.GatewayUrl"/>.
    /// </summary>
    /// <param name="printerName">Printer name.</param>
    /// <returns>Returns the built URL.</returns>
    private string CreatePrinterUrl(string printerName)
    {
        // maybe service is not configured to use the TALMEVIO/Gateway
        if (_generalConfig.CurrentValue.GatewayUrl is null)
        {
            return string.Empty;
        }

        // The printer name replaces the whole path of the gateway URL, so any path in the
        // configured URL is dropped.
        return new UriBuilder(_generalConfig.CurrentValue.GatewayUrl)
            .WithPath(printerName)
            .Uri
            .ToString();
    }

    /// <summary>
    /// Gets the mapping type from configuration as a string.
    /// </summary>
    /// <returns>Returns the string representation of <see cref="VspaMappingType"/> or default value of <b>user</b>.</returns>
    private string GetMappingTypeFromConfig()
    {
        // Any value other than Terminal, including a missing configuration, maps as "user".
        return _vspaConfig.CurrentValue?.MappingType switch
        {
            VspaMappingType.Terminal => "terminal",
            VspaMappingType.User => "user",
            _ => "user"
        };
    }

    /// <summary>
    /// Gets the mapping item from configuration by the passed session.
    /// </summary>
    /// <param name="session">Session data for the current VSPA session.</param>
    /// <returns>
    /// Returns the Terminal or Username based on the <see cref="VspaMappingType"/> defined in configuration.
    /// </returns>
    private string GetMappingItemFromConfig(VspaSession session)
    {
        // Unlike the type, an unknown or missing mapping type gives an empty item, while the type
        // still reads "user".
        return _vspaConfig.CurrentValue?.MappingType switch
        {
            VspaMappingType.Terminal => session.Terminal ?? string.Empty,
            VspaMappingType.User => session.Username ?? string.Empty,
            _ => string.Empty
        };
    }

    /// <summary>
    /// Releases _semaphore when the class is disposed.
    /// </summary>
    public void Dispose()
    {
        _semaphore?.Dispose();
    }
}
