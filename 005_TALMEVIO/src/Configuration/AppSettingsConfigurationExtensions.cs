using TALMEVIO.Extensions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;
using Microsoft.Extensions.Configuration.UserSecrets;
using Microsoft.Extensions.FileProviders;
using System;
using System.Globalization;
using System.IO;

namespace TALMEVIO.Configuration;

/// <summary>
/// Extension methods that layer application settings files, environment variables and command-line
/// input onto a configuration builder; providers added later override keys from earlier ones.
/// </summary>
public static class AppSettingsConfigurationExtensions
{
    /// <summary>
    /// Adds the base configuration to the builder
    /// </summary>
    /// <param name="options"></param>
    /// <param name="builder"></param>
    /// <returns></returns>
    public static IConfigurationBuilder ApplyBaseConfigurationTo(this AppSettingsConfiguration options, IConfigurationBuilder builder)
    {   
        // Base file is required, so a missing base file fails the build; the installer-generated
        // file is optional and overrides the base where keys overlap.
        builder.SetBasePath(options.BasePath)
            .AddJsonFile(options.BaseConfigurationFileName, optional: false)
            .AddJsonFile(options.InstallerGeneratedConfigurationFileName, optional: true);

        // With no environment name, only the base and installer files are layered.
        if (options.Environment == null) {
            return builder;
        }

        var EnvironmentConfigurationFileName = options.GetNamedEnvironmentConfigurationFileName();

        if (EnvironmentConfigurationFileName != null)
            builder.AddJsonFile(EnvironmentConfigurationFileName, optional: true);

        return builder;
    }

    /// <summary>
    /// Builds the base configuration
    /// </summary>
    public static IConfigurationRoot GetBaseConfiguration(this AppSettingsConfiguration options)
    {
        // Builds a separate root that only ApplyTo reads, to find ApplicationRoot before the full
        // builder is assembled.
        return options.ApplyBaseConfigurationTo(new ConfigurationBuilder()).Build();
    }

    /// <summary>
    /// Adds configuration to the builder
    /// </summary>
    /// <param name="options"></param>
    /// <param name="builder"></param>
    public static IConfigurationBuilder ApplyTo(this AppSettingsConfiguration options, IConfigurationBuilder builder)
    {
        // Throws if the base layers lack ApplicationRoot or it names a missing directory, so the
        // custom and secrets files can never resolve against an unset root.
        var configLoader = options.GetBaseConfiguration();
        var configurationRootPath = configLoader.GetApplicationRootPath();
        var fileProvider = new PhysicalFileProvider(configurationRootPath);

        // In-memory defaults go in first so every file and later source overrides them.
        if (options.InMemoryDefaults != null)
        {
            builder.AddInMemoryCollection(options.InMemoryDefaults);
        }

        // Custom and secrets files are read from the application root via the file provider, not
        // from BasePath, and are never reloaded on change.
        builder
            .SetBasePath(options.BasePath)
            .AddJsonFile(options.BaseConfigurationFileName, optional: false)
            .AddJsonFile(options.InstallerGeneratedConfigurationFileName, optional: true)
            .AddJsonFile(fileProvider, options.CustomConfigurationFileName, optional: true, reloadOnChange: false)
            .AddJsonFile(fileProvider, options.SecretsConfigurationFileName, optional: true, reloadOnChange: false);

        if (options.Environment != null)
        {
            var EnvironmentConfigurationFileName = options.GetNamedEnvironmentConfigurationFileName();

            if (EnvironmentConfigurationFileName != null)
                builder.AddJsonFile(EnvironmentConfigurationFileName, optional: true);
        }

        // A caller-supplied configuration overrides all files added above it.
        if (options.Configuration != null)
        {
            builder.AddConfiguration(options.Configuration);
        }

        // Adds additional configuration json files.
        options.Additions?.Invoke(new AppSettingsConfigurationAdditionContext(builder, options, configurationRootPath, fileProvider));

        // If UserSecretsId has been provided AND you are development,
        // overlay user secrets as required for, example, the connection strings.
        if (options.UserSecretsId != null && options.Environment.EqualsIgnoreCase("development"))
        {
            // Environment is not null-checked here, so this relies on EqualsIgnoreCase accepting a
            // null receiver.
            builder.AddUserSecrets(options.UserSecretsId);
        }

        // If EnvironmentVariablesPrefix has been provided
        // we will allow environment settings to take precedent.
        if (options.EnvironmentVariablesPrefix != null)
        {
            builder.AddEnvironmentVariables(prefix: options.EnvironmentVariablesPrefix);
        }

        // If CommandLineArguments has been provided
        // we will allow command line settings to take precedent.
        if (options.CommandLineArguments != null)
        {
            // Added last, so command-line values win over every other source.
            builder.AddCommandLine(options.CommandLineArguments);
        }

        return builder;
    }

    /// <summary>
    /// Gets the path to the custom configuration file
    /// </summary>
    /// <returns></returns>
    public static string GetCustomConfigurationPath(this AppSettingsConfiguration options)
    {
        return Path.Join(options.GetBaseConfiguration().GetApplicationRootPath(), options.CustomConfigurationFileName);
    }

    /// <summary>
    /// Gets the path to the secrets configuration file
    /// </summary>
    /// <returns></returns>
    public static string GetSecretsConfigurationFilePath(this AppSettingsConfiguration options)
    {
        return Path.Join(options.GetBaseConfiguration().GetApplicationRootPath(), options.SecretsConfigurationFileName);
    }

    /// <summary>
    /// Gets the path to the Installer generated configuration file
    /// </summary>
    /// <returns></returns>
    public static string GetInstallerGeneratedConfigurationFilePath(this AppSettingsConfiguration options)
    {
        return Path.Join(options.BasePath, options.InstallerGeneratedConfigurationFileName);
    }

    /// <summary>
    /// Gets the path to the (user secrets) configuration file
    /// </summary>
    /// <returns></returns>
    public static string? GetUserSecretsPath(this AppSettingsConfiguration options)
    {
        if (options.UserSecretsId != null)
        {
            return PathHelper.GetSecretsPathFromSecretsId(options.UserSecretsId);
        }

        return null;
    }

    /// <summary>
    /// Gets the name of the environment specific configuration file
    /// </summary>
    /// <returns></returns>
    public static string? GetNamedEnvironmentConfigurationFileName(this AppSettingsConfiguration options)
    {
        if (options.Environment != null)
        {
            return options.GenerateConfigurationFileName(options.Environment);
        }

        return null;
    }

    /// <summary>
    /// Generates the name of the configuration file for the given context.
    /// </summary>
    /// <param name="appSettingsConfiguration">The options.</param>
    /// <param name="context">The context.</param>
    /// <returns></returns>
    /// <exception cref="System.ArgumentNullException">context</exception>
    public static string GenerateConfigurationFileName(this AppSettingsConfiguration appSettingsConfiguration, string context)
    {
        // Whitespace-only names also fail, so the format never receives an empty context.
        if (string.IsNullOrWhiteSpace(context)) {
            throw new ArgumentNullException(nameof(context));
        }

        // Invariant culture keeps the file name the same on every machine locale; e.g. a format
        // "appsettings.{0}.json" with "Staging" gives "appsettings.Staging.json".
        return string.Format(CultureInfo.InvariantCulture, appSettingsConfiguration.SpecializedConfigurationFileNameFormat, context);
    }
}
