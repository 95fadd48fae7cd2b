/*
 * Resolves the UI theme and the list of extra stylesheets from the bound
 * CustomizationConfiguration. A boolean "IsHPAdvance" value read from general configuration can
 * swap the default theme for an alternative entry.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using System.Globalization;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

/// <inheritdoc />
public class CustomizationService : ICustomizationService
{
    readonly CustomizationConfiguration _customConfig;
    readonly IConfiguration _config;

    /// <summary>
    /// Constructs a new instance
    /// </summary>
    /// <param name="customConfig">Options wrapper for customization configuration</param>
    /// <param name="config">Underlying service configuration</param>
    public CustomizationService(IOptions<CustomizationConfiguration> customConfig, IConfiguration config)
    {
        // Missing options fall back to an empty default configuration, so later reads never see a
        // null options object.
        _customConfig = customConfig?.Value ?? new CustomizationConfiguration();
        _config = config;
    }

    ///<inheritdoc/>
    public string GetTheme()
    {
        // The alternative theme is chosen only when the flag is true and the active theme is
        // exactly "Default" (case-sensitive); if that key is absent, null is returned.
        if (_config.GetValue<bool>("IsHPAdvance") && _customConfig.ActiveTheme.Equals("Default"))
        {
            return _customConfig.Themes.GetValueOrDefault("HP");
        }

        // An unknown active theme name falls back to the "Default" entry, which is null if that
        // key is missing too.
        if (!_customConfig.Themes.TryGetValue(_customConfig.ActiveTheme, out var theme))
        {
            return _customConfig.Themes.GetValueOrDefault("Default");
        }

        return theme;
    }

    ///<inheritdoc/>
    public IEnumerable<string> GetStylesheets()
        => _customConfig.Stylesheets ?? new List<string>();
}
