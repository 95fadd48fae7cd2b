namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

using IdentityModel.Client;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Models.Gateway;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.JsonWebTokens;
using System;
using System.Data;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

/// <inheritdoc cref="ISystemServiceGatewayInteraction"/>
internal class SystemServiceGatewayInteraction : ISystemServiceGatewayInteraction
{
    private readonly IOptionsMonitor<LoginConfiguration> _loginConfig;
    private readonly IOptionsMonitor<GeneralServiceConfig> _generalConfig;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IGatewayClientConfigProvider _clientConfigProvider;
    private readonly IGatewayDiscoveryCache _gatewayDiscoveryCache;
    private readonly IMemoryCache _memoryCache;
    private readonly ILogger<SystemServiceGatewayInteraction> _logger;
    private readonly TimeProvider _timeProvider;

    private readonly JsonWebTokenHandler _tokenHandler = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="SystemServiceGatewayInteraction"/> class.
    /// </summary>
    /// <param name="loginConfig">The service's current login configuration.</param>
    /// <param name="generalConfig">The general service configuration.</param>
    /// <param name="httpClientFactory">The HTTP client factory.</param>
    /// <param name="clientConfigProvider">The Gateway client configuration provider.</param>
    /// <param name="gatewayDiscoveryCache">The Gateway discovery cache.</param>
    /// <param name="memoryCache">The general memory cache.</param>
    /// <param name="logger">The logger.</param>
    /// <param name="timeProvider">The time provider.</param>
    public SystemServiceGatewayInteraction(
        IOptionsMonitor<LoginConfiguration> loginConfig,
        IOptionsMonitor<GeneralServiceConfig> generalConfig,
        IHttpClientFactory httpClientFactory,
        IGatewayClientConfigProvider clientConfigProvider,
        IGatewayDiscoveryCache gatewayDiscoveryCache,
        IMemoryCache memoryCache,
        ILogger<SystemServiceGatewayInteraction> logger,
        TimeProvider timeProvider)
    {
        _loginConfig = loginConfig;
        _generalConfig = generalConfig;
        _httpClientFactory = httpClientFactory;
        _clientConfigProvider = clientConfigProvider;
        _gatewayDiscoveryCache = gatewayDiscoveryCache;
        _memoryCache = memoryCache;
        _logger = logger;
        _timeProvider = timeProvider;
    }

    /// <summary>
    /// Determines whether Gateway authentication is enabled.
    /// </summary>
    /// <returns><see langword="true"/> if Gateway authentication is enabled; otherwise <see langword="false"/>.</returns>
    public bool IsGatewayEnabled() =>
        _loginConfig.CurrentValue?.AuthenticationMethod == AuthenticationMethod.Gateway &&
        _generalConfig.CurrentValue?.GatewayUrl is not null;

    /// <summary>
    /// Gets the current Gateway URI.
    /// </summary>
    /// <returns>The Gateway URI, or <c>null</c> if not set.</returns>
    public Uri? GetGatewayUri() => !IsGatewayEnabled()
        ? null
        : _generalConfig.CurrentValue?.GatewayUrl;

    /// <summary>
    /// Determines whether the workstation is registered with the Gateway.
    /// </summary>
    /// <returns><see langword="true"/> if registered; otherwise, <see langword="false"/>.</returns>
    public async Task<bool> IsRegisteredAsync() => IsGatewayEnabled() && (await _clientConfigProvider.GetClientConfigAsync())?.IsValid() is true;

    /// <summary>
    /// Retrieves a system access token from the Gateway, obtaining a new one if the
    /// existing one has expired.
    /// </summary>
    /// <param name="forceRefresh">
    /// Whether to force a refresh of the access token, regardless of its expiration time.
    /// </param>
    /// <param name="refreshIfExpiresBefore">
    /// If specified, a new token is retrieved if the current one expires within the specified
    /// time frame.
    /// </param>
    /// <returns>The retrieved access token.</returns>
    public async Task<string?> GetAccessTokenAsync(bool forceRefresh = false, TimeSpan? refreshIfExpiresBefore = null)
    {
        // With Gateway authentication off, callers get null rather than a token, and neither the
        // cache nor the client configuration is touched.
        if (!IsGatewayEnabled())
        {
            return null;
        }

        if (forceRefresh)
        {
            // A forced refresh goes around the semaphore and the cache lookup, and overwrites the
            // cached entry only when a new token was actually obtained. On failure the old cached
            // token stays.
            return (await GetAndStoreNewTokenAsync())?.AccessToken;
        }

        GatewaySystemAccessToken? token = null;

        try
        {
            // The semaphore is static, so all instances share it, and only one caller at a time
            // can run the cache factory. Concurrent first callers then wait for one token request
            // instead of each sending their own.
            await TokenSemaphore.WaitAsync();
            // The factory throws instead of returning null, so a failed request leaves nothing in
            // the cache and the next call retries.
            token = await _memoryCache.GetOrCreateAsync("Gateway:AccessToken", GetTokenAsync);
        }
        catch (NoNullAllowedException exception) when ("No token received".Equals(exception.Message))
        {
            // No token is returned if we're not logged in
        }
        finally
        {
            // Release runs even when the cache factory throws. The wait happens inside the try,
            // though, so a fault in WaitAsync itself would still reach this Release.
            TokenSemaphore.Release();
        }

        // Early renewal applies only when a window is given and a token exists. For example, with
        // a window of 5 minutes and a token expiring in 3 minutes, a new token is fetched.
        if (refreshIfExpiresBefore is not null && token?.ExpiresAt is not null)
        {
            var currentTime = _timeProvider.GetUtcNow();
            if (currentTime.Add(refreshIfExpiresBefore.Value) > token.ExpiresAt)
            {
                // Token expires soon, obtain a new one
                var newToken = await GetAndStoreNewTokenAsync();
                // If renewal fails, this returns null even though the cached token has not expired
                // yet.
                return newToken?.AccessToken;
            }
        }
        return token?.AccessToken;
    }

