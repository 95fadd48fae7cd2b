/*
 * Builds a user profile without a Director, filling only the general section from the local
 * preferences service.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Models.User;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public class LocalProfileService : IProfileService
{
    public LocalProfileService(LocalPreferencesService preferencesService)
    {
        _preferencesService = preferencesService;
    }

    public async Task<UserProfileData> GetProfileAsync()
    {
        // new UserProfileData which includes a new UserProfile
        UserProfileData profile = new UserProfileData();
        UserProfile userProfile = profile.Profile;

        // get general profile from local Registry
        UserGeneralProfile general = await _preferencesService.GetGeneralPreferencesAsync();

        userProfile.General = general;

        // Secure print and secure scan are both reported as unlicensed, in line with the local
        // delegate and address book services that throw. Any language remains allowed.
        profile.IsSecurePrintLicensed = false;
        profile.IsSecureScanLicensed = false;
        profile.IsAnyLangAllowed = true;

        return profile;
    }

    private readonly LocalPreferencesService _preferencesService;
}
