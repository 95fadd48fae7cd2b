/*
 * Registers the app integration services and the named HTTP client they use for outbound
 * identity-provider calls. The client is routed through the effective user-level proxy
 * configuration for the "Default" entry.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations.Azure;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations;

public static class AppIntegrationServiceCollectionExtensions
{
    public static IServiceCollection AddAppIntegrationServices(this IServiceCollection services, IConfiguration configuration)
    {
        var appIntAuthProxyConfig = configuration.GetEffectiveProxyConfig(ServiceLevel.User, "Default");
        // The "AppIntegration" name must match the name the Azure auth method passes to
        // CreateClient.
        services.AddPpmHttpClient("AppIntegration")
            .WithHttpClientHandler()
            .WithProxyConfiguration(appIntAuthProxyConfig);

        return services
            .AddTransient<AppIntegrationAuthProcessor>()
            .AddSingleton<OidcCustomUrlLoginProcessor>()
            .AddTransient<IAppIntegrationAuthMethod, AzureAppIntegrationAuthMethod>()
            .AddTransient<IAppIntegrationsSource, AppIntegrationsSource>();
    }
}
