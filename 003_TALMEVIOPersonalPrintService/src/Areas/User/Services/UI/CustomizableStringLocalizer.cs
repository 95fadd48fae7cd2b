using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using System.Globalization;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

/// <summary>
/// Resource string localizer which wraps a given <see cref="IStringLocalizer"/>, but allows customization through appsettings.json
/// </summary>
public class CustomizableStringLocalizer : IStringLocalizer
{
    private readonly IStringLocalizer _resourceLocalizer;
    private readonly CustomizationConfiguration _config;

    /// <summary>
    /// Constructs a new instance
    /// </summary>
    /// <param name="resourceLocalizer">Underlying resource-based Localizer</param>
    /// <param name="config">Customization configuration</param>
    public CustomizableStringLocalizer(IStringLocalizer resourceLocalizer, CustomizationConfiguration config)
    {
        _resourceLocalizer = resourceLocalizer;
        _config = config;
    }

    /// <summary>
    /// When using this string localizer, make sure the current thread culture is used instead of the default thread culture.
    /// Needed for the culture to apply correctly.
    /// Indexers should already have the culture applied, since the pages explicitly use CultureInfo.GetCultureInfo(...).
    /// Non-indexed method call (that only happens if the translation is used as string inside code, but ok).
    /// </summary>
    static CultureInfo? PrepareCulture()
    {
        // Copies the process-wide default UI culture onto the current thread when they differ. The
        // WithCulture method sets the process-wide default. This also overwrites CurrentCulture,
        // which affects number and date formatting on this thread.
        if (CultureInfo.DefaultThreadCurrentUICulture != null && CultureInfo.DefaultThreadCurrentUICulture.Name != CultureInfo.CurrentUICulture.Name)
        {
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentUICulture;
            CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture;
        }
        return CultureInfo.CurrentUICulture;
    }

    /// <summary>
    /// Gets a localized string between a given set of format arguments
    /// </summary>
    /// <param name="name">Resource name</param>
    /// <param name="arguments">Format arguments</param>
    public LocalizedString this[string name, params object[] arguments]
    {
        get
        {
            var culture = PrepareCulture();
            // Tries the exact culture, then its parent. For example, an override keyed "de" serves
            // "de-AT" when no "de-AT" entry exists. The .resx resources are used only when neither
            // is configured.
            if (TryGetString(culture, name, out string str) || TryGetString(culture.Parent, name, out str))
            {
                // Formats with the invariant culture, so numbers in arguments do not follow the
                // user's culture. A null override value falls back to the resource name as the
                // format string.
                return new LocalizedString(name, string.Format(CultureInfo.InvariantCulture, str ?? name, arguments));
            }
            return _resourceLocalizer[name, arguments];
        }
    }

    /// <summary>
    /// Gets a localized string
    /// </summary>
    /// <param name="name">Resource name</param>
    public LocalizedString this[string name]
    {
        get
        {
            var culture = PrepareCulture();
            if (TryGetString(culture, name, out string str) || TryGetString(culture.Parent, name, out str))
            {
                // A configured null value passes through unchanged here, unlike the formatted
                // indexer.
                return new LocalizedString(name, str);
            }
            return _resourceLocalizer[name];
        }
    }

    /// <summary>
    /// Tries to get a string from the appsettings custom configuration for a given name combination (using exact culture name)
    /// </summary>
    /// <param name="culture">Current culture</param>
    /// <param name="name">Resource name</param>
    /// <param name="value">String value, or null if not found or culture is null</param>
    /// <returns>True, if the custom string was found, otherwise false</returns>
    bool TryGetString(CultureInfo? culture, string name, out string? value)
    {
        value = null;
        if (culture == null)
        {
            return false;
        }

        // Culture names are matched exactly against the override keys, so "de-de" and "de-DE"
        // differ unless the dictionary's comparer says otherwise.
        if (_config.Strings.TryGetValue(name, out var overrides) && overrides.TryGetValue(culture.Name, out value))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Gets a combined list of all strings, including the raw .resx ones, as well as the customized appsettings entries for the current culture
    /// </summary>
    /// <param name="includeParentCultures">Whether customized entries of the parent culture are used when the current culture has none</param>
    public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures)
    {
        var culture = PrepareCulture();
        // Every configured key is yielded once. When no culture matches, the key itself is
        // returned as the value, so the override wins over any .resx translation.
        foreach (var (key, translations) in _config.Strings)
        {
            if (translations.TryGetValue(culture.Name, out var value))
            {
                yield return new LocalizedString(key, value);
            }
            else if (includeParentCultures && translations.TryGetValue(culture.Parent.Name, out value))
            {
                yield return new LocalizedString(key, value);
            }
            else
            {
                yield return new LocalizedString(key, key); // Fall back to untranslated
            }
        }

        foreach (var entry in _resourceLocalizer.GetAllStrings())
        {
            // Only yield untranslated entries from .resx, not already yielded from .appsettings.json
            if (!_config.Strings.ContainsKey(entry.Name))
            {
                // Skips .resx entries whose names are configured, so no name is yielded twice.
                yield return entry;
            }
        }
    }

    /// <summary>
    /// Applies given culture to thread's current UI culture before returning current instance
    /// </summary>
    /// <param name="culture">Culture</param>
    public IStringLocalizer WithCulture(CultureInfo culture)
    {
        // Sets the culture process-wide, not just for this thread. PrepareCulture then applies it
        // on the next lookup from any thread.
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        return new CustomizableStringLocalizer(_resourceLocalizer, _config);
    }
}
