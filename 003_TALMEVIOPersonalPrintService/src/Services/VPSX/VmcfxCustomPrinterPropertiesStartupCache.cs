using Microsoft.Extensions.Logging;

using TALMEVIO.PersonalPrint.Service.Cache;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Logging.Structured;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    /// <summary>
    /// Performs startup caching of VMCFX custom user printer properties.
    /// </summary>
    public class VmcfxCustomPrinterPropertiesStartupCache : ICacheableAtStartup
    {
        private readonly ICustomPrinterPropertiesSource _source;
        private readonly ILogger<VmcfxCustomPrinterPropertiesStartupCache> _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="VmcfxCustomPrinterPropertiesStartupCache"/> class.
        /// </summary>
        /// <param name="source">VMCFX custom user properties printer propertiess cache source.</param>
        /// <param name="logger">Logger.</param>
        public VmcfxCustomPrinterPropertiesStartupCache(ICustomPrinterPropertiesSource source, ILogger<VmcfxCustomPrinterPropertiesStartupCache> logger)
        {
            _source = source;
            _logger = logger;
        }

        /// <summary>
        /// Perform any necessary caching at startup.
        /// </summary>
        /// <returns>A task containing the asynchronous work.</returns>
        public async Task CacheAtStartupAsync()
        {
            // Failures are logged and swallowed so that a failed warm-up does not stop startup.
            try
            {
                _logger.LogTrace("Retrieving VMCFX custom user properties for cache");
                // Going through the source fills its cache for the current endpoint, and only the
                // count of active properties is logged.
                IEnumerable<PrintServerCustomPrinterProperty> customUserProperties = await _source.GetUserPropertiesAsync();
                _logger.WithProperty("activeCount", customUserProperties.Count(x => x.IsActive)).LogDebug("Determined VMCFX custom user properties for cache");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to retrieve VMCFX custom user properties for cache");
            }
        }
    }
}
