/*
 * Registers the desktop client's login, authentication and group membership services, plus a
 * factory that turns a configured login id method type into an implementation. The group
 * membership provider is picked once, at registration, from the running OS. Login id methods are
 * transient, so each factory call builds a fresh instance. Results for the File, MacDefaults and
 * WindowsRegistry methods persist only through the shared memory cache their wrapper uses.
 */
using System.Runtime.InteropServices;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public static class IServiceCollectionExtensions
{
    public static IServiceCollection AddDesktopClientSecurity(this IServiceCollection services, IConfiguration config)
    {
        services
            .AddTransient<ILoginIdProvider, LoginIdProvider>()
            .AddTransient<IDefaultRemoteLoginIdProvider, DefaultRemoteLoginIdProvider>()
            .AddTransient<IAuthenticationService, AuthenticationService>()
            .Configure<GatewayAuthenticationOptions>(config)
            .AddAuthenticationHandler<ServerXAuthenticationAuthenticationHandler>()
            .AddAuthenticationHandler<GatewayAuthenticationRequestHandler>()
            .AddPpmHttpClient<IServerXSingleSignOn, ServerXSingleSignOn>()
            .WithHttpClientHandler()
            .WithDefaultCredentials();
        // Only Windows gets a real group lookup; elsewhere group membership is always empty.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            services.AddSingleton<IGroupMembershipProvider, WindowsGroupMembershipProvider>();
        }
        else
        {
            services.AddSingleton<IGroupMembershipProvider, EmptyGroupMembershipProvider>();
        }
        // Each cache wrapper is registered alongside its inner method because the wrapper's
        // constructor takes the concrete method type.
        services
            .AddTransient<FileSearchLoginIdMethod>()
            .AddTransient<LoginIdMethodCache<FileSearchLoginIdMethod>>()
            .AddTransient<ClaimsLoginIdMethod>()
            .AddTransient<MacDefaultsLoginIdMethod>()
            .AddTransient<LoginIdMethodCache<MacDefaultsLoginIdMethod>>()
            .AddTransient<UsernameLoginIdMethod>()
            .AddTransient<UserPrincipalNameLoginIdMethod>()
            .AddTransient<WindowsDownLevelLoginIdMethod>()
            .AddTransient<WindowsRegistryLoginIdMethod>()
            .AddTransient<LoginIdMethodCache<WindowsRegistryLoginIdMethod>>()
            .AddTransient<StandardClaimsLoginIdMethod>();
        
        // The factory resolves from the provider that builds it. Any type without its own case
        // falls back to UsernameLoginIdMethod, so an unexpected value still yields a method rather
        // than an exception.
        services.AddTransient<Func<LoginIdMethodType, ILoginIdMethod>>(svcProvider =>
        {
            return key => key switch
            {
                LoginIdMethodType.File => svcProvider.GetRequiredService<LoginIdMethodCache<FileSearchLoginIdMethod>>(),
                LoginIdMethodType.JwtClaim => svcProvider.GetRequiredService<ClaimsLoginIdMethod>(),
                LoginIdMethodType.MacDefaults => svcProvider
                    .GetRequiredService<LoginIdMethodCache<MacDefaultsLoginIdMethod>>(),
                LoginIdMethodType.WindowsDownLevelLogonName => svcProvider
                    .GetRequiredService<WindowsDownLevelLoginIdMethod>(),
                LoginIdMethodType.WindowsRegistry => svcProvider
                    .GetRequiredService<LoginIdMethodCache<WindowsRegistryLoginIdMethod>>(),
                LoginIdMethodType.WindowsUserPrincipalName => svcProvider
                    .GetRequiredService<UserPrincipalNameLoginIdMethod>(),
                LoginIdMethodType.TalmevioLoginId => svcProvider.GetRequiredService<StandardClaimsLoginIdMethod>(),
                _ => svcProvider.GetRequiredService<UsernameLoginIdMethod>()
            };
        });

        return services;
    }

    /// <summary>
    /// Adds the handler under IAuthenticationRequestHandler without replacing earlier ones.
    /// Resolving all handlers therefore yields each registered type in registration order: here the
    /// ServerX handler before the gateway one.
    /// </summary>
    internal static IServiceCollection AddAuthenticationHandler<THandler>(
        this IServiceCollection services)
        where THandler : class, IAuthenticationRequestHandler
    {
        services.AddTransient<IAuthenticationRequestHandler, THandler>();
        return services;
    }
}
