using System;
using System.Collections.Generic;
using System.Linq;
using TALMEVIO.Comparison;

namespace TALMEVIO.DotNetCore.Runtime;

public static class InstalledRuntimeExtensions
{
    public static bool MinimumVersionInstalled(this IEnumerable<InstalledRuntime> runtimes, Version minimumVersion, GreaterThanComparison versionComparison = GreaterThanComparison.GreatThanOrEqualTo)
    {
        return runtimes.Any(runtime => versionComparison.ToFunc<Version>().Invoke(runtime.Version, minimumVersion) );
    }

    public static bool MinimumVersionInstalled(this IEnumerable<InstalledRuntime> runtimes, Version minimumVersion, string type, GreaterThanComparison versionComparison = GreaterThanComparison.GreatThanOrEqualTo)
    {
        return runtimes.Any(runtime => versionComparison.ToFunc<Version>().Invoke(runtime.Version, minimumVersion) && string.Equals(runtime.Type, type, StringComparison.OrdinalIgnoreCase));                         
    }        

    public static bool VersionRangeInstalled(this IEnumerable<InstalledRuntime> runtimes, Version minimumVersion, Version maximumVersion, GreaterThanComparison minimumVersionComparison = GreaterThanComparison.GreatThanOrEqualTo, LessThanComparison maximumVersionComparison = LessThanComparison.LessThanOrEqualTo)
    {
        if (minimumVersion >= maximumVersion)
        {
            throw new ArgumentException($"minimumVersion({minimumVersion}) >= maxVersion({maximumVersion})", nameof(minimumVersion));
        }

        Func<Version, Version, bool> minComparison = minimumVersionComparison.ToFunc<Version>();
        Func<Version, Version, bool> maxComparison = maximumVersionComparison.ToFunc<Version>();

        return runtimes.Any(runtime => minComparison.Invoke(runtime.Version, minimumVersion) && maxComparison.Invoke(runtime.Version, maximumVersion));
    }

    public static bool VersionRangeInstalled(this IEnumerable<InstalledRuntime> runtimes, Version minimumVersion, Version maximumVersion, string runtimeType, GreaterThanComparison minimumVersionComparison = GreaterThanComparison.GreatThanOrEqualTo, LessThanComparison maximumVersionComparison = LessThanComparison.LessThanOrEqualTo)
    {
        if (minimumVersion >= maximumVersion)
        {
            throw new ArgumentException($"minimumVersion({minimumVersion}) >= maxVersion({maximumVersion})", nameof(minimumVersion));
        }

        Func<Version, Version, bool> minComparison = minimumVersionComparison.ToFunc<Version>();
        Func<Version, Version, bool> maxComparison = maximumVersionComparison.ToFunc<Version>();

        return runtimes.Any(runtime => minComparison.Invoke(runtime.Version, minimumVersion) && maxComparison.Invoke(runtime.Version, maximumVersion) && string.Equals(runtime.Type, runtimeType, StringComparison.OrdinalIgnoreCase));
    }

    public static bool TryFindExactVersion(this IEnumerable<InstalledRuntime> runtimes, Version version, out InstalledRuntime[] matchedRuntimes)
    {
        matchedRuntimes = runtimes.Where(r => r.Version == version).ToArray();
        return matchedRuntimes.Length > 0;
    }

    public static bool TryFindExactVersion(this IEnumerable<InstalledRuntime> runtimes, Version version, string type, out InstalledRuntime matchedRuntime)
    {
        matchedRuntime = runtimes.FirstOrDefault(r => r.Version == version && string.Equals(r.Type, type, StringComparison.InvariantCultureIgnoreCase));
        return matchedRuntime != null!;
    }
}
