using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.i18n;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

/// <summary>
/// Provides extension methods for registering custom localization services, user interface services, and system services
/// in an IServiceCollection. These methods simplify the configuration of application-wide service dependencies,
/// enabling features such as culture-aware string localization and user interface management.
/// </summary>
public static class IServiceCollectionExtensions
{

    /// <summary>
    /// Registers customizable localization services and related dependencies in the specified service collection.
    /// </summary>
    /// <remarks>This method configures localization to use either a local or JWT-based user culture provider,
    /// depending on whether the 'DirectorUrl' configuration value is set. Call this method during application startup to
    /// enable culture-aware string localization throughout the application.</remarks>
    /// <param name="services">The service collection to which localization services will be added. Cannot be null.</param>
    /// <param name="configuration">The application configuration used to determine which user culture provider to register. Cannot be null.</param>
    /// <returns>The same <see cref="IServiceCollection"/> instance so that additional calls can be chained.</returns>
    public static IServiceCollection AddCustomizableLocalization(
        this IServiceCollection services,
        IConfiguration configuration)
    {
        // Needed so that IOptions<LocalizationOptions> can be resolved even when no setup action
        // is given.
        services.AddOptions();
        AddCustomizableLocalizationServices(services, configuration);
        return services;
    }

    /// <summary>
    /// Registers customizable localization services and related options with the specified service collection.
    /// </summary>
    /// <param name="services">The service collection to which localization services and options will be added. Must not be null.</param>
    /// <param name="configuration">The application configuration used to obtain localization settings. Must not be null.</param>
    /// <param name="setupAction">A delegate that configures localization options. Must not be null.</param>
    /// <returns>The same <see cref="IServiceCollection"/> instance, enabling additional service registrations to be chained.</returns>
    public static IServiceCollection AddCustomizableLocalization(
        this IServiceCollection services,
        IConfiguration configuration,
        Action<LocalizationOptions> setupAction)
    {
        services.AddOptions();
        AddCustomizableLocalizationServices(services, configuration, setupAction);
        return services;
    }

    /// <summary>
    /// Registers services required for customizable localization and user culture management in the specified service
    /// collection.
    /// </summary>
    /// <remarks>This method sets up localization infrastructure, including user culture providers and
    /// resource-based string localization. If the 'DirectorUrl' configuration value is not set, a local user culture
    /// provider is registered; otherwise, a JWT-based provider is used. This method is typically called during
    /// application startup to enable advanced localization features.</remarks>
    /// <param name="services">The IServiceCollection to which localization services will be added. Cannot be null.</param>
    /// <param name="configuration">The application configuration used to determine which user culture provider to register. Cannot be null.</param>
    internal static void AddCustomizableLocalizationServices(
        IServiceCollection services,
        IConfiguration configuration)
    {
        // The provider is chosen once, at registration. A missing or empty "DirectorUrl" selects
        // local preferences, and any other value selects the claims-based provider, so changing
        // the setting needs a restart.
        var dirUrl = configuration.GetValue<string>("DirectorUrl");
        if (string.IsNullOrEmpty(dirUrl))
        {
            services.AddSingleton<IUserCultureProvider, LocalUserCultureProvider>();
        }
        else
        {
            services.AddSingleton<IUserCultureProvider, JWTUserCultureProvider>();
        }
        // Registered under its concrete type only. Resolving IStringLocalizerFactory therefore
        // yields the customizable factory and never this one.
        services.AddSingleton<ResourceManagerStringLocalizerFactory>();
        services.AddSingleton<IStringLocalizerFactory, CustomizableStringLocalizerFactory>();
        // StringLocalizer<T> builds on whatever IStringLocalizerFactory resolves to, which here is
        // the customizable factory.
        services.AddTransient(typeof(IStringLocalizer<>), typeof(StringLocalizer<>));
        services.AddTransient<ILanguageSupport, LanguageSupport>();
        // TryAddEnumerable keeps this handler to a single registration if this method runs more
        // than once, and leaves other IAuthenticationStateEventHandler registrations in place. The
        // Add calls above do add duplicates, and the last one wins.
        services.TryAddEnumerable(ServiceDescriptor.Transient<IAuthenticationStateEventHandler, CultureAuthenticationStateEventHandler>());
    }

    /// <summary>
    /// Registers customizable localization services and related options with the specified service collection.
    /// </summary>
    /// <param name="services">The service collection to which localization services and options will be added. Cannot be null.</param>
    /// <param name="configuration">The application configuration used to obtain localization settings. Cannot be null.</param>
    /// <param name="setupAction">A delegate that configures localization options. Cannot be null.</param>
    internal static void AddCustomizableLocalizationServices(
        IServiceCollection services,
        IConfiguration configuration,
        Action<LocalizationOptions> setupAction)
    {
        // Base registrations come first. Configure actions run in registration order when
        // LocalizationOptions is first resolved.
        AddCustomizableLocalizationServices(services, configuration);
        services.Configure(setupAction);
    }

    /// <summary>
    /// Registers user interface and printer management services with the specified service collection, enabling support
    /// for user interface operations and printer selection.
    /// </summary>
    /// <remarks>This method should typically be called during application startup to ensure that user
    /// interface and printer management features are available throughout the application's lifetime. If the lifetimes
    /// of these services do not align with the overall application requirements, consider adjusting their registration
    /// accordingly.</remarks>
    /// <param name="services">The service collection to which the user interface and printer management services will be added. Cannot be null.</param>
    /// <param name="isDevelopment">True to register services for a development environment; false for a production environment.</param>
    /// <returns>The same service collection instance, enabling further service registrations to be chained.</returns>
    internal static IServiceCollection AddUserInterfaceService(
        this IServiceCollection services, bool isDevelopment)
    {
        // The service is transient, but the notifier is a singleton, so a wait registered through
        // one instance is completed by a notification from any other. PrinterSelector is a
        // singleton, so the whole process shares one selection.
        return services.AddTransient<IUserInterfaceService, UserInterfaceService>()
            .AddSingleton<IUIWaitNotifier, UIWaitNotifier>()
            .AddSingleton<PrinterSelector>()
            .Configure<UIApplicationOptions>(options =>
            {
                // Outside development WorkingDirectory stays null, and the launched UI inherits
                // the default working directory.
                if (isDevelopment)
                {
                    options.WorkingDirectory = IO.PathHelper.GetWorkingDirectory(isDevelopment);
                }
                options.ExecutablePath = IO.PathHelper.GetExecutablePath(isDevelopment);
            });
    }
}
