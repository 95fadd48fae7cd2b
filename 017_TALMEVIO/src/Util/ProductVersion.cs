/*
 * Parses a product version string into numeric parts plus optional prerelease and build-metadata
 * text. The string constructor splits off the text after '+' and then the text after '-', drops a
 * leading 'V', treats 'R' as a separator, and needs at least two numeric parts. The assembly and
 * type constructors feed it the assembly's informational version and then set Build from the
 * assembly version's revision. Options can remove the metadata or the prerelease from the stored
 * VersionString.
 */
using System.Reflection;
using TALMEVIO.Extensions;

namespace TALMEVIO.Util;

public class ProductVersion
{
    public string VersionString
    {
        get;
    }

    public int Version
    {
        get;
    }

    public int Release
    {
        get;
    }

    public int Minor
    {
        get;
    }

    public int Fix
    {
        get;
    }

    public int Build
    {
        get;
    }

    public string? PreRelease
    {
        get;
    }

    public string? BuildMetadata
    {
        get;
    }

    public ProductVersion(Type t, ProductVersionStringOptions options = ProductVersionStringOptions.None) : this(t.Assembly, options)
    { }

    public ProductVersion(Assembly assembly, ProductVersionStringOptions options = ProductVersionStringOptions.None) : this(assembly.GetInformationalVersion() ?? throw new ArgumentException("No informational version found for assembly", nameof(assembly)), options)
    {
        // Build is set after the chained constructor has parsed the string; it is 0 when the
        // assembly has no version.
        Build = assembly.GetName()
                        .Version?.Revision ?? 0;
    }

    public ProductVersion(string versionString, ProductVersionStringOptions options = ProductVersionStringOptions.None)
    {
        if (string.IsNullOrWhiteSpace(versionString))
        {
            throw new ArgumentException("No product version specified", nameof(versionString));
        }

        VersionString = versionString;

        var theStr = VersionString;

        var plusIndex = theStr.IndexOf('+');

        // Metadata is split off first, so a '-' inside the metadata never counts as a prerelease
        // marker; a trailing '+' leaves BuildMetadata null.
        if (plusIndex != -1)
        {
            if (plusIndex + 1 < theStr.Length)
            {
                BuildMetadata = theStr[(plusIndex + 1)..];
            }

            theStr = theStr[..plusIndex];

            if (options.HasFlag(ProductVersionStringOptions.StripMetadata))
            {
                VersionString = theStr;
            }
        }


        var dashIndex = theStr.IndexOf('-');
        if (dashIndex != -1)
        {
            if (dashIndex + 1 < theStr.Length)
            {
                PreRelease = theStr[(dashIndex + 1)..];
            }

            theStr = theStr[..dashIndex];

            if (options.HasFlag(ProductVersionStringOptions.StripPreRelease))
            {
                // When the prerelease is stripped but the metadata is kept, the '+metadata' part
                // is put back, e.g. "1.2-beta+abc" is stored as "1.2+abc".
                VersionString = (plusIndex == -1 || options.HasFlag(ProductVersionStringOptions.StripMetadata)) ? theStr : $"{theStr}+{BuildMetadata}";
            }
        }

        if (theStr.StartsWith('V'))
        {
            theStr = theStr[1..];
        }

        // The leading 'V' check is case-sensitive; with 'R' as a separator, "V2R3.1" parses as
        // version 2, release 3, minor 1.
        theStr = theStr.Replace(oldValue: "R", newValue: ".");

        // Empty parts are dropped, so "1..2" parses as version 1, release 2.
        var strings = theStr.Split(
                                   ".",
                                   4,
                                   StringSplitOptions.RemoveEmptyEntries);

        switch (strings.Length)
        {
            case < 2:
                throw new ArgumentException("Incomplete product version string", nameof(versionString));
            case > 4:
                throw new ArgumentException("Too many components in product version string", nameof(versionString));
        }

        int temp;
        if (!int.TryParse(strings[0], out temp))
        {
            throw new ArgumentException("Invalid version number in product version string", nameof(versionString));
        }

        Version = temp;

        if (!int.TryParse(strings[1], out temp))
        {
            throw new ArgumentException("Invalid release number in product version string", nameof(versionString));
        }

        Release = temp;

        if (strings.Length > 2)
        {
            if (!int.TryParse(strings[2], out temp))
            {
                throw new ArgumentException("Invalid minor version number in product version string", nameof(versionString));
            }

            Minor = temp;
        }

        // Minor and Fix stay 0 when those parts are absent.
        if (strings.Length <= 3)
        {
            return;
        }

        if (!int.TryParse(strings[3], out temp))
        {
            throw new ArgumentException("Invalid fix number in product version string", nameof(versionString));
        }

        Fix = temp;
    }
}
