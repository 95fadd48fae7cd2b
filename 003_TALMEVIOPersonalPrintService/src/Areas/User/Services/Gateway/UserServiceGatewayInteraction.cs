using System.Security.Claims;
using IdentityModel.Client;
using TALMEVIO.Gateway.API;
using TALMEVIO.Logging.Structured;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Services.Session;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.JsonWebTokens;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

/// <summary>
/// The signed-in user's side of the gateway: the user's tokens live in the persisted sign-in
/// ticket and are refreshed there with the user service client registration the system service
/// holds.
/// </summary>
internal class UserServiceGatewayInteraction : IUserServiceGatewayInteraction
{
    /// <summary>
    /// A token that expires within this span is refreshed before use.
    /// </summary>
    private static readonly TimeSpan DefaultRefreshMargin = TimeSpan.FromMinutes(1);

    private readonly IOptionsMonitor<LoginConfiguration> _loginConfig;
    private readonly IOptionsMonitor<GeneralServiceConfig> _generalConfig;
    private readonly IGatewayDiscoveryCache _discoveryCache;
    private readonly PersistentAuthenticationStateProvider _authenticationStateProvider;
    private readonly ISystemServiceIpc _systemServiceIpc;
    private readonly IServiceProvider _serviceProvider;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<UserServiceGatewayInteraction> _logger;
    private readonly JsonWebTokenHandler _tokenHandler = new();

    public UserServiceGatewayInteraction(
        IOptionsMonitor<LoginConfiguration> loginConfig,
        IOptionsMonitor<GeneralServiceConfig> generalConfig,
        IGatewayDiscoveryCache discoveryCache,
        PersistentAuthenticationStateProvider authenticationStateProvider,
        ISystemServiceIpc systemServiceIpc,
        IServiceProvider serviceProvider,
        IHttpClientFactory httpClientFactory,
        TimeProvider timeProvider,
        ILogger<UserServiceGatewayInteraction> logger)
    {
        _loginConfig = loginConfig;
        _generalConfig = generalConfig;
        _discoveryCache = discoveryCache;
        _authenticationStateProvider = authenticationStateProvider;
        _systemServiceIpc = systemServiceIpc;
        _serviceProvider = serviceProvider;
        _httpClientFactory = httpClientFactory;
        _timeProvider = timeProvider;
        _logger = logger;
    }

    public bool IsGatewayEnabled() =>
        _loginConfig.CurrentValue?.AuthenticationMethod == AuthenticationMethod.Gateway &&
        _generalConfig.CurrentValue?.GatewayUrl is not null;

    public Uri GetGatewayUri() => IsGatewayEnabled()
        ? _generalConfig.CurrentValue!.GatewayUrl!
        : throw new InvalidOperationException("Gateway authentication is not configured");

    public async Task<bool> IsLoggedInAsync() =>
        IsGatewayEnabled() && IsGatewayTicket(await _authenticationStateProvider.GetAuthenticationTicketAsync());

    public Task<DiscoveryDocumentResponse> GetDiscoveryAsync() => _discoveryCache.GetAsync();

    /// <summary>
    /// The claim from the signed-in principal, or else from the access token; null when neither
    /// has it.
    /// </summary>
    public async Task<string> GetUserClaimAsync(string claim)
    {
        var ticket = await _authenticationStateProvider.GetAuthenticationTicketAsync();
        if (!IsGatewayTicket(ticket))
        {
            return null!;
        }

        var value = ticket!.Principal.FindFirst(claim)?.Value;
        if (value == null && ticket.Properties.GetAccessToken() is { } accessToken && _tokenHandler.CanReadToken(accessToken))
        {
            value = _tokenHandler.ReadJsonWebToken(accessToken).Claims.FirstOrDefault(c => c.Type == claim)?.Value;
        }

        return value!;
    }

    public async Task<string> GetAccessTokenAsync(bool forceRefresh = false, TimeSpan? refreshIfExpiresBefore = null, bool allowLoginPrompt = false)
    {
        if (!IsGatewayEnabled())
        {
            return null!;
        }

        var ticket = await _authenticationStateProvider.GetAuthenticationTicketAsync();
        if (!IsGatewayTicket(ticket) && allowLoginPrompt)
        {
            _logger.LogInformation("No gateway sign-in; prompting the user to sign in");
            await _serviceProvider.GetRequiredService<IUserInterfaceService>().LaunchLoginAndAwaitResultAsync();
            ticket = await _authenticationStateProvider.GetAuthenticationTicketAsync();
        }

        if (!IsGatewayTicket(ticket))
        {
            return null!;
        }

        var accessToken = ticket!.Properties.GetAccessToken();
        var expires = ticket.Properties.ExpiresUtc;
        var margin = refreshIfExpiresBefore ?? DefaultRefreshMargin;
        if (!forceRefresh && accessToken != null && (expires == null || expires > _timeProvider.GetUtcNow() + margin))
        {
            return accessToken;
        }

        return await RefreshAsync(ticket) ?? accessToken!;
    }

