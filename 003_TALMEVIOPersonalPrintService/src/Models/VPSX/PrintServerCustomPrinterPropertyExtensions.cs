/*
 * Resolves display text and icon paths for custom printer properties. Text is looked up by the
 * current UI culture name, then "en-US", then the property's Name. A property without an icon URI
 * gets a built-in star image path.
 */
using System.Globalization;
using TALMEVIO.Gateway.API.Models.PrintServer;

namespace TALMEVIO.PersonalPrint.Service.Models.VPSX;

public static class PrintServerCustomPrinterPropertyExtensions
{
    private const string DefaultIconUri = "images/star.png";

    public static string? GetLocalizedString(this PrintServerCustomPrinterProperty p)
    {
        // A null property or a missing string table returns null, not the Name.
        if (p?.Strings == null)
        {
            return null;
        }

        var culture = GetCulture();

        if (p.Strings.TryGetValue(culture.Name, out var localizedString))
        {
            return localizedString;
        }

        // Fallback.
        return p.Strings.TryGetValue("en-US", out localizedString) ? localizedString : p.Name;
    }

    public static string GetIconUriOrDefault(this PrintServerCustomPrinterProperty p)
    {
        return p.IconUri?.ToString() ?? DefaultIconUri;
    }

    private static CultureInfo GetCulture()
    {
        // Needed for Console Applications.
        if (CultureInfo.DefaultThreadCurrentUICulture == null ||
            CultureInfo.DefaultThreadCurrentUICulture.Name == CultureInfo.CurrentUICulture.Name)
        {
            return CultureInfo.CurrentUICulture;
        }

        // When a default thread UI culture is set and differs from this thread's, both the culture
        // and UI culture of this thread are switched to it.
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentUICulture;
        CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture;
        return CultureInfo.CurrentUICulture;
    }
}
