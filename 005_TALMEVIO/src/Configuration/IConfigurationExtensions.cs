/*
 * Resolves the ApplicationRoot configuration value to an absolute directory path. It throws a
 * ConfigurationException when the value is missing or empty, or when the directory does not exist.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.IO;

namespace TALMEVIO.Configuration;

public static class IConfigurationExtensions
{
    /// <summary>
    /// Gets the full path to the application root from configuration
    /// </summary>
    /// <param name="config"></param>
    /// <returns></returns>
    /// <exception cref="System.ArgumentNullException">config</exception>
    /// <exception cref="TALMEVIO.ConfigurationException"></exception>
    public static string GetApplicationRootPath(this IConfiguration config)
    {
        ArgumentNullException.ThrowIfNull(config);

        string? applicationRoot = config.GetSection("ApplicationRoot").Value;

        if (string.IsNullOrEmpty(applicationRoot))
        {
            throw new ConfigurationException($"Configuration value 'ApplicationRoot' not defined");
        }
        else if (!Directory.Exists(applicationRoot))
        {
            throw new ConfigurationException($"'ApplicationRoot' path '{applicationRoot}' does not exist!");
        }

        // A relative ApplicationRoot is checked and resolved against the process's current working
        // directory, so the result depends on where the program starts.
        return Path.GetFullPath(applicationRoot);
    }
}
