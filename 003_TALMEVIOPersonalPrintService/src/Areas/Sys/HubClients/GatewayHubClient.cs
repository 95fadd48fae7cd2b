using TALMEVIO.IPP;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;
using TALMEVIO.PersonalPrint.Service.DependencyInjection;
using TALMEVIO.Logging.Structured;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Serilog.Core;
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.HubClients;

/// <summary>
/// Provides a client for connecting to and communicating with the TALMEVIO Gateway SignalR hub, handling connection lifecycle,  automatic reconnection, and notification processing for authenticated users.
/// </summary>
public class GatewayHubClient
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<GatewayHubClient> _logger;
    private readonly HubConnection _hub;
    /// <summary>
    /// A single-slot lock serialises connect and disconnect. EnsureConnectedAsync holds it across
    /// all its retries and delays.
    /// </summary>
    private readonly SemaphoreSlim _stateLock = new(initialCount: 1, maxCount: 1);

    /// <summary>
    /// Initializes a new instance of the GatewayHubClient class and configures the SignalR connection for TALMEVIO Gateway
    /// notifications.
    /// </summary>
    /// <param name="connectionProvider">The provider used to create the SignalR hub connection for the TALMEVIO Gateway.</param>
    /// <param name="serviceProvider">The service provider for resolving dependencies required by the client.</param>
    /// <param name="logger">The logger instance used to record diagnostic and operational information for the client.</param>
    public GatewayHubClient(HubConnectionProvider<GatewayHubClient> connectionProvider, IServiceProvider serviceProvider, ILogger<GatewayHubClient> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;

        _hub = connectionProvider.CreateHubConnection();

        // The method name and the two string arguments (type, id) must match what the gateway hub
        // invokes.
        _hub.On<string, string>("SendNotificationAsync", OnNotificationAsync);

        // These handlers only log. Each returns a completed task so the connection never waits on
        // them.
        _hub.Closed += ex =>
        {
            _logger.LogInformation(ex, "TALMEVIO/Gateway hub connection closed.");
            return Task.CompletedTask;
        };
        
        _hub.Reconnecting += ex =>
        {
            _logger.LogInformation(ex, "TALMEVIO/Gateway hub connection reconnecting...");
            return Task.CompletedTask;
        };
        
        _hub.Reconnected += connId =>
        {
            _logger.LogInformation("TALMEVIO/Gateway hub connection reconnected.");
            return Task.CompletedTask;
        };
    }

    /// <summary>
    /// Ensures that the hub connection to the TALMEVIO Gateway is established, retrying as necessary up to a maximum number
    /// of attempts.
    /// </summary>
    /// <param name="maxTries">The maximum number of connection attempts to make before throwing an exception. The default is 30 attempts.</param>
    /// <param name="retryInterval">The time interval to wait between connection attempts. If null, the default interval is one second.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel the connection attempt.</param>
    /// <returns>A task that represents the asynchronous operation of ensuring the hub connection is established.</returns>
    /// <exception cref="InvalidOperationException">Thrown if the maximum number of connection attempts is reached without establishing a connection.</exception>
    public async Task EnsureConnectedAsync(int maxTries = 30, TimeSpan? retryInterval = null, CancellationToken cancellationToken = default)
    {
        // Checked once without the lock as a fast path. The state can change right after, so it is
        // rechecked under the lock.
        if (_hub.State == HubConnectionState.Connected)
        {
            _logger.LogTrace("TALMEVIO/Gateway SignalR hub is already connected");
            return;
        }

        // A scope is needed to resolve the scoped gateway interaction. It is disposed when the
        // method returns.
        using var serviceScope = _serviceProvider.CreateScope();
        
        var isRegistered = await serviceScope.ServiceProvider.GetRequiredService<Services.Gateway.ISystemServiceGatewayInteraction>()
                                                              .IsRegisteredAsync()
                                                              .ConfigureAwait(false);
        // An unregistered device returns quietly, without taking the lock or throwing.
        if (!isRegistered)
            return;
        
        var interval = retryInterval ?? TimeSpan.FromSeconds(1);
        var timesTried = 0;
        
        _logger.LogTrace("Obtaining TALMEVIO/Gateway SignalR hub connection lock for establishing connection");
        // If cancellation fires while waiting, this throws before the try, so no Release runs for
        // a lock never taken.
        await _stateLock.WaitAsync(cancellationToken).ConfigureAwait(false);
        _logger.LogTrace("Obtained TALMEVIO/Gateway SignalR hub connection lock for establishing connection");
        
        try
        {
            // Cancellation seen here ends the method without throwing. Cancellation during the
            // delay throws OperationCanceledException instead.
            while (!cancellationToken.IsCancellationRequested)
            {
                if (_hub.State == HubConnectionState.Connected)
                {
                    _logger.LogInformation("TALMEVIO/Gateway SignalR hub client connected via another thread");
                    return;
                }
                
                Exception? lastException = null;
                
                try
                {
                    // Only a Disconnected hub is started. Connecting or Reconnecting counts as a
                    // failed attempt and waits for the next try.
                    if (_hub.State == HubConnectionState.Disconnected)
                    {
                        _logger.LogInformation("Starting TALMEVIO/Gateway SignalR hub connection");
                        await _hub.StartAsync(cancellationToken).ConfigureAwait(false);
                        _logger.LogInformation("Connection to TALMEVIO/Gateway SignalR hub established");
                        return;
                    }
                    
                    _logger.WithProperty("state", _hub.State)
                           .LogTrace("TALMEVIO/Gateway SignalR hub connection is already in progress");
                }
                catch (HttpRequestException hre) when (hre.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // If we are unauthorized, we cannot establish a valid connection. Log error and exit.
                    _logger.LogError(hre, "Gateway authentication failed - Cannot establish SignalR connection");
                    // Unauthorized is not retried. The original exception is logged but not
                    // chained as the inner exception.
                    throw new InvalidOperationException("Cannot connect to TALMEVIO/Gateway SignalR hub due to authentication failure");
                }
                catch (Exception ex)
                {
                    lastException = ex;
                }

                if (lastException is null)
                {
                    // Gives an exception to throw when every attempt only found the hub already
                    // connecting.
                    lastException = new InvalidOperationException("TALMEVIO/Gateway SignalR hub is already in a connecting / reconnecting state");
                }

                // Only the first failure is logged. Later ones stay silent until the final throw.
                if (timesTried == 0) //Log it as an error on the first attempt
                {
                    _logger.LogError(lastException, "Initial connection to the TALMEVIO/Gateway SignalR hub failed");
                }

                // With maxTries 30 and a 1 s interval, there are 29 delays (about 29 s plus
                // attempt time) before the throw. A maxTries of 1 or less throws after the first
                // failure, with no delay.
                if (++timesTried >= maxTries)
                    throw lastException;

                await Task.Delay(interval, cancellationToken).ConfigureAwait(false);
            }
        }
        finally
        {
            // Released on every exit from the try, including returns and throws.
            _stateLock.Release();
            _logger.LogTrace("Released TALMEVIO/Gateway SignalR hub connection lock");
        }
    }

    /// <summary>
    /// Disconnects the TALMEVIO Gateway SignalR hub if it is currently connected.
    /// </summary>
    /// <remarks>If the hub is already disconnected or if another thread is currently modifying the
    /// connection state, this method returns without disconnecting. Any errors encountered during disconnection are
    /// logged but not thrown. This method is thread-safe and can be called multiple times without side effects if the
    /// hub is already disconnected.</remarks>
    /// <returns>A task that represents the asynchronous disconnect operation.</returns>
    public async Task DisconnectAsync()
    {
        if (_hub.State == HubConnectionState.Disconnected)
        {
            _logger.LogTrace("TALMEVIO/Gateway SignalR hub is already disconnected");
            return;
        }
        
        _logger.LogTrace("Obtaining TALMEVIO/Gateway SignalR hub connection lock for disconnect");
        // A zero timeout makes this non-blocking. A disconnect requested while a connect loop
        // holds the lock is skipped, not queued.
        bool contained = await _stateLock.WaitAsync(0).ConfigureAwait(false);
        if (!contained)
        {
            _logger.LogInformation("Another thread already has the TALMEVIO/Gateway SignalR hub connection state lock - Skipping disconnect");
            return;
        }
        _logger.LogTrace("Obtained TALMEVIO/Gateway SignalR hub connection lock for disconnect");
        try
        {
            // Rechecked under the lock because the state may have changed since the first check.
            if (_hub.State == HubConnectionState.Disconnected)
            {
                _logger.LogTrace("TALMEVIO/Gateway SignalR hub is already disconnected");
                return;
            }
            
            await _hub.StopAsync().ConfigureAwait(false);
            
            _logger.LogInformation("TALMEVIO/Gateway SignalR hub is disconnected");
        }
        catch (Exception e)
        {
            // Stop failures are logged and swallowed, so callers never see them.
            _logger.LogError(e, "Failed to disconnect TALMEVIO/Gateway SignalR hub");
        }
        finally
        {
            _stateLock.Release();
            _logger.LogTrace("Released TALMEVIO/Gateway SignalR hub connection lock");
        }
    }

    /// <summary>
    /// Retrieves the current connection state of the hub associated with this instance.
    /// </summary>
    /// <returns>A <see cref="HubConnectionState"/> value representing the current state of the hub connection.</returns>
    public HubConnectionState GetState() => _hub.State;

    /// <summary>
    /// Disposes the underlying hub resource asynchronously.
    /// </summary>
    /// <returns>A task that represents the asynchronous dispose operation.</returns>
    public async ValueTask DisposeAsync() => await _hub.DisposeAsync();

    /// <summary>
    /// Handles the asynchronous processing of a notification event with the specified type and identifier.
    /// </summary>
    /// <remarks>If the notification is not handled by any registered processor, a warning is logged. Any
    /// exceptions that occur during processing are also logged for diagnostic purposes. The notification processor is
    /// resolved from the current service scope for each notification event.</remarks>
    /// <param name="type">The type of the notification to be processed. Identifies the category or nature of the notification event.</param>
    /// <param name="id">The unique identifier of the notification to be processed. Must correspond to a valid notification in the system.</param>
    /// <returns>A task that represents the asynchronous operation of processing the notification.</returns>
    private async Task OnNotificationAsync(string type, string id)
    {
        // Tags entries logged during this notification with its id and type.
        using var logScope = _logger.WithProperty("notificationId", id)
                                    .WithProperty("notificationType", type)
                                    .BeginScope();
        
        _logger.LogInformation("Received notification from the TALMEVIO/Gateway");
        
        // A fresh scope per notification keeps scoped services from living beyond a single
        // notification.
        using var serviceScope = _serviceProvider.CreateScope();
        try
        {
            var handled = await serviceScope.ServiceProvider.GetRequiredService<IGatewayNotificationProcessor>()
                                                            .ProcessNotificationAsync(type, id);
            if (!handled)
            {
                _logger.LogWarning("No handler processed the notification");
            }
        }
        catch (Exception e)
        {
            // Exceptions are logged here so they never propagate back into the hub connection's
            // handler invocation.
            _logger.LogError(e, "Failed to process Gateway notification");
        }
    }
}
