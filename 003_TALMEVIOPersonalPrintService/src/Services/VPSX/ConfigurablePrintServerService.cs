/*
 * Acts as the single printer, job, location and custom-property source the rest of the service
 * sees, forwarding each call to whichever print server provider is active at that moment. The
 * provider is chosen anew on every call from the current authentication settings, so a settings
 * change takes effect on the next request without rebuilding this object. When no listed provider
 * reports itself enabled, the separately supplied VPSX provider handles the call.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.Gateway.API.Models.PrintServer;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    internal class ConfigurablePrintServerService(
        IEnumerable<IPrintServerServiceProvider> serviceProviders,
        IOptionsMonitor<AuthenticationConfig> optionsMonitor,
        VpsxPrintServerServiceProvider vpsxPrintServerServiceProvider)
        : IPrintServerPrinterSource, IPrintServerJobSource, IPrintServerLocationSource, ICustomPrinterPropertiesSource
    {
        /// <summary>
        /// Returns the first enabled provider in enumeration order, so when several are enabled the
        /// earlier one wins. A null settings value is replaced by a default AuthenticationConfig
        /// before checking.
        /// </summary>
        private IPrintServerServiceProvider GetServiceProvider()
        {
            var authConfig = optionsMonitor.CurrentValue ?? new AuthenticationConfig();

            if (serviceProviders != null)
            {
                foreach (var serviceProvider in serviceProviders)
                {
                    if (serviceProvider.IsEnabled(authConfig))
                    {
                        return serviceProvider;
                    }
                }
            }

            // Fallback; this provider is never asked IsEnabled.
            return vpsxPrintServerServiceProvider;
        }

        public Task<VpsxPrinter> GetPrinterAsync(string ippurl)
        {
            return GetServiceProvider().GetPrinterSource().GetPrinterAsync(ippurl);
        }

        public Task<bool> IsPersonalQAsync(string ippurl)
        {
            return GetServiceProvider().GetPrinterSource().IsPersonalQAsync(ippurl);
        }

        public Task<VpsxPrinterPage> GetPrinterPageAsync(VpsxPrinterPagingMask mask)
        {
            return GetServiceProvider().GetPrinterSource().GetPrinterPageAsync(mask);
        }

        public Task<VpsxPrintJobPage> GetPrintJobsAsync(string printerIppUri, VpsxPrintJobPagingMask mask, CancellationToken cancellationToken = default)
        {
            return GetServiceProvider().GetPrintJobSource().GetPrintJobsAsync(printerIppUri, mask, cancellationToken);
        }

        public Task CancelJobAsync(VpsxPrintJob job)
        {
            return GetServiceProvider().GetPrintJobSource().CancelJobAsync(job);
        }

        public Task<IEnumerable<VpsxLocation>> GetLocationsAsync(string parent)
        {
            return GetServiceProvider().GetLocationSource().GetLocationsAsync(parent);
        }

        public Task<VpsxFloorPlan> GetFloorPlanAsync(string loc)
        {
            return GetServiceProvider().GetLocationSource().GetFloorPlanAsync(loc);
        }

        public Task<IEnumerable<PrintServerCustomPrinterProperty>> GetUserPropertiesAsync()
        {
            return GetServiceProvider().GetCustomPrinterPropertiesSource().GetUserPropertiesAsync();
        }
    }
}
