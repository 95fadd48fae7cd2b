using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    #region IVpsxUriProvider Implementation

    /// <summary>
    /// Provides the VPSX server URL
    /// </summary>
    internal class VpsxUriProvider : IVpsxUriProvider
    {
        private readonly IOptionsMonitor<GeneralServiceConfig> _serviceConfig;

        public VpsxUriProvider(IOptionsMonitor<GeneralServiceConfig> serviceConfig)
        {
            // Fails at construction rather than on first use.
            _serviceConfig = serviceConfig ?? throw new ArgumentNullException(nameof(serviceConfig));
        }

        /// <summary>
        /// Gets the VPSX server URL
        /// </summary>
        /// <returns>Task containing the VPSX server URL</returns>
        public async Task<Uri> GetUriAsync()
        {
            // Get the current configuration value
            var config = _serviceConfig.CurrentValue;

            // CurrentValue is read on each call, so a reloaded ServerXUrl is returned without a
            // restart. The task completes synchronously.
            return await Task.FromResult(config.ServerXUrl);
        }
    }

    #endregion
}
