using TALMEVIO.Gateway.API;
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Http;
using Microsoft.Extensions.Caching.Memory;

namespace TALMEVIO.PersonalPrint.Service.Services.Capabilities
{
    /// <summary>
    /// Capabilities reported by the gateway (GET api/capabilities), cached for a while since they
    /// change only with the server's configuration or licence.
    /// </summary>
    public class GatewayPrintServerCapabilities : IPrintServerCapabilities
    {
        private const string CacheKey = "Gateway:Capabilities";

        private readonly IGatewayClient _gatewayClient;
        private readonly IMemoryCache _memoryCache;

        public GatewayPrintServerCapabilities(IGatewayClient gatewayClient, IMemoryCache memoryCache)
        {
            _gatewayClient = gatewayClient;
            _memoryCache = memoryCache;
        }

        public TimeSpan CacheTime { get; set; } = TimeSpan.FromMinutes(30);

        public async Task<IEnumerable<string>> GetLicensedProductsAsync(CancellationToken cancellationToken = default) =>
            (await GetCapabilitiesAsync(cancellationToken))?.LicensedProducts ?? Array.Empty<string>();

        public async Task<IEnumerable<string>> GetSupportedFeaturesAsync(CancellationToken cancellationToken = default) =>
            (await GetCapabilitiesAsync(cancellationToken))?.SupportedFeatures ?? Array.Empty<string>();

        /// <summary>
        /// A failed request is not cached, so the next call asks again.
        /// </summary>
        private Task<GatewayCapabilities?> GetCapabilitiesAsync(CancellationToken cancellationToken) =>
            _memoryCache.GetOrCreateAsync(CacheKey, async entry =>
            {
                var value = await _gatewayClient.GetObjectAsync<GatewayCapabilities>(GatewayRoutes.Capabilities, cancellationToken: cancellationToken);
                entry.AbsoluteExpirationRelativeToNow = CacheTime;
                return value;
            });

        private class GatewayCapabilities
        {
            public IEnumerable<string>? SupportedFeatures { get; set; }
            public IEnumerable<string>? LicensedProducts { get; set; }
        }
    }
}
