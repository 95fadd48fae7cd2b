/*
 * Registers this machine's system service with the gateway, but only when gateway authentication
 * is configured. If a valid client configuration is already stored, it is reused. Otherwise a
 * request describing the host is sent, and the returned system and user credentials are saved. A
 * token refresh is then forced and the gateway app configuration is updated. Both the reuse path
 * and the new-registration path return the user client credentials. Any failure is logged and
 * reported as Success = false instead of being thrown.
 */
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Models.Client;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.Gateway;
using TALMEVIO.PersonalPrint.Service.Runtime;
using TALMEVIO.Win32;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.Http;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using TALMEVIO.Extensions;



namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;


/// <summary>
/// Handles PPM registration with the TALMEVIO Gateway
/// </summary>
internal class GatewayRegistrationService : IGatewayRegistrationService
{
    private readonly ISystemServiceGatewayInteraction _gatewayInteraction;
    private readonly IGatewayAppConfigurationUpdater _appConfigUpdater;
    /// <summary>
    /// The notification settings are read through CurrentValue at each registration, so a change to
    /// the options is picked up on the next call.
    /// </summary>
    private readonly IOptionsMonitor<GatewayNotificationsConfiguration> _notificationsConfig;
    private readonly IGatewayClientConfigProvider _clientConfigProvider;
    private readonly AuthenticationConfig _authenticationConfig;
    private readonly ILogger<GatewayRegistrationService> _logger;

