/*
 * Builds a .NET date-time format string from the user's general preferences. If the preferences
 * are missing or cannot be loaded, it falls back to year/month/day with slashes.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public static class IPreferencesServiceExtensions
{
    public static async Task<string> GetDateTimeFormatAsync(this IPreferencesService service)
    {
        UserGeneralProfile? prefs = null;

        try
        {
            prefs = await service.GetGeneralPreferencesAsync();
        }
        catch (Exception) { }

        string dateFormat = prefs?.DateFormat ?? "YYYY/MM/DD";
        string dateSeparator = prefs?.DateDelimiter ?? "/";

        string dateTimeFormat = $"{dateFormat} HH:mm:ss";
        // Example: YYYY/MM/DD HH:mm:ss becomes yyyy/MM/dd HH:mm:ss. M stays upper-case because
        // lower-case m means minutes.
        dateTimeFormat = dateTimeFormat.Replace('Y', 'y').Replace('D', 'd');

        if (dateSeparator != "/")
        {
            dateTimeFormat = dateTimeFormat.Replace("/", dateSeparator);
        }

        return dateTimeFormat;
    }
}
