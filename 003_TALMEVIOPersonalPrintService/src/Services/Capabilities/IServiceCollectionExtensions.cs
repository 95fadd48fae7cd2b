using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using TALMEVIO.PersonalPrint.Service.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Services.Capabilities
{
    public static class IServiceCollectionExtensions
    {
        /// <summary>
        /// Registers both capability sources; <see cref="IPrintServerCapabilities"/> resolves to the
        /// gateway's when users log in through the gateway, and to the VPSX server's otherwise.
        /// </summary>
        public static IServiceCollection AddCapabilities(this IServiceCollection services)
        {
            services.AddMemoryCache();
            services.TryAddTransient<GatewayPrintServerCapabilities>();
            services.TryAddTransient<VpsxPrintServerCapabilities>();
            services.AddTransient<IPrintServerCapabilities>(sp =>
            {
                var authConfig = sp.GetService<IOptionsMonitor<AuthenticationConfig>>()?.CurrentValue;
                return authConfig?.Login?.AuthenticationMethod == AuthenticationMethod.Gateway
                    ? sp.GetRequiredService<GatewayPrintServerCapabilities>()
                    : sp.GetRequiredService<VpsxPrintServerCapabilities>();
            });
            return services;
        }
    }
}