    public GatewayRegistrationService(
        IOptions<AuthenticationConfig> config,
        IGatewayClientConfigProvider clientConfigProvider,
        ISystemServiceGatewayInteraction gatewayInteraction,
        IGatewayAppConfigurationUpdater appConfigUpdater,
        IOptionsMonitor<GatewayNotificationsConfiguration> notificationsConfig,
        ILogger<GatewayRegistrationService> logger)
    {
        // Only the authentication options, the client config provider and the logger are checked
        // for null. The other three dependencies are stored as passed.
        _authenticationConfig = config.Value ?? throw new ArgumentNullException(nameof(config));
        _clientConfigProvider = clientConfigProvider ?? throw new ArgumentNullException(nameof(clientConfigProvider));
        _gatewayInteraction = gatewayInteraction;
        _appConfigUpdater = appConfigUpdater;
        _notificationsConfig = notificationsConfig;
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public async Task<SystemServiceRegistrationResult> RegisterServiceAsync(IGatewayClient client)
    {
        // With any other authentication method, the call returns failure before it reads stored
        // config or touches the network.
        if (_authenticationConfig.Login.AuthenticationMethod != AuthenticationMethod.Gateway)
        {
            _logger
                .WithProperty("authenticationMethod", _authenticationConfig.Login.AuthenticationMethod)
                .LogTrace("Skipping gateway configuration due to configured authentication method");
            return new()
            {
                Success = false
            };
        }

        var existingRegistration = await _clientConfigProvider.GetClientConfigAsync();
        // The returned ClientId and ClientSecret both come from the user
        // config.
        if (existingRegistration?.IsValid() == true)
        {
            _logger.LogTrace("Gateway client configuration already exists - skipping registration");
            // The app configuration update also runs when an existing registration is reused, so
            // notification settings are applied on every successful call.
            await OnRegisteredAsync();
            return new()
            {
                ClientId = existingRegistration.UserClientConfig.ClientId,
                ClientSecret = existingRegistration.UserClientConfig.ClientSecret,
                Success = true
            };
        }

        _logger.LogInformation("Submitting system service registration request to the gateway");

        try
        {
            // Each host lookup below falls back to a default or to null instead of throwing, so a
            // request is still built when lookups fail.
            var request = new PpmRegistrationRequest()
            {
                Name = GetSystemName(),
                DistinguishedName = GetDistinguishedName(),
                DnsHostName = GetDnsHostName(),
                LocalIpAddress = await GetLocalIpAddressAsync(),
                SoftwareVersion = VersionHelper.ShortVersionString,
                OperatingSystem = RuntimeInformation.OSDescription
            };

            // The request goes through the client passed in by the caller, not through a client
            // held by this service.
            var registrationResult = await client.RegisterPpmSystemServiceAsync(request);
            if (registrationResult is null)
            {
                // An empty response is thrown so that the catch below logs it and returns failure,
                // like any other registration error.
                throw new InvalidDataException("No client registration response received from the Gateway");
            }

            // The nested initializers have no "new", so they set properties on the
            // SystemClientConfig and UserClientConfig objects the new GatewayClientConfig already
            // holds.
            var newRegistration = new GatewayClientConfig
            {
                SystemClientConfig =
                {
                    ClientId = registrationResult.SystemClientConfig.ClientId,
                    ClientSecret = registrationResult.SystemClientConfig.ClientSecret
                },
                UserClientConfig =
                {
                    ClientId = registrationResult.UserClientConfig.ClientId,
                    ClientSecret = registrationResult.UserClientConfig.ClientSecret
                }
            };

            // The credentials are saved before the forced token refresh and the app config update,
            // so both steps run after the new registration is stored.
            await _clientConfigProvider.SetClientConfigAsync(newRegistration);

            _logger.LogInformation($"System service successfully registered client configuration with the Gateway");

            // Passing true forces a new token instead of reusing a cached one.
            var token = await _gatewayInteraction.GetAccessTokenAsync(true);

            await OnRegisteredAsync();

            return new()
            {
                ClientId = registrationResult.UserClientConfig.ClientId,
                ClientSecret = registrationResult.UserClientConfig.ClientSecret,
                Success = true
            };
        }
        catch (Exception ex)
        {
            // A failure after SetClientConfigAsync still returns Success = false, even though the
            // new credentials have already been saved at that point.
            _logger.LogError(ex, "System service failed to register client configuration with the Gateway");
            return new()
            {
                Success = false
            };
        }
    }

    private async Task OnRegisteredAsync()
    {
        try
        {
            // Notifications are requested only when RegisterForNotificationsAtStartup is true. If
            // the options are missing, false is used. Errors are only logged, so they never undo a
            // successful registration.
            await _appConfigUpdater.UpdateAppConfigAsync(_notificationsConfig.CurrentValue?.RegisterForNotificationsAtStartup ?? false, false);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to update Gateway app configuration after successful registration");
        }
    }

    /// <summary>
    /// On Windows the result is "DOMAIN\COMPUTER" when the machine reports a non-empty joined
    /// domain with status Joined, for example "CORP\PC01". Otherwise it is the bare computer name.
    /// Other platforms, and any Win32 failure, use Environment.MachineName.
    /// </summary>
    private static string GetSystemName()
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return Environment.MachineName;
        }
        try
        {
            var joinedDomain = TALMEVIO.Win32.Computer.GetJoinedDomain(out var status);
            var computerName = TALMEVIO.Win32.Computer.GetComputerName();
            return !string.IsNullOrEmpty(joinedDomain) && status == NetJoinStatus.Joined
                ? $"{joinedDomain}\\{computerName}"
                : computerName;
        }
        catch (Exception)
        {
            return Environment.MachineName;
        }
    }

    /// <summary>
    /// Returns the machine's directory object name in Fqdn format on Windows. It returns null on
    /// other platforms or if the Win32 call throws.
    /// </summary>
    private static string? GetDistinguishedName()
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return null;
        }
        try
        {
            return TALMEVIO.Win32.Computer.GetComputerObjectName(TALMEVIO.Win32.ExtendedNameFormat.Fqdn);
        }
        catch (Exception)
        {
            return null;
        }
    }
    /// <summary>
    /// Connects over TCP to the gateway host and port so the operating system picks the local
    /// interface for that route, then reports the local address the socket was bound to. It returns
    /// null if no gateway URI is set or the connection fails, and the socket is disposed at once.
    /// </summary>
    private async Task<string?> GetLocalIpAddressAsync()
    {
        var gatewayUri = _gatewayInteraction.GetGatewayUri();
        if (gatewayUri == null)
        {
            return null;
        }
        try
        {
            using var tcpClient = new TcpClient();
            await tcpClient.ConnectAsync(gatewayUri.Host, gatewayUri.Port);
            return (tcpClient.Client.LocalEndPoint as IPEndPoint)?.Address.ToString();
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// On Windows, the DNS fully qualified computer name is used when it is not empty. Otherwise,
    /// and on other platforms, the host name is joined to the machine's domain name, so host "pc01"
    /// with domain "corp.local" gives "pc01.corp.local".
    /// </summary>
    private static string? GetDnsHostName()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            try
            {
                var dnsHostName = TALMEVIO.Win32.Computer.GetComputerNameEx(TALMEVIO.Win32.Computer.ComputerNameFormat.DnsFullyQualified);
                if (!string.IsNullOrEmpty(dnsHostName))
                {
                    return dnsHostName;
                }
            }
            catch (Exception)
            {
                // Continue for fallback option
            }
        }

        var domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
        var hostName = Dns.GetHostName();
        // The leading dot makes the suffix check match on a label boundary, so a host such as
        // "mycorp.local" is not taken as already qualified by "corp.local".
        domainName = "." + domainName;
        if (!hostName.EndsWith(domainName))
        {
            return hostName + domainName;
        }

        return hostName;
    }
}
