/*
 * Registers the system service's gateway dependencies: discovery and client configuration,
 * registration and bootstrap services, a background configuration updater, URL helpers, access
 * token providers, a SignalR connection to the system hub and several HTTP clients. The hub
 * connection callback reads GatewayUrl and the proxy from current options and configuration, while
 * all HTTP clients share one proxy configuration computed once here. The authenticated clients add
 * a token handler, then a GatewayResponseDelegatingHandler, then a retry policy. A final
 * IGatewayAccessTokenProvider registration comes after the typed-client registrations that also
 * register that provider.
 */
using System;
using System.Net.Http;
using TALMEVIO.Extensions;
using TALMEVIO.Extensions.Http;
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.HubClients;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Broker;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.MFP;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.DependencyInjection;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway
{
    public static class SystemGatewayServiceCollectionExtensions
    {
        public static IServiceCollection AddGatewayForSystemService(this IServiceCollection services, IConfiguration configuration)
        {
            // Singletons, so one discovery cache and one client configuration provider are shared
            // by every consumer for the application's lifetime.
            services.AddSingleton<IGatewayDiscoveryCache, GatewayDiscoveryCache>();
            services.AddSingleton<IGatewayClientConfigProvider, GatewayClientConfigProvider>();
            services.AddTransient<IGatewayJsonObjectSerializer, GatewaySystemTextJsonObjetSerializer>();
            services.AddTransient<IGatewayRegistrationService, GatewayRegistrationService>();
            services.AddTransient<IGatewayBootstrapService, GatewayBootstrapService>();
            services.AddTransient<IGatewayAppConfigurationUpdater, GatewayAppConfigurationUpdater>();
            // Runs GatewayConfigurationUpdateService as a hosted background service started and
            // stopped with the host.
            services.AddHostedService<GatewayConfigurationUpdateService>();
            services.AddTransient<IGatewayUrlProvider, GatewayUrlProvider>();
            services.AddTransient<IGatewayUrlTranslator, GatewayUrlTranslator>();
            // SystemGatewayAccessTokenProvider is registered both behind
            // IRefreshableAccessTokenProvider and as itself; being transient, each resolution
            // returns a separate instance.
            services.AddTransient<PassThruAccessTokenProvider>();
            services.AddTransient<IRefreshableAccessTokenProvider, SystemGatewayAccessTokenProvider>();
            services.AddTransient<SystemGatewayAccessTokenProvider>();
            services.AddTransient<ISystemServiceGatewayInteraction, SystemServiceGatewayInteraction>();
            // The callback receives the hub connection builder and configures it each time the
            // provider invokes it.
            services.AddTransient<HubConnectionProvider<GatewayHubClient>>(provider => new HubConnectionProvider<GatewayHubClient>(provider, (_, hub) =>
            {
                // If the options monitor or its current value is missing, the null-conditional
                // chain yields null and the connection fails with the exception below rather than
                // with an invalid URI.
                var gatewayUrl = provider.GetService<IOptionsMonitor<GeneralServiceConfig>>()?.CurrentValue?.GatewayUrl;
                if (gatewayUrl is null)
                {
                    throw new InvalidOperationException("Cannot establish Gateway SignalR hub connection without a valid GatewayUrl");
                }
                // Builds the system hub address from the gateway base URL with the path
                // /hub/ppm/system.
                var uriBuilder = new UriBuilder(gatewayUrl)
                    .WithPath("/hub/ppm/system");
                hub.WithUrl(uriBuilder.Uri, options =>
                {
                    options.Proxy = configuration.GetSystemGatewayProxy();
                    // SignalR calls this delegate whenever it needs a token, so a fresh provider
                    // is resolved from the container on each call.
                    options.AccessTokenProvider = () =>
                    {
                        var tokenProvider = provider.GetRequiredService<SystemGatewayAccessTokenProvider>();
                        return tokenProvider.GetAccessTokenAsync(false);
                    };
                })
                .WithAutomaticReconnect();
            }));
            // A single GatewayHubClient instance is shared, so all consumers use the same hub
            // client.
            services.AddSingleton<GatewayHubClient>();
            // Read once at registration; proxy changes made later reach only the hub connection,
            // whose callback reads the proxy again each time it runs.
            var proxyConfig = configuration.GetSystemGatewayEffectiveProxyConfig();
            // Named client with no token or response handler, only the proxy and retry policy.
            services
                .AddPpmHttpClient("TALMEVIO.Gateway")
                .WithHttpClientHandler()
                .WithProxyConfiguration(proxyConfig).ClientBuilder
                .WithGatewayRetryPolicy(configuration);
            services
                .AddPpmHttpClient<ISystemGatewayClient, SystemGatewayClient>()
                .WithHttpClientHandler()
                .WithProxyConfiguration(proxyConfig).ClientBuilder
                .AddRefreshableAccessTokenHandler<IGatewayAccessTokenProvider, SystemGatewayAccessTokenProvider>()
                .AddHttpMessageHandler(_ => new GatewayResponseDelegatingHandler())
                .WithGatewayRetryPolicy(configuration);
            // Same pipeline as the system client, but with the audit-specific retry policy.
            services
                .AddPpmHttpClient<IAuditSystemGatewayClient, AuditSystemGatewayClient>()
                .WithHttpClientHandler()
                .WithProxyConfiguration(proxyConfig).ClientBuilder
                .AddRefreshableAccessTokenHandler<IGatewayAccessTokenProvider, SystemGatewayAccessTokenProvider>()
                .AddHttpMessageHandler(_ => new GatewayResponseDelegatingHandler())
                .WithGatewayAuditRetryPolicy(configuration);
            // Authenticates with PassThruAccessTokenProvider instead of the refreshable system
            // token.
            services.AddPpmHttpClient<IUserPassThruGatewayClient, UserPassThruGatewayClient>()
                .WithHttpClientHandler()
                .WithProxyConfiguration(proxyConfig).ClientBuilder
                .AddAccessTokenHandler<PassThruAccessTokenProvider>()
                .AddHttpMessageHandler(_ => new GatewayResponseDelegatingHandler())
                .WithGatewayRetryPolicy(configuration);

            // Authenticates with GatewayBootstrapTokenProvider, separate from the system token
            // used by the other authenticated clients.
            services.AddPpmHttpClient<IGatewayBootstrapClient, GatewayBootstrapClient>()
                .WithHttpClientHandler()
                .WithProxyConfiguration(proxyConfig).ClientBuilder
                .AddAccessTokenHandler<GatewayBootstrapTokenProvider>()
                .AddHttpMessageHandler(_ => new GatewayResponseDelegatingHandler())
                .WithGatewayRetryPolicy(configuration);

            // The token handlers above register the provider as a typed client, whose factory
            // needs an HttpClient constructor; this later registration is the one resolved.
            services.AddTransient<IGatewayAccessTokenProvider, SystemGatewayAccessTokenProvider>();

            services.AddGatewayNotifications();
            services.AddTransient<IGatewayBrokerService, GatewayBrokerService>();
            services.AddTransient<IManualDeploymentService, ManualDeploymentService>();

            // Returns the same collection so calls can be chained.
            return services;
        }
    }
}
