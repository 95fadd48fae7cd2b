using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;

namespace TALMEVIO.PersonalPrint.Service.Configuration;

public static class ServiceCollectionConfigurationExtensions
{
    /// <summary>
    /// Binds every options type the services read to its part of the configuration, so each can
    /// be injected as IOptions, IOptionsSnapshot or IOptionsMonitor and follows file changes.
    /// </summary>
    public static IServiceCollection ConfigurePpm(this IServiceCollection services, IConfiguration configuration)
    {
        ArgumentNullException.ThrowIfNull(configuration);

        // Root-level keys (GatewayUrl, DirectorUrl, ServerXUrl, Login, ...)
        services.Configure<GeneralServiceConfig>(configuration)
            .Configure<AuthenticationConfig>(configuration)
            .Configure<ClientAppConfiguration>(configuration)
            .Configure<Services.Gateway.GatewayAuthenticationOptions>(configuration);

        services.Configure<SystemServiceConfig>(configuration.GetSection("System"))
            .Configure<UserServiceConfig>(configuration.GetSection("User"))
            .Configure<LoginConfiguration>(configuration.GetSection("Login"))
            .Configure<PrintingConfiguration>(configuration.GetSection("Printing"))
            .Configure<PolicyConfigModel>(configuration.GetSection("Policy"))
            .Configure<InitConfigModel>(configuration.GetSection("Init"))
            .Configure<VspaConfiguration>(configuration.GetSection("VSPA"))
            .Configure<GatewayNotificationsConfiguration>(configuration.GetSection("Gateway"))
            .Configure<GatewayPrinterMigration>(configuration.GetSection(nameof(GatewayPrinterMigration)));

        return services;
    }
}
