using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace TALMEVIO.Configuration
{
    public static class IServiceCollectionExtensions
    {
        /// <summary>
        /// Adds a writable option.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="services">The services.</param>
        /// <param name="section">The section.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="fileHeader">The file header.</param>
        /// <param name="fileFooter">The file footer.</param>
        public static void ConfigureWritable<T>(
            this IServiceCollection services,
            IConfigurationSection section,
            string fileName,
            string? fileHeader = null,
            string? fileFooter = null) where T : class, new()
        {
            // Binds T to the section for normal options reads, then registers a writer that saves
            // back to fileName.
            services.Configure<T>(section);
            // Transient, so each resolution gets a new writer over the shared options monitor.
            services.AddTransient<IWritableOptions<T>>(provider =>
            {
                var options = provider.GetService<Microsoft.Extensions.Options.IOptionsMonitor<T>>();
                return new WritableOptions<T>(options!, section, fileName, fileHeader, fileFooter);
            });
        }
    }
}
