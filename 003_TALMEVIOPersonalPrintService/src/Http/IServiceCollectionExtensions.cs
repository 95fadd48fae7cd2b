using System;
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;

namespace TALMEVIO.PersonalPrint.Service.Http
{
    /// <summary>
    /// Extension methods for registering custom HttpClient to services container.
    /// </summary>
    public static class IServiceCollectionExtensions
    {
        /// <summary>
        /// Common setup run before every caller-supplied action, so a caller may still overwrite
        /// the user agent.
        /// </summary>
        private static void ConfigureClient(HttpClient client)
        {
            client.AddUserAgentHeader();
        }

        /// <summary>
        /// Adds a <see cref="HttpClient"/> for the desired name and configuration to the <see cref="IServiceCollection"/>.
        /// Eliminates the need to call <see cref="IHttpClientFactory"/> just to create an instance.
        /// </summary>
        /// <param name="services">The <see cref="IServiceCollection"/> instance.</param>
        /// <param name="name">The logical name of the <see cref="HttpClient"/> to create.</param>
        /// <param name="configureAction">A action to run on the <see cref="HttpClient" />.</param>
        /// <returns>An <see cref="IHttpClientBuilder"/> that can be used to configure the client.</returns>
        public static IHttpClientBuilder AddPpmHttpClient(
            this IServiceCollection services,
            string name,
            Action<HttpClient>? configureAction = null)
        {
            // The shared setup runs first, then the optional caller action; a null action is
            // skipped.
            return services.AddHttpClient(name, client =>
            {
                ConfigureClient(client);
                configureAction?.Invoke(client);
            });
        }
        
        /// <summary>
        /// Adds a <see cref="HttpClient"/> for the desired name and configuration to the <see cref="IServiceCollection"/>.
        /// Eliminates the need to call <see cref="IHttpClientFactory"/> just to create an instance.
        /// </summary>
        /// <typeparam name="TClient">The <see cref="HttpClient"/> type.</typeparam>
        /// <param name="services">The <see cref="IServiceCollection"/> instance.</param>
        /// <param name="configureAction">A action to run on the <see cref="HttpClient" />.</param>
        /// <returns>An <see cref="IHttpClientBuilder"/> that can be used to configure the client.</returns>
        public static IHttpClientBuilder AddPpmHttpClient<TClient>(
            this IServiceCollection services,
            Action<HttpClient>? configureAction = null)
            where TClient : class
        {
            // The client name comes from the type name of TClient, as the underlying AddHttpClient
            // overload decides.
            return services.AddHttpClient<TClient>(client =>
            {
                ConfigureClient(client);
                configureAction?.Invoke(client);
            });
        }
        
        /// <summary>
        /// Adds a <see cref="HttpClient"/> for the desired name and configuration to the <see cref="IServiceCollection"/>.
        /// Eliminates the need to call <see cref="IHttpClientFactory"/> just to create an instance.
        /// </summary>
        /// <typeparam name="TClient">The <see cref="HttpClient"/> type.</typeparam>
        /// <typeparam name="TImplementation">The <see cref="HttpClient"/> implementation type.</typeparam>
        /// <param name="services">The <see cref="IServiceCollection"/> instance.</param>
        /// <param name="configureAction">A action to run on the <see cref="HttpClient" />.</param>
        /// <returns>An <see cref="IHttpClientBuilder"/> that can be used to configure the client.</returns>
        public static IHttpClientBuilder AddPpmHttpClient<TClient, TImplementation>(
            this IServiceCollection services,
            Action<HttpClient>? configureAction = null)
            where TClient : class
            where TImplementation : class, TClient
        {
            // TClient is what consumers ask for; TImplementation receives the configured
            // HttpClient in its constructor.
            return services.AddHttpClient<TClient, TImplementation>(client =>
            {
                ConfigureClient(client);
                configureAction?.Invoke(client);
            });
        }

        /// <summary>
        /// Adds a <see cref="HttpClient"/> for the desired name and configuration to the <see cref="IServiceCollection"/>.
        /// Eliminates the need to call <see cref="IHttpClientFactory"/> just to create an instance.
        /// </summary>
        /// <typeparam name="TClient">The <see cref="HttpClient"/> type.</typeparam>
        /// <typeparam name="TImplementation">The <see cref="HttpClient"/> implementation type.</typeparam>
        /// <param name="services">The <see cref="IServiceCollection"/> instance.</param>
        /// <param name="configureAction">A action to run on the <see cref="HttpClient" />.</param>
        /// <returns>An <see cref="IHttpClientBuilder"/> that can be used to configure the client.</returns>
        public static IHttpClientBuilder AddPpmHttpClient<TClient, TImplementation>(
            this IServiceCollection services, Action<IServiceProvider, HttpClient> configureAction)
            where TClient : class
            where TImplementation : class, TClient
        {
            // This overload gives the action the service provider, so client settings can come
            // from other registered services.
            return services.AddHttpClient<TClient, TImplementation>((provider, client) =>
            {
                ConfigureClient(client);
                configureAction?.Invoke(provider, client);
            });
        }
    }
}
