using System.Collections.Concurrent;
using System.Net.Http;
using IdentityModel.Client;
using TALMEVIO.OIDC;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Caches OpenID discovery documents per URL for <see cref="CacheDuration"/>. Error responses are
/// returned but not cached, so the next call asks again.
/// </summary>
internal class GatewayDiscoveryCache : IGatewayDiscoveryCache
{
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IOptionsMonitor<GeneralServiceConfig> _generalConfig;
    private readonly TimeProvider _timeProvider;
    private readonly ConcurrentDictionary<string, (DiscoveryDocumentResponse Response, DateTimeOffset RetrievedAt)> _cache =
        new(StringComparer.OrdinalIgnoreCase);

    public GatewayDiscoveryCache(IHttpClientFactory httpClientFactory,
                                 IOptionsMonitor<GeneralServiceConfig> generalConfig,
                                 TimeProvider timeProvider)
    {
        _httpClientFactory = httpClientFactory;
        _generalConfig = generalConfig;
        _timeProvider = timeProvider;
    }

    public TimeSpan CacheDuration { get; set; } = TimeSpan.FromHours(1);

    public Task<DiscoveryDocumentResponse> GetAsync(bool forceRefresh = false)
    {
        var gatewayUrl = _generalConfig.CurrentValue?.GatewayUrl
            ?? throw new InvalidOperationException("Cannot retrieve Gateway discovery without a valid GatewayUrl");

        return GetDiscoveryAsync(gatewayUrl.ToString(), OidcDefaults.DiscoveryPolicy, forceRefresh);
    }

    public Task<DiscoveryDocumentResponse> GetDiscoveryAsync(string url, DiscoveryPolicy policy)
        => GetDiscoveryAsync(url, policy, false);

    private async Task<DiscoveryDocumentResponse> GetDiscoveryAsync(string url, DiscoveryPolicy policy, bool forceRefresh)
    {
        var now = _timeProvider.GetUtcNow();
        if (!forceRefresh && _cache.TryGetValue(url, out var cached) && now - cached.RetrievedAt < CacheDuration)
        {
            return cached.Response;
        }

        var client = _httpClientFactory.CreateClient(Constants.HttpClientNames.TalmevioGatewayDefault);
        var response = await client.GetDiscoveryDocumentAsync(new DiscoveryDocumentRequest
        {
            Address = url,
            Policy = policy
        });

        if (!response.IsError)
        {
            _cache[url] = (response, now);
        }

        return response;
    }
}
