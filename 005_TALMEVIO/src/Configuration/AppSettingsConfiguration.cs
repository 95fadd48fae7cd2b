using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;

namespace TALMEVIO.Configuration;

/// <summary>
/// Describes the layered application settings: the files under BasePath, the optional user
/// secrets, environment variables and command-line arguments that
/// <see cref="AppSettingsConfigurationExtensions.ApplyTo"/> adds to a builder.
/// </summary>
public class AppSettingsConfiguration
{
    /// <summary>
    /// Directory the base, installer-generated and environment files are read from.
    /// </summary>
    public string BasePath { get; set; } = AppContext.BaseDirectory;

    public string BaseConfigurationFileName { get; set; } = "appsettings.json";

    /// <summary>
    /// Read from the directory named by the 'ApplicationRoot' setting, not from BasePath.
    /// </summary>
    public string CustomConfigurationFileName { get; set; } = "appsettings.custom.json";

    /// <summary>
    /// Read from the directory named by the 'ApplicationRoot' setting, not from BasePath.
    /// </summary>
    public string SecretsConfigurationFileName { get; set; } = "appsettings.secrets.json";

    public string InstallerGeneratedConfigurationFileName { get; set; } = "appsettings.installer.json";

    /// <summary>
    /// Composite format with one placeholder for the environment or context name.
    /// </summary>
    public string SpecializedConfigurationFileNameFormat { get; set; } = "appsettings.{0}.json";

    /// <summary>
    /// User secrets are only added when this is set and the environment is "development".
    /// </summary>
    public string? UserSecretsId { get; set; }

    /// <summary>
    /// Environment name, e.g. "Development"; null adds no environment file.
    /// </summary>
    public string? Environment { get; set; }

    /// <summary>
    /// Null adds no environment variables; an empty string adds all of them.
    /// </summary>
    public string? EnvironmentVariablesPrefix { get; set; }

    public string[]? CommandLineArguments { get; set; }

    /// <summary>
    /// A caller-supplied configuration layered over the files.
    /// </summary>
    public IConfiguration? Configuration { get; set; }

    /// <summary>
    /// Defaults added first, so every other source overrides them.
    /// </summary>
    public IEnumerable<KeyValuePair<string, string?>>? InMemoryDefaults { get; set; }

    /// <summary>
    /// Called after the files and the caller's configuration are added, to add further sources.
    /// </summary>
    public Action<AppSettingsConfigurationAdditionContext>? Additions { get; set; }
}
