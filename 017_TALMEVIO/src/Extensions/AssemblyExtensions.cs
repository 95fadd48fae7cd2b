using System.Reflection;

namespace TALMEVIO.Extensions
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// The assembly's AssemblyInformationalVersion text, e.g. "1.2.3+abc123", or null when the
        /// assembly has none.
        /// </summary>
        public static string? GetInformationalVersion(this Assembly assembly_)
        {
            return assembly_.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
        }
    }
}
