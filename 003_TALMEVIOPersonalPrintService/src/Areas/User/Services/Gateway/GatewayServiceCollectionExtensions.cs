using TALMEVIO.Extensions.Http;
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public static class GatewayServiceCollectionExtensions
{
    /// <summary>
    /// Registers the user service's gateway access: discovery, the user's gateway interaction and
    /// tokens, the gateway client that calls as the user, and the Windows sign-in and delegate
    /// token clients. All HTTP clients follow the user gateway proxy settings.
    /// </summary>
    public static IServiceCollection AddGateway(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddMemoryCache();
        services.TryAddSingleton<IGatewayDiscoveryCache, GatewayDiscoveryCache>();
        services.TryAddTransient<IGatewayUrlProvider, GatewayUrlProvider>();
        services.TryAddTransient<IGatewayJsonObjectSerializer, GatewaySystemTextJsonObjetSerializer>();
        services.AddTransient<IUserServiceGatewayInteraction, UserServiceGatewayInteraction>();
        services.AddTransient<IGatewayStatusService, GatewayStatusService>();
        // Calls passed through the system service carry the user's gateway token too.
        services.TryAddTransient<IRefreshableAccessTokenProvider, UserGatewayAccessTokenProvider>();

        var proxyConfig = configuration.GetUserGatewayEffectiveProxyConfig();

        // The access token handler sets the user's token first; the response handler then maps
        // gateway errors.
        services.AddPpmHttpClient<IGatewayClient, UserGatewayClient>()
            .WithHttpClientHandler()
            .WithProxyConfiguration(proxyConfig).ClientBuilder
            .AddHttpMessageHandler(sp => new RefreshableAccessTokenDelegatingHandler(sp.GetRequiredService<IGatewayAccessTokenProvider>()))
            .AddHttpMessageHandler(_ => new GatewayResponseDelegatingHandler());

        services.AddPpmHttpClient<IGatewayWindowsAuthClient, GatewayWindowsAuthClient>()
            .WithHttpClientHandler()
            .WithDefaultCredentials()
            .WithProxyConfiguration(proxyConfig);

        services.AddPpmHttpClient<IGatewayDelegateTokenClient, GatewayDelegateTokenClient>()
            .WithHttpClientHandler()
            .WithProxyConfiguration(proxyConfig);

        return services;
    }
}
