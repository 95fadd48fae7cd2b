using Microsoft.Extensions.Logging;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Cache;

namespace TALMEVIO.PersonalPrint.Service.Services.Capabilities
{
    /// <summary>
    /// Asks the print server for its capabilities at startup, so the first page that needs them
    /// finds them cached.
    /// </summary>
    public class CapabilitiesStartupCache : ICacheableAtStartup
    {
        private readonly IPrintServerCapabilities _capabilities;
        private readonly ILogger<CapabilitiesStartupCache> _logger;

        public CapabilitiesStartupCache(IPrintServerCapabilities capabilities, ILogger<CapabilitiesStartupCache> logger)
        {
            _capabilities = capabilities;
            _logger = logger;
        }

        public async Task CacheAtStartupAsync()
        {
            // Failures are logged and swallowed so that a failed warm-up does not stop startup.
            try
            {
                _logger.LogTrace("Retrieving print server capabilities for cache");
                var features = await _capabilities.GetSupportedFeaturesAsync();
                _logger.WithProperty("features", features).LogDebug("Determined print server capabilities for cache");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to retrieve print server capabilities for cache");
            }
        }
    }
}
