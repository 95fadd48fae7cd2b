/*
 * Registers the Director integration with dependency injection: three typed HTTP clients that
 * share one proxy setting read from the "Default" configuration, a URI provider, a JSON
 * serializer, and three families of user services (Gateway, Director and Local), each with its own
 * service provider. The service interfaces such as IPreferencesService all resolve to
 * ConfigurableDirectorService, and an authentication handler is added last. Every registration is
 * transient, so each resolution creates a new instance.
 */
using TALMEVIO.Extensions.Http;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

internal static class IServiceCollectionExtensions
{
    /// <summary>
    /// Proxy settings are read once and passed to all three clients. On the main Director client,
    /// the message handlers wrap each other in the order they are added, so the first one is
    /// outermost and sees each response after the later handlers have processed it. The single
    /// sign-on client instead authenticates with default credentials and gets none of these
    /// handlers.
    /// </summary>
    internal static IServiceCollection AddDirector(this IServiceCollection collection, IConfiguration config)
    {
        // Common config
        EffectiveProxyConfig effectiveProxy = config.GetEffectiveProxyConfig("Default");

        // Director Api Client
        collection
            .AddTransient<AuthenticationStateAccessTokenProvider>()
            .AddTransient<AccessTokenUpdate>()
            .AddPpmHttpClient<IDirectorClient, DirectorClient>()
            .WithHttpClientHandler()
            .WithProxyConfiguration(effectiveProxy)
            .ClientBuilder
            .AddHttpMessageHandler(sp => new HttpClientExceptionWithResponseDelegatingHandler())
            .AddLicenseCheckHandler()
            .AddAccessTokenHandler<AuthenticationStateAccessTokenProvider>()
            .AddHttpMessageHandler<AccessTokenUpdate>();

        // DirectorSingleSignOn, uses default credentials for authentication
        collection.AddPpmHttpClient<IDirectorSingleSignOn, DirectorSingleSignOn>().WithHttpClientHandler().WithDefaultCredentials().WithProxyConfiguration(effectiveProxy);

        // DirectorTest
        collection.AddPpmHttpClient<IDirectorUriTester, DirectorUriTester>().WithHttpClientHandler().WithProxyConfiguration(effectiveProxy);

        // Director serialization and uri
        collection
            .AddTransient<IDirectorUriProvider, DirectorUriProvider>()
            .AddTransient<IDirectorJsonObjectSerializer, DirectorSystemTextJsonObjectSerializer>();

        // all specific servies that are locally configured
        collection
            .AddTransient<IDirectorServiceSelector, DirectorServiceSelector>()
            .AddTransient<LocalDirectorServiceProvider>()
            // base Directorservices
            .AddTransient<IAddressBookService, ConfigurableDirectorService>()
            .AddTransient<IPreferencesService, ConfigurableDirectorService>()
            .AddTransient<IProfileService, ConfigurableDirectorService>()
            .AddTransient<IPullPrintDelegateService, ConfigurableDirectorService>()
            .AddTransient<IUserService, ConfigurableDirectorService>()
            // specific
            .AddTransient<IGatewayMfpCodeService, GatewayMfpCodeService>()
            .AddTransient<GatewayAddressBookService>()
            .AddTransient<GatewayPreferencesService>()
            .AddTransient<GatewayProfileService>()
            .AddTransient<GatewayPullPrintService>()
            .AddTransient<GatewayUserService>()
            .AddTransient<GatewayDirectorServiceProvider>()
            .AddTransient<AddressBookService>()
            .AddTransient<PreferencesService>()
            .AddTransient<ProfileService>()
            .AddTransient<PullPrintDelegateService>()
            .AddTransient<UserService>()
            .AddTransient<DirectorServiceProvider>()
            .AddTransient<LocalAddressBookService>()
            .AddTransient<LocalPreferencesService>()
            .AddTransient<LocalProfileService>()
            .AddTransient<LocalPullPrintDelegateService>()
            .AddTransient<LocalUserService>()
            .AddTransient<LocalDirectorServiceProvider>();

        // TryAddEnumerable adds each provider as a separate implementation and skips one already
        // registered with the same implementation type, so resolving
        // IEnumerable<IDirectorServiceProvider> yields both. The local provider is not in that
        // list and is resolved only by its concrete type.
        collection.TryAddEnumerable(ServiceDescriptor.Transient<IDirectorServiceProvider, DirectorServiceProvider>());
        collection.TryAddEnumerable(ServiceDescriptor.Transient<IDirectorServiceProvider, GatewayDirectorServiceProvider>());

        // setup our Authentication handler
        collection.AddAuthenticationHandler<DirectorAuthenticationAuthenticationHandler>();

        return collection;
    }
}
