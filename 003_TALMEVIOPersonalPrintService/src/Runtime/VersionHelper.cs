using System.Reflection;
using TALMEVIO.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Runtime;

/// <summary>
/// Version of this service, taken from its AssemblyInformationalVersion.
/// </summary>
public static class VersionHelper
{
    private static readonly Assembly ServiceAssembly = typeof(VersionHelper).Assembly;

    /// <summary>
    /// The informational version as built, including any "+metadata" suffix (e.g. the commit),
    /// or the assembly version when the assembly carries no informational version.
    /// </summary>
    public static string FullVersionString { get; } =
        ServiceAssembly.GetInformationalVersion()
        ?? ServiceAssembly.GetName().Version?.ToString()
        ?? "0.0.0";

    /// <summary>
    /// The informational version without its "+metadata" suffix, e.g. "1.2.3" or "1.2.3-beta".
    /// </summary>
    public static string ShortVersionString { get; } =
        FullVersionString.Split('+', 2)[0];
}
