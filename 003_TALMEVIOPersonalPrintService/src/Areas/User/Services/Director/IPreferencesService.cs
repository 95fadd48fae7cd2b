/*
 * Gets and sets the user's general, print and scan preference profiles; each setter takes a whole
 * profile and returns one of the same type.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public interface IPreferencesService
{
    Task<UserGeneralProfile> GetGeneralPreferencesAsync();
    Task<UserPrintProfile> GetPrintPreferencesAsync();
    Task<UserScanProfile> GetScanPreferencesAsync();

    Task<UserGeneralProfile> SetGeneralPreferencesAsync(UserGeneralProfile prefs);
    Task<UserPrintProfile> SetPrintPreferencesAsync(UserPrintProfile prefs);
    Task<UserScanProfile> SetScanPreferencesAsync(UserScanProfile prefs);
}