    /// <summary>
    /// Allowed when the user's access token grants broker registration.
    /// </summary>
    public bool IsPpmBrokerAllowed()
    {
        if (!IsGatewayEnabled())
        {
            return false;
        }

        var ticket = _authenticationStateProvider.GetAuthenticationTicketAsync().GetAwaiter().GetResult();
        var accessToken = IsGatewayTicket(ticket) ? ticket!.Properties.GetAccessToken() : null;
        if (accessToken == null || !_tokenHandler.CanReadToken(accessToken))
        {
            return false;
        }

        return _tokenHandler.ReadJsonWebToken(accessToken).Claims
            .Where(c => c.Type == "scope")
            .SelectMany(c => c.Value.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            .Contains(GatewayApiScope.PpmBrokerRegister);
    }

    /// <summary>
    /// The printers the system service manages, with their VPSX IPP URL.
    /// </summary>
    public async Task<IEnumerable<ManagedPrinterInstall>> GetManagedPrintersAsync()
    {
        var printers = await _systemServiceIpc.GetPrintersAsync(onlyManaged: true);
        return printers.Select(p => new ManagedPrinterInstall { VpsxIppUrl = p.VpsxIppUrl, Printer = p }).ToList();
    }

    /// <summary>
    /// This session's jobs the system service holds for the managed printers with the given VPSX
    /// IPP URL.
    /// </summary>
    public async Task<IEnumerable<ManagedJob>> GetJobsForRemotePrinterAsync(string vpsxIppUrl)
    {
        var session = await _serviceProvider.GetRequiredService<IDesktopSessionInfoProvider>().GetSessionInfoAsync();
        var jobs = new List<ManagedJob>();
        foreach (var printer in await _systemServiceIpc.GetPrintersAsync(onlyManaged: true))
        {
            if (!string.Equals(printer.VpsxIppUrl, vpsxIppUrl, StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            jobs.AddRange(await _systemServiceIpc.GetJobsForPrinterAsync(printer.Id.Bucket, printer.Id.PrinterName, session?.SessionId!));
        }

        return jobs;
    }

    private static bool IsGatewayTicket(AuthenticationTicket? ticket) =>
        ticket?.Principal.Identity?.IsAuthenticated == true &&
        ticket.AuthenticationScheme == AuthenticationMethod.Gateway.ToString();

    /// <summary>
    /// Redeems the refresh token with the user service's client registration and stores the new
    /// tokens in the ticket; null when that is not possible.
    /// </summary>
    private async Task<string?> RefreshAsync(AuthenticationTicket ticket)
    {
        var refreshToken = ticket.Properties.GetRefreshToken();
        if (string.IsNullOrEmpty(refreshToken))
        {
            return null;
        }

        var disco = await _discoveryCache.GetAsync();
        if (disco.IsError)
        {
            _logger.WithProperty("error", disco.Error).LogWarning("Failed to refresh access token due to the gateway not responding");
            return null;
        }

        var clientConfig = await _systemServiceIpc.GetGatewayClientConfigAsync();
        if (clientConfig == null || !clientConfig.IsValid())
        {
            _logger.LogWarning("Failed to refresh access token: no user service client configuration");
            return null;
        }

        var response = await _httpClientFactory.CreateClient().RequestRefreshTokenAsync(new RefreshTokenRequest
        {
            Address = disco.TokenEndpoint,
            ClientId = clientConfig.ClientId!,
            ClientSecret = clientConfig.ClientSecret,
            RefreshToken = refreshToken
        });

        if (response.IsError || string.IsNullOrEmpty(response.AccessToken))
        {
            _logger.WithProperty("error", response.Error).WithProperty("errorDescription", response.ErrorDescription)
                .LogWarning("Failed to refresh access token");
            return null;
        }

        ticket.Properties.UpdateTokenValue("access_token", response.AccessToken);
        if (!string.IsNullOrEmpty(response.RefreshToken))
        {
            ticket.Properties.UpdateTokenValue("refresh_token", response.RefreshToken);
        }
        ticket.Properties.ExpiresUtc = _timeProvider.GetUtcNow().AddSeconds(response.ExpiresIn);
        await _authenticationStateProvider.SetAuthenticationTicketAsync(ticket, false);

        return response.AccessToken;
    }
}
