using TALMEVIO.Http;
using Microsoft.Extensions.DependencyInjection;

namespace TALMEVIO.Extensions.Http;

public static class HttpClientBuilderExtensions
{
    /// <summary>
    /// Adds a refreshable access token handler to an <see cref="IHttpClientBuilder"/>.
    /// </summary>
    /// <typeparam name="THandlerImpl">The implementation type that provides a refreshable access token handler.</typeparam>
    /// <param name="httpClientBuilder">The HTTP client builder to which the access token handler is added.</param>
    /// <returns>The HTTP client builder with a refreshable access token handler added.</returns>
    public static IHttpClientBuilder AddRefreshableAccessTokenHandler<THandlerImpl>(
        this IHttpClientBuilder httpClientBuilder
    ) where THandlerImpl : class, IRefreshableAccessTokenProvider
    {
        // Registering the provider as a typed client gives it its own HttpClient from the factory,
        // so it can call the token endpoint without going through this pipeline.
        httpClientBuilder.Services.AddHttpClient<THandlerImpl>();

        // The provider is resolved from the handler's scope each time the factory builds a handler
        // chain, so its lifetime follows the typed client registration.
        return httpClientBuilder.AddHttpMessageHandler((serviceProvider) =>
            new RefreshableAccessTokenDelegatingHandler(
                serviceProvider.GetRequiredService<THandlerImpl>()
            )
        );
    }


    /// <summary>
    /// Adds a refreshable access token handler to an <see cref="IHttpClientBuilder"/>.
    /// </summary>
    /// <typeparam name="THandlerInterface">The interface type that provides a refreshable access token handler.</typeparam>
    /// <typeparam name="THandlerImpl">The implementation type that provides a refreshable access token handler.</typeparam>
    /// <param name="httpClientBuilder">The HTTP client builder to which the access token handler is added.</param>
    /// <returns>The HTTP client builder with a refreshable access token handler added.</returns>
    public static IHttpClientBuilder AddRefreshableAccessTokenHandler<THandlerInterface, THandlerImpl>(
        this IHttpClientBuilder httpClientBuilder
    ) where THandlerInterface : class, IRefreshableAccessTokenProvider
      where THandlerImpl : class, THandlerInterface
    {
        // The interface is registered as the typed client so the handler below can resolve it by
        // interface rather than by implementation type.
        httpClientBuilder.Services.AddHttpClient<THandlerInterface, THandlerImpl>();

        return httpClientBuilder.AddHttpMessageHandler((serviceProvider) =>
            new RefreshableAccessTokenDelegatingHandler(
                serviceProvider.GetRequiredService<THandlerInterface>()
            )
        );
    }

    /// <summary>
    /// Adds a license check handler to an <see cref="IHttpClientBuilder"/>.
    /// </summary>
    /// <param name="httpClientBuilder">The HTTP client builder to which the license check handler is added.</param>
    /// <returns>The HTTP client builder with a license check handler added.</returns>
    public static IHttpClientBuilder AddLicenseCheckHandler(this IHttpClientBuilder httpClientBuilder)
    {
        // AddHttpMessageHandler<T> resolves the handler from the container, so it must be
        // registered first; it is transient because each handler chain needs its own instance.
        httpClientBuilder.Services.AddTransient<LicenseCheckDelegatingHandler>();

        return httpClientBuilder.AddHttpMessageHandler<LicenseCheckDelegatingHandler>();
    }

    /// <summary>
    /// Adds an access token handler to an <see cref="IHttpClientBuilder"/>.
    /// </summary>
    /// <typeparam name="TProviderImplementation">The implementation type that provides access tokens.</typeparam>
    /// <param name="httpClientBuilder">The HTTP client builder to which the access token handler is added.</param>
    /// <returns>The HTTP client builder with an access token handler added.</returns>
    public static IHttpClientBuilder AddAccessTokenHandler<TProviderImplementation>(
        this IHttpClientBuilder httpClientBuilder
    ) where TProviderImplementation : class, IAccessTokenProvider
    {
        // Unlike the refreshable variant, the provider gets no typed HttpClient of its own; if it
        // needs one it has to take it from the container itself.
        httpClientBuilder.Services.AddTransient<TProviderImplementation>();

        // The handler is built with the provider resolved at chain creation, so a transient
        // provider is created once per handler chain, not once per request.
        return httpClientBuilder.AddHttpMessageHandler((serviceProvider) =>
            new AccessTokenDelegatingHandler(serviceProvider.GetRequiredService<TProviderImplementation>())
        );
    }

    /// <summary>
    /// Adds an access token handler to an <see cref="IHttpClientBuilder"/>.
    /// </summary>
    /// <typeparam name="TProviderInterface">The interface type that provides access tokens.</typeparam>
    /// <typeparam name="TProviderImplementation">The implementation type that provides access tokens.</typeparam>
    /// <param name="httpClientBuilder">The HTTP client builder to which the access token handler is added.</param>
    /// <returns>The HTTP client builder with an access token handler added.</returns>
    public static IHttpClientBuilder AddAccessTokenHandler<TProviderInterface, TProviderImplementation>(
        this IHttpClientBuilder httpClientBuilder
    ) where TProviderInterface : class, IAccessTokenProvider
      where TProviderImplementation : class, TProviderInterface
    {
        // Repeated calls add further transient registrations for the same interface;
        // GetRequiredService then returns the last one registered.
        httpClientBuilder.Services.AddTransient<TProviderInterface, TProviderImplementation>();

        return httpClientBuilder.AddHttpMessageHandler((serviceProvider) =>
            new AccessTokenDelegatingHandler(serviceProvider.GetRequiredService<TProviderInterface>())
        );
    }

    /// <summary>
    /// Configures the primary message handler of an <see cref="IHttpClientBuilder"/> from the given options.
    /// </summary>
    /// <param name="httpClientBuilder">The HTTP client builder whose primary message handler is configured.</param>
    /// <param name="opts">The options used to create the primary message handler.</param>
    /// <returns>The HTTP client builder with the primary message handler configured.</returns>
    public static IHttpClientBuilder WithPrimaryHttpClientHandler(this IHttpClientBuilder httpClientBuilder, HttpClientHandlerOptions opts)
    {
        // The method group binds to these options, so later changes to the options object affect
        // handlers the factory creates afterwards.
        return httpClientBuilder.ConfigurePrimaryHttpMessageHandler(opts.CreateHandler);
    }
}