    private async Task<GatewaySystemAccessToken?> GetAndStoreNewTokenAsync()
    {
        var token = await GetNewTokenAsync();
        if (token is not null)
        {
            // The cache entry expires exactly when the token does, so an expired token is never
            // served from the cache.
            _memoryCache.Set(
                "Gateway:AccessToken",
                token,
                token.ExpiresAt);
        }

        return token;
    }

    /// <summary>
    /// Gets a new access token using the client credentials flow.
    /// </summary>
    /// <returns>The retrieved access token, or <c>null</c> if there was an error.</returns>
    private async Task<GatewaySystemAccessToken?> GetNewTokenAsync()
    {
        // Reading CurrentValue here assumes a configuration object is present, unlike
        // IsGatewayEnabled, which null-checks it.
        var log = _logger.WithProperty("gatewayUrl", _generalConfig.CurrentValue.GatewayUrl);

        try
        {
            // Get client configuration and discovery document
            var config = await _clientConfigProvider.GetClientConfigAsync();

            // Without a valid client configuration there are no credentials to send, so the
            // request is not attempted.
            if (config?.IsValid() != true)
            {
                _logger.LogError("Cannot retrieve a Gateway access token without a valid client configuration");
                return null;
            }

            log.LogDebug("Retrieving Gateway discovery");

            var discovery = await _gatewayDiscoveryCache.GetAsync();
            if (discovery.IsError)
            {
                return null;
            }

            log.LogDebug("Requesting access token from the Gateway");

            var client = _httpClientFactory.CreateClient("TALMEVIO.Gateway");
            var tokenResponse = await client.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
            {
                Address = discovery.TokenEndpoint,
                ClientId = config.SystemClientConfig.ClientId ?? string.Empty,
                ClientSecret = config.SystemClientConfig.ClientSecret
            });

            // ErrorType is checked as well as IsError, so any non-None error classification counts
            // as a failure.
            if (tokenResponse is null ||
                tokenResponse.IsError ||
                tokenResponse.ErrorType != ResponseErrorType.None)
            {
                log.WithProperty("error", tokenResponse?.Error)
                    .WithProperty("errorType", tokenResponse?.ErrorType)
                    .WithProperty("httpStatusCode", tokenResponse?.HttpStatusCode)
                    .LogError("Failed to retrieve a Gateway access token via client credentials");

                // Only protocol errors clear the configuration. Network or HTTP failures keep it,
                // so a temporary outage does not force the workstation to register again.
                if (tokenResponse?.ErrorType == ResponseErrorType.Protocol)
                {
                    // If this is a protocol error, the client config is likely wrong, so clear it so that the workstation can reattempt registration
                    log.LogError("Clearing client configuration due to client credentials failure");
                    await _clientConfigProvider.SetClientConfigAsync(null);
                }

                return null;
            }

            // Parsing the token here means a malformed token throws and is logged by the catch
            // below as a failure. The claims are logged for diagnostics.
            var accessToken = _tokenHandler.ReadJsonWebToken(tokenResponse.AccessToken);
            log.WithProperty("claims", accessToken.Claims).LogInformation("Successfully retrieved access token from gateway");
            // ExpiresAt is computed from the current time plus ExpiresIn. For example, ExpiresIn
            // 3600 received at 10:00 UTC gives 11:00 UTC.
            return new GatewaySystemAccessToken(tokenResponse, _timeProvider);
        } catch (Exception ex)
        {
            log.LogError(ex, "Failed to retrieve an access token from the Gateway");
            return null;
        }
    }

    private static readonly SemaphoreSlim TokenSemaphore = new(1, 1);

    /// <summary>
    /// Revokes the system service's Gateway client configuration.
    /// </summary>
    public async Task RevokeRefreshTokenAsync()
    {
        _logger.LogDebug("Revoking the system service's gateway client configuration");
        await _clientConfigProvider.SetClientConfigAsync(null);
    }

    /// <summary>
    /// Gets a new access token to cache.
    /// </summary>
    /// <param name="entry">The entry.</param>
    /// <returns>The <see cref="GatewaySystemAccessToken"/>.</returns>
    /// <exception cref="NoNullAllowedException">No token received.</exception>
    private async Task<GatewaySystemAccessToken?> GetTokenAsync(ICacheEntry entry)
    {
        var token = await GetNewTokenAsync();
        if (token is null)
        {
            // The cache factory cannot store null, so failure is signalled with this exact
            // message. GetAccessTokenAsync catches this message and turns it into a null token.
            throw new NoNullAllowedException("No token received");
        }

        // This matches the expiry set by GetAndStoreNewTokenAsync, so both paths age out
        // identically.
        entry.AbsoluteExpiration = token.ExpiresAt;

        return token;
    }

    private class GatewaySystemAccessToken(TokenResponse response, TimeProvider timeProvider)
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        public string AccessToken { get; } = response.AccessToken ?? string.Empty;

        /// <summary>
        /// Gets the expiration date.
        /// </summary>
        public DateTimeOffset ExpiresAt { get; } = timeProvider.GetUtcNow().AddSeconds(response.ExpiresIn);
    }

    /// <summary>
    /// Ensures the system configuration is valid by obtaining a new access token.
    /// </summary>
    /// <returns><see langword="true"/> if a valid access token was obtained and the configuration is valid; otherwise <see langword="false"/>.</returns>
    public async Task<bool> EnsureValidAsync()
        => await GetNewTokenAsync() is not null;
}
