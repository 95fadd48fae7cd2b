using TALMEVIO.Extensions.Http;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.DependencyInjection;
using TALMEVIO.PersonalPrint.Service.Http;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.IPC;

public static class IServiceCollectionExtensions
{
    public static IServiceCollection AddSystemServiceIPC(this IServiceCollection services, IConfiguration config,
        IHostEnvironment env, string commandId = null)
    {
        // Passing NullHostedService as the type argument means no hub hosted service is
        // registered.
        return AddSystemServiceIPC<NullHostedService>(services, config, env, commandId);
    }

    public static IServiceCollection AddSystemServiceIPC<THubService>(this IServiceCollection services, IConfiguration config,
        IHostEnvironment env, string commandId = null) where THubService : class, IHostedService
    {
        // The development key is used only when the environment is Development; elsewhere the
        // default provider is chosen even if a key is configured.
        var devKey = config.GetValue<string>("Development:System:Key");

        if (env.IsDevelopment() && !string.IsNullOrEmpty(devKey))
        {
            Log.Information("Using the system service development auth key");
            services.AddSingleton<ISystemTokenKeyProvider>(new DevelopmentTokenKeyProvider(devKey));
        }
        else
        {
            Log.Information("Using default system service auth key");
            services.AddSingleton<ISystemTokenKeyProvider>(new DefaultSystemTokenKeyProvider());
        }

        services.AddSingleton<ISystemTokenProvider, SystemTokenProvider>();

        var baseUri = () =>
        {
            var systemConfig = new SystemServiceConfig();
            config.Bind("System", systemConfig);
            return new UriBuilder("https://127.0.0.1")
            {
                Port = systemConfig.Port
            }.Uri;
        };

        // Hub service support
        if (typeof(THubService) != typeof(NullHostedService))
        {
            services.AddHostedService<THubService>((sp, hub) =>
            {
                hub.WithUrl(new Uri(baseUri(), "userService"), options =>
                {
                    // A fresh system token is created for each connection attempt, including
                    // automatic reconnects.
                    options.AccessTokenProvider = () => Task.FromResult(sp.GetRequiredService<ISystemTokenProvider>().CreateToken());
                    options.AddSystemServiceCertificateTrust(config);
                }).WithAutomaticReconnect();

                hub.ConfigureLogging(logging =>
                {
                    logging.AddDebug();
                    logging.AddSerilog();
                });
            });
        }

        // Pass-through methods for the gateway
        services.AddPpmHttpClient<ISystemServiceGatewayPassThruClient, SystemServiceGatewayPassThruClient>(client =>
            {
                // The pass-through client shares the system service base address and runs
                // responses through GatewayResponseDelegatingHandler.
                client.BaseAddress = baseUri();
            })
            .WithHttpClientHandler()
            .WithSystemServiceCertificateTrust(config)
            .ClientBuilder
            .AddHttpMessageHandler(sp => new GatewayResponseDelegatingHandler());

        // Actual interface via HTTP requests to local system service
        services.AddTransient<TimeoutHandler>();
        // TimeoutHandler is registered as transient just above because
        // AddHttpMessageHandler<TimeoutHandler> resolves it from the container. The client's own
        // Timeout is set to infinite, which leaves any time limit to TimeoutHandler.
        services.AddPpmHttpClient<ISystemServiceIpc, SystemServiceIpc>(client =>
            {
                client.BaseAddress = baseUri();

                // The command id header is added only when a non-empty id is passed.
                if (!string.IsNullOrEmpty(commandId))
                {
                    client.DefaultRequestHeaders.Add("X-TALMEVIO-PPM-CommandId", commandId);
                }
            }).AddHttpMessageHandler<TimeoutHandler>()
            .ConfigureHttpClient(client => { client.Timeout = Timeout.InfiniteTimeSpan; })
            .WithHttpClientHandler()
            .WithSystemServiceCertificateTrust(config)
            .ClientBuilder
            .AddHttpMessageHandler(sp => new HttpClientExceptionWithResponseDelegatingHandler());
        return services;
    }

    public static IServiceCollection AddUserServiceIPC(this IServiceCollection services, IConfiguration config, string commandId = null)
    {
        // The user-service client gets no BaseAddress here, and access tokens come through
        // UserServiceAccessTokenProvider, registered on the line below for the access token
        // handler.
        services.AddTransient<IUserServiceUrlProvider, UserServiceUrlProvider>();
        services.AddTransient<IUserServiceJsonObjectSerializer, UserServiceJsonObjectSerializer>();
        services.AddTransient<UserServiceAccessTokenProvider>();

        services.AddHttpClient<IUserServiceClient, UserServiceClient>(client =>
                {
                    if (!string.IsNullOrEmpty(commandId))
                    {
                        client.DefaultRequestHeaders.Add("X-TALMEVIO-PPM-CommandId", commandId);
                    }
                })
                .WithHttpClientHandler()
                .WithUserServiceCertificateTrust()
                .ClientBuilder
                .AddAccessTokenHandler<UserServiceAccessTokenProvider>()
            .AddHttpMessageHandler(sp => new HttpClientExceptionDelegatingHandler());
        return services;
    }

    /// <summary>
    /// Does nothing on start or stop; it is only a marker type for the generic overload's check and
    /// is never registered itself.
    /// </summary>
    private class NullHostedService : IHostedService
    {
        public Task StartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
