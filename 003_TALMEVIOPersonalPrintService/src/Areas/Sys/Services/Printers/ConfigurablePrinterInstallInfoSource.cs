/*
 * Supplies Windows and CUPS printer install information and driver file downloads by delegating to
 * either the gateway-based or the IPP-based source. The source is chosen again on every call from
 * the live login configuration, so a change of authentication method applies without a restart.
 * Install-info lookups are cached in memory for one minute. Until those entries expire, results
 * fetched from the previously selected source can still be returned. Driver downloads bypass the
 * cache.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers
{
    /// <summary>
    /// Configurable <see cref="IPrinterInstallInfoSource"/>
    /// </summary>
    public class ConfigurablePrinterInstallInfoSource : IPrinterInstallInfoSource
    {
        /// <summary>
        /// Cache interval for install info
        /// </summary>
        private static readonly TimeSpan InstallInfoCacheInterval = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Login configuration
        /// </summary>
        private readonly IOptionsMonitor<LoginConfiguration> _loginConfig;

        /// <summary>
        /// Gateway source
        /// </summary>
        private readonly GatewayPrinterInstallInfoSource _gatewaySource;

        /// <summary>
        /// IPP source
        /// </summary>
        private readonly IppPrinterInstallInfoSource _ippSource;

        /// <summary>
        /// Memory cache
        /// </summary>
        private readonly IMemoryCache _memoryCache;

        /// <summary>
        /// Create a new printer install information source
        /// </summary>
        /// <param name="loginConfig">Login configuration</param>
        /// <param name="gatewaySource">Gateway source</param>
        /// <param name="ippSource">IPP source</param>
        /// <param name="memoryCache">Memory cache</param>
        public ConfigurablePrinterInstallInfoSource(IOptionsMonitor<LoginConfiguration> loginConfig,
            GatewayPrinterInstallInfoSource gatewaySource,
            IppPrinterInstallInfoSource ippSource,
            IMemoryCache memoryCache)
        {
            // The options monitor itself is stored rather than its value, so GetSource reads the
            // current authentication method each time.
            _loginConfig = loginConfig;
            _gatewaySource = gatewaySource;
            _ippSource = ippSource;
            _memoryCache = memoryCache;
        }

        /// <summary>
        /// Get the actual used print source
        /// </summary>
        private IPrinterInstallInfoSource GetSource() =>
            (_loginConfig.CurrentValue?.AuthenticationMethod == AuthenticationMethod.Gateway
                ? _gatewaySource
                : _ippSource);

        /// <inheritdoc />
        public Task<PrinterWindowsInstallInfo?> GetPrinterWindowsInstallInfoAsync(string ippUrl, string installType = "new",
            CancellationToken cancellationToken = default)
            => _memoryCache.GetOrCreateAsync(("windows", ippUrl, installType), async entry =>
            {
                // The cache key combines the "windows" tag, the URL and the install type, so "new"
                // and other install types for the same printer are cached separately. The factory
                // runs only on a cache miss, and the cancellation token of the caller that
                // triggers that miss is the one used.
                var result = 
                    await GetSource().GetPrinterWindowsInstallInfoAsync(ippUrl, installType, cancellationToken);
                // The one-minute expiry is set after the fetch completes, so it counts from when
                // the result arrived. A null result is cached the same way.
                entry.AbsoluteExpirationRelativeToNow = InstallInfoCacheInterval;
                return result;
            });

        /// <inheritdoc />
        public Task<PrinterCupsInstallInfo?> GetPrinterCupsInstallInfoAsync(string ippUrl,
            CancellationToken cancellationToken = default)
            => _memoryCache.GetOrCreateAsync(("cups", ippUrl), async entry =>
            {
                // The "cups" tag keeps these entries apart from Windows entries for the same URL.
                // CUPS lookups take no install type, so one entry serves each URL.
                var result =
                    await GetSource().GetPrinterCupsInstallInfoAsync(ippUrl, cancellationToken);
                entry.AbsoluteExpirationRelativeToNow = InstallInfoCacheInterval;
                return result;
            });

        /// <inheritdoc />
        public Task<long> DownloadDriverFileAsync(string ippUrl, string filename, string filetype, string outputPath)
            => GetSource().DownloadDriverFileAsync(ippUrl, filename, filetype, outputPath);
    }
}
