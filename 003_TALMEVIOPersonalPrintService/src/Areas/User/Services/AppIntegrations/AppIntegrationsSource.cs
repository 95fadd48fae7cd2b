/*
 * Wraps gateway client calls for app integration user settings and turns HTTP failures into logged
 * null results. Each of the four operations follows one pattern: it calls the matching gateway
 * method and returns its result. When an HttpRequestException carries a gateway error payload, the
 * error, error code and description are logged as structured properties. Any other
 * HttpRequestException gets a plain error log. Exceptions of other types, including cancellation,
 * are not caught and propagate to the caller.
 */
using System.Net.Http;
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.AppIntegrations;
using TALMEVIO.Gateway.API.Models;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Extensions;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations;

public class AppIntegrationsSource : IAppIntegrationsSource
{
    private readonly IGatewayClient _gatewayClient;
    private readonly ILogger<AppIntegrationsSource> _logger;
    
    public AppIntegrationsSource(IGatewayClient gatewayClient, ILogger<AppIntegrationsSource> logger)
    {
        _gatewayClient = gatewayClient;
        _logger = logger;
    }

    /// <summary>
    /// Returns the user's app integration settings, or null on an HTTP failure.
    /// </summary>
    public async Task<IEnumerable<AppIntegrationUserSettings>?> GetAppIntegrationUserSettingsAsync(
        CancellationToken cancellationToken = default)
    {
        try
        {
            return await _gatewayClient.GetAppIntegrationUserSettingsAsync(cancellationToken);
        }
        catch (HttpRequestException ex) when (ex.TryGetGatewayErrorResponse(out var gatewayError))
        {
            // The null-conditional accesses allow for the parse reporting success while yielding a
            // null error object.
            _logger.WithProperty("error", gatewayError?.Error)
                .WithProperty("errorCode", gatewayError?.ErrorCode)
                .WithProperty("errorDescription", gatewayError?.ErrorDescription)
                .LogError(ex, "Failed to retrieve configured app integration user settings due to Gateway error");
            
            return null;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to retrieve configured app integration user settings");
            
            return null;
        }
    }

    /// <summary>
    /// Registers the user for the app integration identified by appId, sending the request produced
    /// by an auth method. Failures are logged and return null.
    /// </summary>
    public async Task<AppIntegrationUserSettings?> RegisterAppIntegrationAsync(string appId, AppIntegrationUserSettingsUpdateRequest request, CancellationToken cancellationToken = default)
    {
        try
        {
            return await _gatewayClient.RegisterAppIntegrationUserAsync(appId, request, cancellationToken);
        }
        catch (HttpRequestException ex) when (ex.TryGetGatewayErrorResponse(out var gatewayError))
        {
            _logger.WithProperty("error", gatewayError?.Error)
                .WithProperty("errorCode", gatewayError?.ErrorCode)
                .WithProperty("errorDescription", gatewayError?.ErrorDescription)
                .LogError(ex, "Failed to register user for app integration due to Gateway error");
            
            return null;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to register user for app integration");
            
            return null;
        }
    }

    /// <summary>
    /// Sends the updated app integration user to the gateway and returns its result; on an HTTP
    /// failure it logs and returns null.
    /// </summary>
    public async Task<AppIntegrationUser?> UpdateAppIntegrationUserAsync(AppIntegrationUser appUser, CancellationToken cancellationToken = default)
    {
        try
        {
            return await _gatewayClient.UpdateAppIntegrationUserAsync(appUser, cancellationToken);
        }
        catch (HttpRequestException ex) when (ex.TryGetGatewayErrorResponse(out var gatewayError))
        {
            _logger.WithProperty("error", gatewayError?.Error)
                .WithProperty("errorCode", gatewayError?.ErrorCode)
                .WithProperty("errorDescription", gatewayError?.ErrorDescription)
                .LogError(ex, "Failed to update app integration settings due to Gateway error");
            
            return null;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to update app integration settings");
            
            return null;
        }
    }

    /// <summary>
    /// Removes the user's registration for appId and returns the gateway's result; failures yield
    /// null after logging.
    /// </summary>
    public async Task<AppIntegrationUser?> DeleteAppIntegrationUserAsync(string appId, CancellationToken cancellationToken = default)
    {
        try
        {
            return await _gatewayClient.DeleteAppIntegrationUserAsync(appId, cancellationToken);
        }
        catch (HttpRequestException ex) when (ex.TryGetGatewayErrorResponse(out var gatewayError))
        {
            _logger.WithProperty("error", gatewayError?.Error)
                .WithProperty("errorCode", gatewayError?.ErrorCode)
                .WithProperty("errorDescription", gatewayError?.ErrorDescription)
                .LogError(ex, "Failed to delete app integration settings due to Gateway error");
            
            return null;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to delete app integration settings");
            
            return null;
        }
    }
}
