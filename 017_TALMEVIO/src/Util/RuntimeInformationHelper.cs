/*
 * Reports the running operating system as lower-case and upper-case short names, a parsed version,
 * and a readable name with version. The readable name is built once, on first read, and cached in
 * a static field. Building it goes to a Windows, macOS or Linux builder, or falls back to the
 * runtime's OS description. The Windows builder maps version numbers, and for newer releases build
 * numbers, to release names. The Linux builder prefers PRETTY_NAME from /etc/os-release, then
 * uname, then the OS description.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using TALMEVIO.Unix;
using TALMEVIO.Win32;

namespace TALMEVIO.Util;

public static class RuntimeInformationHelper
{
    /// <summary>
    /// Null until the first FriendlyNameAndVersion read fills it; nothing resets it afterwards.
    /// </summary>
    private static string? _friendlyNameAndVersion = null;

    /// <summary>
    /// Windows is tested first; any platform other than the four listed throws
    /// PlatformNotSupportedException.
    /// </summary>
    public static string OsName
    {
        get
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return "windows";
            }
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return "linux";
            }

            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return "macos";
            }

            if (RuntimeInformation.IsOSPlatform(OSPlatform.FreeBSD))
            {
                return "freebsd";
            }

            throw new PlatformNotSupportedException("Unable to determine basic OS name.");
        }
    }

    public static string OsShortName
    {
        get
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return "WIN";
            }

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return "LINUX";
            }

            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return "MAC";
            }

            if (RuntimeInformation.IsOSPlatform(OSPlatform.FreeBSD))
            {
                return "BSD";
            }

            throw new PlatformNotSupportedException("Unable to determine OS short name.");
        }
    }

    public static Version OsVersion
    {
        get
        {
            // Splits the OS description on whitespace and returns the first word that parses as a
            // Version, e.g. "Microsoft Windows 10.0.19045" gives 10.0.19045; 0.0 when no word
            // parses.
            var stuff = RuntimeInformation.OSDescription.Split();
            foreach (var str in stuff)
            {
                if (Version.TryParse(str, out var res))
                {
                    return res;
                }
            }

            return new Version();
        }
    }

    /// <summary>
    /// Returns the cached value, or builds and stores it on first access.
    /// </summary>
    public static string FriendlyNameAndVersion => _friendlyNameAndVersion ?? SetFriendlyNameAndVersion();

    private static string SetFriendlyNameAndVersion()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            _friendlyNameAndVersion = GetWindowsNameAndVersion();
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            _friendlyNameAndVersion = GetMacNameAndVersion();
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            _friendlyNameAndVersion = GetLinuxNameAndVersion();
        }
        else
        {
            _friendlyNameAndVersion = RuntimeInformation.OSDescription;
        }

        return _friendlyNameAndVersion;
    }

    [SupportedOSPlatform("windows")]
    private static string GetWindowsNameAndVersion()
    {
        var osVersion     = Environment.OSVersion;
        var isWindowsServer = WindowsVersionInfo.IsWindowsServer();

        string versionName;

        // Major below 4 maps to NT; 4 splits by platform and minor, 5 gives 2000 or XP, 6 goes by
        // minor with server variants, and anything newer goes by build number.
        switch (osVersion.Version.Major)
        {
            case < 4:
                versionName = "NT";

                break;
            case 4:
                // On non-NT platforms, minor 0 maps to 95, 10 to 98 and any other value to ME.
                versionName = osVersion.Platform == PlatformID.Win32NT ? "NT" : osVersion.Version.Minor switch
                    {
                        0 => "95",
                        10 => "98",
                        _ => "ME"
                    };

                break;
            case 5:
                versionName = osVersion.Version.Minor == 0 ? "2000" : "XP";

                break;
            case 6:
                versionName = osVersion.Version.Minor switch
                    {
                        0 => isWindowsServer ? "2008 Server" : "Vista",
                        1 => isWindowsServer ? "2008 R2 Server" : "7",
                        2 => isWindowsServer ? "2012 Server" : "8",
                        _ => isWindowsServer ? "2012 R2 Server" : "8.1"
                    };

                break;
            default:
                versionName = isWindowsServer ? GetModernServerVariant(osVersion.Version) : GetModernWorkstationVariant(osVersion.Version);

                break;
        }

        // Only three version parts are printed, e.g. "Windows 11 Version 10.0.22631".
        return new StringBuilder().Append("Windows ")
                                  .Append(versionName)
                                  .Append(" Version ")
                                  .Append(osVersion.Version.ToString(3))
                                  .ToString();
    }

    private static string GetModernServerVariant(Version version)
    {
        // Known server build numbers map to their release names; any other build gives plain
        // "Server".
        return version.Build switch
            {
                14393 => "Server 2016",
                17763 => "Server 2019",
                20348 => "Server 2022",
                _ => "Server"
            };
    }


    private static string GetModernWorkstationVariant(Version version)
    {
        // Builds below 20000 report 10 and builds from 20000 to 29999 report 11, e.g. 22631 gives
        // 11; higher builds fall back to the major version number.
        switch (version.Build)
        {
            case < 20000:
                return "10";
            case >= 20000 and < 30000:
                return "11";
            default:
                return version.Major.ToString(CultureInfo.InvariantCulture);
        }
    }

    [SupportedOSPlatform("osx")]
    private static string GetMacNameAndVersion()
    {
        return $"macOS {Environment.OSVersion.Version}";
    }

    [SupportedOSPlatform("linux")]
    private static string GetLinuxNameAndVersion()
    {
        var str = GetLinuxNameAndVersionWithoutPrefix();

        if (string.IsNullOrEmpty(str))
        {
            return "Linux";
        }

        // The prefix check ignores case, so a name already starting with "linux" is left as it is;
        // any other name becomes "Linux - name".
        if (!str.StartsWith("Linux", StringComparison.OrdinalIgnoreCase))
        {
            str = "Linux - " + str;
        }

        return str;
    }

    [SupportedOSPlatform("linux")]
    private static string GetLinuxNameAndVersionWithoutPrefix()
    {
        // os-release is tried first; an empty result falls through to uname and then to the
        // runtime's OS description.
        var etcOsRelease = GetLinuxOsReleaseVersion();
        if (!string.IsNullOrEmpty(etcOsRelease))
        {
            return etcOsRelease;
        }

        var uname = UtsName.Get();

        if (uname != null)
        {
            return $"{uname.Value.SysName} Version {uname.Value.Release} {uname.Value.Version}";
        }

        return RuntimeInformation.OSDescription;
    }

    [SupportedOSPlatform("linux")]
    private static string? GetLinuxOsReleaseVersion()
    {
        const string path = "/etc/os-release";

        if (!File.Exists(path))
        {
            return null;
        }

        try
        {
            using var sr = new StreamReader(path);

            // os-release is basically a properties file but each value is optionally surrounded in "
            string? line;
            while ((line = sr.ReadLine()) != null)
            {
                // Splits on the first '=' only, so values that contain '=' stay whole; lines
                // without '=' and lines with other keys are skipped.
                var vals = line.Split('=', 2);
                if (vals is not [{ } key, { } value] || key != "PRETTY_NAME")
                {
                    continue;
                }

                // Surrounding whitespace and quotes are removed, e.g. PRETTY_NAME="Example OS 1.0"
                // yields Example OS 1.0.
                return value.Trim()
                            .Trim('"');
            }
        }
        catch (Exception)
        {
            // Root should always be able to read /etc/os-release and never try to write it.
            // A failure here is something we cannot recover from, so return the most sensible answer.
        }

        // Also reached when no PRETTY_NAME line exists or reading throws, so the caller falls back
        // to uname.
        return null;
    }
}
