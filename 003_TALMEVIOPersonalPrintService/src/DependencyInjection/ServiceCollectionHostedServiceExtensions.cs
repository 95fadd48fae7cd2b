/*
 * Registers a hosted service together with a transient HubConnectionProvider for it. The service
 * can then resolve the provider and build SignalR hub connections configured by the delegate given
 * at registration.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using System.Diagnostics.CodeAnalysis;

namespace TALMEVIO.PersonalPrint.Service.DependencyInjection
{
    /// <summary>
    /// The type parameter ties a provider to the hosted service it was registered for, so several
    /// services can each get their own connection setup.
    /// </summary>
    public class HubConnectionProvider<TImplementation>
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly Action<IServiceProvider, HubConnectionBuilder> _connectionSetup;

        public HubConnectionProvider(
            IServiceProvider serviceProvider,
            Action<IServiceProvider, HubConnectionBuilder> connectionSetup)
        {
            _serviceProvider = serviceProvider;
            _connectionSetup = connectionSetup;
        }

        public HubConnection CreateHubConnection()
        {
            // Each call builds a new, unstarted connection, and the caller owns the result. The
            // setup delegate configures the builder and has access to the service provider.
            var builder = new HubConnectionBuilder();
            _connectionSetup(_serviceProvider, builder);
            return builder.Build();
        }
    }

    public static class ServiceCollectionHostedServiceExtensions
    {
        /// <summary>
        /// Copy of AddHostedService but with the addition of HubConnectionProvider<TService>
        /// </summary>
        [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Registrations don't require disposal")]
        public static IServiceCollection AddHostedService<TImplementation>(
            this IServiceCollection services,
            Action<IServiceProvider, HubConnectionBuilder> configureHubConnection)
            where TImplementation : class, IHostedService
        {
            return services.AddHostedService<TImplementation>()
                .AddTransient(provider => new HubConnectionProvider<TImplementation>(provider, configureHubConnection));
        }
    }
}
