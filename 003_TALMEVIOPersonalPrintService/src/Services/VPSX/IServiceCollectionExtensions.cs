/*
 * Registers what the service needs to reach a print server: SOAP options, HTTP clients sharing one
 * proxy setting, the VPSX and gateway sources, and the startup caches. The routing service is
 * registered as transient under all four source interfaces, so each interface resolves to its own
 * new instance. The gateway provider joins the provider list that the routing service walks, while
 * the VPSX provider is registered on its own as that service's fallback.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Cache;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.VPSX.SOAP;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public static class IServiceCollectionExtensions
    {
        public static IServiceCollection AddPrintServer(
            this IServiceCollection services,
            IConfiguration configuration,
            bool userMode
        )
        {
            // Uses the stock SOAP options provider; call the generic overload to supply a
            // different one.
            return services.AddPrintServerWithSoapOptionsProvider<SoapClientOptionsProvider>(configuration, userMode);
        }

        public static IServiceCollection AddPrintServerWithSoapOptionsProvider<TOptsProvider>(
            this IServiceCollection services,
            IConfiguration configuration,
            bool userMode
        ) where TOptsProvider : class, ISoapClientOptionsProvider
        {
            // The proxy setting is read once here and applied to all three HTTP clients below.
            var proxyConfig = configuration.GetEffectiveProxyConfig("Default");

            // Configure SOAP options section
            services.Configure<SoapClientOptions>(configuration.GetSection("SOAP"));

            // Register HTTP client for SOAP with proxy configuration
            services.AddPpmHttpClient<ISoapClient, SoapClient>().WithHttpClientHandler().WithDefaultCredentials().WithProxyConfiguration(proxyConfig);

            // Register HTTP client for VPSX location (floor plan)
            services.AddPpmHttpClient<VpsxLocationSource>().WithHttpClientHandler().WithDefaultCredentials().WithProxyConfiguration(proxyConfig);

            // Register HTTP client for Vmcfx custom properties
            services.AddPpmHttpClient<VmcfxCustomPrinterPropertiesSource>().WithHttpClientHandler().WithDefaultCredentials().WithProxyConfiguration(proxyConfig);

            // Register pull service info source
            if (userMode)
            {
                // In user mode one shared instance is kept for the container's lifetime.
                services.AddSingleton<IPullSvcInfoSource, PullSvcInfoSource>();
            }
            else
            {
                // Otherwise every resolution builds a new instance.
                services.AddTransient<IPullSvcInfoSource, PullSvcInfoSource>();
            }

            // Register implementation sources
            services
                .AddTransient<ILocalVpsxPrinterSource, LocalVpsxPrinterSource>()
                .AddTransient<IVpsxUriProvider, VpsxUriProvider>()
                .AddTransient<IVpsxIppUriProvider, VpsxIppUriProvider>()
                .AddTransient<ISoapSerializer, XmlSerializerSoapSerializer>()
                .AddTransient<ISoapClientOptionsProvider, TOptsProvider>()
                .AddTransient<VpsxPrintServerCapabilities>()
                .AddTransient<IPrintServerLocationSource, ConfigurablePrintServerService>()
                .AddTransient<IPrintServerPrinterSource, ConfigurablePrintServerService>()
                .AddTransient<IPrintServerJobSource, ConfigurablePrintServerService>()
                .AddTransient<ICustomPrinterPropertiesSource, ConfigurablePrintServerService>()
                .AddTransient<VpsxPrintServerServiceProvider>()
                .AddTransient<VpsxPrinterSource>()
                .AddTransient<VpsxPrintJobSource>()
                .AddTransient<GatewayLocationSource>()
                .AddTransient<GatewayPrinterSource>()
                .AddTransient<GatewayJobSource>()
                .AddTransient<GatewayCustomPrinterPropertiesSource>();

            // Try to add gateway service providers
            services.TryAddEnumerable(ServiceDescriptor.Transient<IPrintServerServiceProvider, GatewayPrintServerServiceProvider>());

            // Register startup caches
            services.AddCacheAtStartup<CapabilitiesStartupCache>()
                    .AddCacheAtStartup<VmcfxCustomPrinterPropertiesStartupCache>();

            // The gateway provider appears only once even if this method runs again, because
            // TryAddEnumerable skips a registration with the same service and implementation.
            return services;
        }
    }
}
