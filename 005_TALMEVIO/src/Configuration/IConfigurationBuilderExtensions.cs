using Microsoft.Extensions.Configuration;

namespace TALMEVIO.Configuration
{
    /// <summary>
    /// Builder-side entry points that forward to the AppSettingsConfiguration extensions.
    /// </summary>
    public static class IConfigurationBuilderExtensions
    {
        /// <summary>
        /// Adds the base application configuration to the builder
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="configuration"></param>
        /// <returns></returns>
        public static IConfigurationBuilder AddBaseConfiguration(this IConfigurationBuilder builder, AppSettingsConfiguration configuration)
        {
           // Adds only the base, installer and environment files, without custom, secrets,
           // environment variables or command-line input.
           return configuration.ApplyBaseConfigurationTo(builder);
        }

        /// <summary>
        /// Adds the app settings configuration to the builder
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="configuration"></param>
        /// <returns></returns>
        public static IConfigurationBuilder AddConfiguration(this IConfigurationBuilder builder, AppSettingsConfiguration configuration)
        {
            // Adds the full layered stack, so it throws when ApplicationRoot is missing or its
            // directory does not exist.
            return configuration.ApplyTo(builder);
        }
    }
}
