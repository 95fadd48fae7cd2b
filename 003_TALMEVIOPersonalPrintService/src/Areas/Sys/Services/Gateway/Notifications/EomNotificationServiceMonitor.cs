/*
 * Keeps one Azure IoT Hub DeviceClient matched to the gateway notifications configuration and
 * turns direct method calls named ProcessGatewayNotification into work for the notification
 * processor. ExecuteAsync applies the current configuration and then every later change, and a
 * semaphore makes these applications run one at a time. A change either resets the client (another
 * transport or no connection string) or decrypts the connection string with the service
 * certificate. When its SHA-512 differs from the last connected one, the client is replaced. Each
 * incoming call is validated, answered at once with status 0 or 5, and processed on a background
 * task in its own DI scope.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using IdentityModel;
using TALMEVIO.Logging.Structured;
using TALMEVIO.Gateway.API.Models.Notifications;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.Security;
using Microsoft.Azure.Devices.Client;
using Microsoft.Azure.Devices.Client.Transport.Mqtt;
using Microsoft.Extensions.Options;
using AmqpTransportSettings = Microsoft.Azure.Devices.Client.AmqpTransportSettings;
using MqttTransportSettings = Microsoft.Azure.Devices.Client.Transport.Mqtt.MqttTransportSettings;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

public class EomNotificationServiceMonitor : BackgroundService
{
    private readonly IOptionsMonitor<GatewayNotificationsConfiguration> _configMonitor;
    private readonly IGatewayAppConfigurationUpdater _gatewayAppConfigurationUpdater;
    private readonly IServiceScopeFactory _serviceScopeFactory;
    private readonly ILogger<EomNotificationServiceMonitor> _logger;
    private readonly IConfiguration _configuration;
    /// <summary>
    /// Allows one configuration application at a time, so the initial apply and OnChange callbacks
    /// never replace _deviceClient concurrently.
    /// </summary>
    private readonly SemaphoreSlim _configSemaphore = new(1, 1);
    /// <summary>
    /// Its token is handed to the forced configuration update after a decryption failure; it is
    /// cancelled and replaced after each successful connection.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// SHA-512 of the decrypted connection string behind the open client, or null after a reset or
    /// a failed connection; compared to skip reconnecting when the configuration is unchanged.
    /// </summary>
    private string? _currentConnectionStringSha512;
    /// <summary>
    /// Current client, null before the first connection attempt and after a reset; it is assigned
    /// before OpenAsync, so it can hold a client whose open failed.
    /// </summary>
    private DeviceClient? _deviceClient;

    public EomNotificationServiceMonitor(IOptionsMonitor<GatewayNotificationsConfiguration> configMonitor,
        IGatewayAppConfigurationUpdater gatewayAppConfigurationUpdater,
        IServiceScopeFactory serviceScopeFactory,
        ILogger<EomNotificationServiceMonitor> logger,
        IConfiguration configuration)
    {
        _configMonitor = configMonitor ?? throw new ArgumentNullException(nameof(configMonitor));
        _gatewayAppConfigurationUpdater = gatewayAppConfigurationUpdater ?? throw new ArgumentNullException(nameof(gatewayAppConfigurationUpdater));
        _serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        
        _cancellationTokenSource = new CancellationTokenSource();
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // The current value is applied and awaited before OnChange is registered. An exception
        // from this first apply ends ExecuteAsync before any change handler exists.
        await ConfigurationUpdatedAsync(_configMonitor.CurrentValue, stoppingToken);
        // The async lambda runs as async void, so the try/catch keeps exceptions from escaping it.
        // After shutdown the captured stoppingToken makes the semaphore wait throw
        // OperationCanceledException, which lands in this catch and is logged. ExecuteAsync
        // returns right after registering; the client then works only through callbacks.
        _configMonitor.OnChange(async config =>
        {
            try
            {
                await ConfigurationUpdatedAsync(config, stoppingToken);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to apply the notification service configuration change");
            }
        });
    }
    
    // <summary>
    // Validates whether a parsed notification message is valid
    // </summary>
    // <param name="msg">Deserialized message</param>
    // <returns>True if the notification is valid and can be processed, False otherwise</returns>

    private bool ValidateNotification([NotNullWhen(true)] EomNotificationMessage? msg)
    {
        // Each failure logs the same message text, with the cause only in the structured "reason"
        // property; whitespace-only Id or Type counts as missing.
        if (msg == null)
        {
            _logger.WithProperty("reason", "message deserialization failed")
                .LogError("Invalid notification message");
            return false;
        }

        if (string.IsNullOrWhiteSpace(msg.Id))
        {
            _logger.WithProperty("reason", "invalid notification ID")
                .LogError("Invalid notification message");
            return false;
        }

        if (string.IsNullOrWhiteSpace(msg.Type))
        {
            _logger.WithProperty("reason", "invalid notification type")
                .LogError("Invalid notification message");
            return false;
        }

        return true;
    }

    private async Task ConfigurationUpdatedAsync(GatewayNotificationsConfiguration config, CancellationToken stoppingToken)
    {
        // Waiting with stoppingToken means a change that arrives after shutdown throws here
        // instead of being applied.
        await _configSemaphore.WaitAsync(stoppingToken);
        try
        {
            await ProcessConfigChangeAsync(config, stoppingToken);
        }
        finally
        {
            // Released in finally, so a failed apply does not block later changes.
            _configSemaphore.Release();
        }
    }
    
    private async Task ProcessConfigChangeAsync(GatewayNotificationsConfiguration config, CancellationToken stoppingToken)
    {
        _logger.WithProperty("config", config).LogTrace("Notification service configuration change detected");
            
        // Any other transport resets an existing client and never connects one.
        if (config.Transport != NotificationServiceTransport.EomNotificationService)
        {
            _logger.WithProperty("reason", "transport != eomNotificationService")
                .LogDebug("Resetting any existing EOM notification service client");
            ResetDeviceClient();
            return;
        }

        // An empty connection string also closes any existing client and clears the stored hash.
        if (string.IsNullOrWhiteSpace(config.ConnectionString))
        {
            _logger.WithProperty("reason", "connectionString is null/empty")
                .LogDebug("Resetting any existing EOM notification service client");
            ResetDeviceClient();
            return;
        }

        X509Certificate2 serviceCertificate = ServiceCertificateHelper.GetSystemServiceCertificate();
        string connectionString;
        try
        {
            // The configured value is encrypted; it is decrypted from Base64 with the system
            // service certificate.
            connectionString = serviceCertificate.DecryptStringInBase64(config.ConnectionString);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to properly decrypt the notification service connection string");
            // On decryption failure the current client is left as is. A forced app configuration
            // update with notification registration is requested using _cancellationTokenSource's
            // token, not stoppingToken.
            await _gatewayAppConfigurationUpdater.UpdateAppConfigAsync(ensureNotificationsRegistered: true, forceUpdate: true, _cancellationTokenSource.Token);
            return;
        }
        // An empty decrypted string returns without a reset, so an existing client stays
        // connected.
        if (string.IsNullOrWhiteSpace(connectionString))
        {
            return;
        }

        // The plain string's hash is compared, so a configuration whose encrypted text changed but
        // decrypts to the same string keeps the client. After a reset the hash is null, so any
        // string connects.
        if (string.Equals(_currentConnectionStringSha512, connectionString.ToSha512(), StringComparison.Ordinal))
        {
            // Unchanged. Do nothing.
            _logger.LogDebug("Notification service configuration is unchanged");
            return;
        }

        // Logs the encrypted value from configuration, not the decrypted string.
        _logger.WithProperty("connectionString", config.ConnectionString)
            .LogInformation("Creating new EOM Notification Service connection");

        try
        {
            // Resetting first also clears the stored hash. If any step below throws, the hash
            // stays null, so the next change with the same string tries again.
            ResetDeviceClient();
            _deviceClient = CreateDeviceClient(connectionString, config);
            // Attached before OpenAsync, so status changes during the first connect are logged as
            // well.
            _deviceClient.SetConnectionStatusChangesHandler(OnConnectionStatusChanged);
            await _deviceClient.OpenAsync(stoppingToken);
            // Registered after the open succeeds; calls must use this exact method name, and no
            // user context is passed.
            await _deviceClient.SetMethodHandlerAsync("ProcessGatewayNotification", OnNotification, null!, cancellationToken: stoppingToken);
            
            // Recorded only after the open and the handler registration have both succeeded.
            _currentConnectionStringSha512 = connectionString.ToSha512();

            // Cancels whatever still holds the old token, then creates a new source for later
            // decryption failures.
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to initialize connection to EOM Notification service");
        }
    }

    private DeviceClient CreateDeviceClient(string connectionString, GatewayNotificationsConfiguration config)
    {
        // Proxy settings are read under the "EomNotificationService" key. The three branches below
        // only log which mode applies, and proxyConfig.Proxy is passed on in every case.
        EffectiveProxyConfig proxyConfig = _configuration.GetEffectiveProxyConfig("EomNotificationService");
            
        if (proxyConfig.IsUsingSystemDefault)
        {
            _logger.LogTrace("Using system default proxy settings for EOM Notification Service");
        }
        else if (proxyConfig.IsDisabled)
        {
            _logger.LogTrace("HTTP proxy is explicitly disabled for EOM Notification Service");
        }
        else
        {
            _logger.WithProperty("proxyUri", proxyConfig.Config.Uri)
                .WithProperty("useDefaultCredentials", proxyConfig.Config.UseDefaultCredentials)
                .WithProperty("domain", proxyConfig.Config.Domain)
                .LogTrace("HTTP proxy settings are overridden for EOM Notification Service");
        }
            
        return DeviceClient.CreateFromConnectionString(connectionString, 
            GetTransportSettingsWithProxy(config.ConnectionTransport, proxyConfig.Proxy));
    }

    private static ITransportSettings[] GetTransportSettingsWithProxy(
        TransportType transportType,
        IWebProxy webProxy)
    {
        // Plain Amqp or Mqtt yields two settings, TCP then WebSocket; for example, Mqtt gives
        // Mqtt_Tcp_Only plus Mqtt_WebSocket_Only with the proxy. The *_Only values give one entry.
        // The proxy is set only on the WebSocket and Http1 settings. Any other value throws
        // InvalidOperationException, which the catch in ProcessConfigChangeAsync logs.
        return transportType switch
        {
            TransportType.Amqp => [
                new AmqpTransportSettings(TransportType.Amqp_Tcp_Only),
                new AmqpTransportSettings(TransportType.Amqp_WebSocket_Only) { Proxy = webProxy }
            ],
            TransportType.Mqtt => [
                new MqttTransportSettings(TransportType.Mqtt_Tcp_Only),
                new MqttTransportSettings(TransportType.Mqtt_WebSocket_Only) { Proxy = webProxy }
            ],
            TransportType.Amqp_Tcp_Only => 
                [new AmqpTransportSettings(TransportType.Amqp_Tcp_Only)],
            TransportType.Amqp_WebSocket_Only => 
                [new AmqpTransportSettings(TransportType.Amqp_WebSocket_Only) { Proxy = webProxy }],
            TransportType.Mqtt_Tcp_Only => 
                [new MqttTransportSettings(TransportType.Mqtt_Tcp_Only)],
            TransportType.Mqtt_WebSocket_Only => 
                [new MqttTransportSettings(TransportType.Mqtt_WebSocket_Only) { Proxy = webProxy }],
            TransportType.Http1 => 
                [new Http1TransportSettings() { Proxy = webProxy }],
            _ => throw new InvalidOperationException("Unsupported transport type")
        };
    }

    private void OnConnectionStatusChanged(ConnectionStatus status, ConnectionStatusChangeReason reason)
    {
        // Only logs status and reason; it does not reset the client or change the stored hash.
        _logger.WithProperty("status", status)
            .WithProperty("reason", reason)
            .LogInformation("EOM Notification Service connection status changed");
    }
    
    private Task<MethodResponse> OnNotification(MethodRequest request, object deviceClient)
    {
        // A JSON null body yields null and fails validation, but malformed JSON makes Deserialize
        // throw JsonException out of this handler instead of returning 5.
        EomNotificationMessage? notification = JsonSerializer.Deserialize<EomNotificationMessage>(request.DataAsJson, Constants.JsonSerializerOptions);
        if (!ValidateNotification(notification))
        {
            return Task.FromResult(new MethodResponse(5));
        }

        // Status 0 is returned as soon as processing is queued, so it means accepted, not handled.
        StartProcessingNotification(notification);
        return Task.FromResult(new MethodResponse(0));
    }

    private void StartProcessingNotification(EomNotificationMessage notification)
    {
        // Don't delay response for gateway. Continue processing here.
        Task.Run(async () =>
        {
            // Each notification gets its own async scope, so scoped services used by handlers are
            // resolved and disposed per notification; finally disposes it even when processing
            // throws.
            AsyncServiceScope scope = _serviceScopeFactory.CreateAsyncScope();
            try
            {
                // The scoped logger writes only the "no handler" warning; the start message and
                // errors go through the injected _logger.
                ILogger<EomNotificationServiceMonitor> logger = scope.ServiceProvider.GetRequiredService<ILogger<EomNotificationServiceMonitor>>();
                IGatewayNotificationProcessor gatewayNotificationProcessor = scope.ServiceProvider.GetRequiredService<IGatewayNotificationProcessor>();
                _logger.WithProperty("notificationType", notification.Type)
                    .WithProperty("notificationId", notification.Id)
                    .LogInformation("Processing received EOM notification service message");
                // GatewayNotificationProcessor returns false when no handler's Type equals
                // notification.Type.
                bool hasProcessed = await gatewayNotificationProcessor.ProcessNotificationAsync(notification.Type, notification.Id);
                if (!hasProcessed)
                {
                    logger.WithProperty("notificationType", notification.Type)
                        .WithProperty("notificationId", notification.Id)
                        .LogWarning("No handler processed the notification");
                }
            }
            catch (Exception e)
            {
                // Nothing awaits the Task.Run task, so this catch is the only place a processing
                // failure is recorded.
                _logger.LogError(e, "Failed to process EOM notification service message");
            }
            finally
            {
                await scope.DisposeAsync();
            }
        });
    }

    private void ResetDeviceClient()
    {
        // Called before every new client is created and whenever the configuration disables this
        // transport or has no connection string.
        if (_deviceClient == null) return;
        // Close is started without awaiting, then the client is disposed at once. The stored hash
        // is cleared so the same connection string connects again after a reset.
        _ = _deviceClient.CloseAsync();
        _deviceClient.Dispose();
        _deviceClient = null;
        _currentConnectionStringSha512 = null;
    }
}
