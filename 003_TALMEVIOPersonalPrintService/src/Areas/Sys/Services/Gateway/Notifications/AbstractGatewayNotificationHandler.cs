/*
 * Fetches a Gateway notification's payload by id and passes the typed result to a subclass. The
 * public ProcessNotificationAsync(id) performs the GET, turns every retrieval failure into a log
 * entry and returns without throwing. It calls the abstract ProcessNotificationAsync(id, data)
 * overload only after a successful fetch. Subclasses supply Type and the handling of the payload.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

using TALMEVIO.Gateway.API.Models;
using TALMEVIO.Http;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Extensions;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Threading.Tasks;

/// <summary>
/// An abstract class for handling Gateway notifications.
/// </summary>
public abstract class AbstractGatewayNotificationHandler<TData>(ISystemGatewayClient gatewayClient, ILogger logger) : IGatewayNotificationHandler
    where TData : class
{
    private readonly ISystemGatewayClient _gatewayClient = gatewayClient;

    protected readonly ILogger Logger = logger;

    /// <inheritdoc/>
    public abstract string Type { get; }

    /// <inheritdoc/>
    public async Task ProcessNotificationAsync(string id)
    {
        Logger.LogInformation("Retrieving Gateway notification");
        TData? data;
        try
        {
            // The id is inserted into the path exactly as given, so an id of "42" requests
            // /api/notification/42.
            data = await _gatewayClient.GetObjectAsync<TData>("/api/notification/{id}".Replace("{id}", id));
        }
        catch (HttpRequestException ex) when (ex.TryGetGatewayErrorResponse(out GatewayErrorResponse? errorResponse))
        {
            // With the literal on the left, a null response or a null ErrorCode compares false and
            // falls through to the error branch instead of throwing.
            if ("consumed" == errorResponse?.ErrorCode)
            {
                // Another device has already consumed the notification, this is not an error
                Logger.LogInformation("Notification has already been consumed by another client");
                return;
            }
            else
            {
                Logger.WithProperty("error", errorResponse?.Error)
                    .WithProperty("errorCode", errorResponse?.ErrorCode)
                    .WithProperty("errorDescription", errorResponse?.ErrorDescription)
                    .WithProperty("statusCode", ex.StatusCode)
                    .LogError(ex, "Failed to retrieve Gateway notification data");
                return;
            }
        }
        catch (HttpRequestException ex)
        {
            // Reached only when the exception carries no readable Gateway error body, because the
            // filtered clause above is tried first.
            Logger.WithProperty("statusCode", ex.StatusCode)
                .LogError(ex, "Failed to retrieve Gateway notification data due to HTTP error");
            return;
        }
        catch (System.Exception ex)
        {
            // Any other failure is also logged and swallowed, so callers never see an exception
            // from retrieval.
            Logger.LogError(ex, "Failed to retrieve Gateway notification data due to unknown error");
            return;
        }

        Logger.LogInformation("Successfully retrieved Gateway notification");
        await ProcessNotificationAsync(id, data);
    }

    protected abstract Task ProcessNotificationAsync(string id, TData data);
}
