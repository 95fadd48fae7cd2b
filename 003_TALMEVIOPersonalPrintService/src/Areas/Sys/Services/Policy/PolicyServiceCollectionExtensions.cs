using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;

/// <summary>
/// Registration of the system-side policy cache and its download sources.
/// </summary>
public static class PolicyServiceCollectionExtensions
{
    public static IServiceCollection AddPolicyPrint(this IServiceCollection services, IConfiguration configuration)
    {
        // Singleton, so the downloaded policy is kept for the life of the service.
        services.AddSingleton<IPolicyCache, PolicyCache>();
        services.AddTransient<IPolicyFactory, ConfigurablePolicyFactory>()
            .AddTransient<ServerXPolicyDownloader>()
            .AddTransient<GatewayPolicyDownloader>()
            .AddTransient<JsonPolicyDataSerializer>()
            .AddTransient<JsonPolicyCommandsSerializer>()
            .AddTransient<XmlPolicyCommandsSerializer>();

        return services;
    }
}
