/*
 * Resolves the user's culture from the locally stored general preferences, applies it to the
 * current and default thread cultures, and caches it for later calls.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using Microsoft.Extensions.Logging;
using System.Globalization;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

public class LocalUserCultureProvider : IUserCultureProvider
{
    private readonly IPreferencesService _prefsService;
    private readonly ILogger<LocalUserCultureProvider> _logger;
    /// <summary>
    /// Set only when SetUserCultureAsync applies a culture. Failures leave it null, so the
    /// preferences are read again on the next call. No lock guards this field.
    /// </summary>
    private CultureInfo? _latest = null;

    public LocalUserCultureProvider(IPreferencesService prefsService,
        ILogger<LocalUserCultureProvider> logger)
    {
        _prefsService = prefsService;
        _logger = logger;
    }

    public async Task<CultureInfo> GetUserCultureAsync()
    {
        if (_latest != null)
        {
            return _latest;
        }

        try
        {
            var prefs = await _prefsService.GetGeneralPreferencesAsync();
            // The stored language goes through SetUserCultureAsync. A failure reading preferences
            // is logged and yields the installed UI culture, which is not cached.
            return await SetUserCultureAsync(prefs.Language);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to retrieve local user culture preference");
            return CultureInfo.InstalledUICulture;
        }
    }

    public Task<CultureInfo> SetUserCultureAsync(string culture)
    {
        try
        {
            // Only an empty value selects the installed UI culture. Any other name goes to
            // CreateSpecificCulture.
            var cultureInfo = string.IsNullOrEmpty(culture)
            ? CultureInfo.InstalledUICulture
            : CultureInfo.CreateSpecificCulture(culture);
            CultureInfo.CurrentCulture = cultureInfo;
            CultureInfo.CurrentUICulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;

            _latest = cultureInfo;
            // The work is synchronous, so the result is wrapped in a completed task to fit the
            // interface.
            return Task.FromResult(cultureInfo);
        }
        catch (Exception ex)
        {
            _logger
                .WithProperty("culture", culture)
                .LogError(ex, "Failed to apply culture");
            return Task.FromResult(CultureInfo.InstalledUICulture);
        }
    }
}
