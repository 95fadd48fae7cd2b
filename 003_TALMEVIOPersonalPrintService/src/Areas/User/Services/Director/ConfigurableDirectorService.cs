using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Models.User;
using DirectoryUser = TALMEVIO.Gateway.API.Models.DirectoryServices.User;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// The base Director services: every call goes to the service of the provider the selector picks
/// for the current configuration and user.
/// </summary>
internal class ConfigurableDirectorService : IAddressBookService, IPreferencesService, IProfileService, IPullPrintDelegateService, IUserService
{
    private readonly IDirectorServiceSelector _selector;

    public ConfigurableDirectorService(IDirectorServiceSelector selector)
    {
        _selector = selector;
    }

    #region IAddressBookService
    public async Task<IEnumerable<UserAddressBookEntry>> GetEntriesAsync() =>
        await (await _selector.GetAddressBookService()).GetEntriesAsync();

    public async Task<UserAddressBookEntry> AddOrUpdateEntryAsync(UserAddressBookEntry entry) =>
        await (await _selector.GetAddressBookService()).AddOrUpdateEntryAsync(entry);

    public async Task<UserAddressBookEntry> DeleteEntryAsync(UserAddressBookEntry entry) =>
        await (await _selector.GetAddressBookService()).DeleteEntryAsync(entry);
    #endregion

    #region IPreferencesService
    public async Task<UserGeneralProfile> GetGeneralPreferencesAsync() =>
        await (await _selector.GetPreferencesService()).GetGeneralPreferencesAsync();

    public async Task<UserPrintProfile> GetPrintPreferencesAsync() =>
        await (await _selector.GetPreferencesService()).GetPrintPreferencesAsync();

    public async Task<UserScanProfile> GetScanPreferencesAsync() =>
        await (await _selector.GetPreferencesService()).GetScanPreferencesAsync();

    public async Task<UserGeneralProfile> SetGeneralPreferencesAsync(UserGeneralProfile prefs) =>
        await (await _selector.GetPreferencesService()).SetGeneralPreferencesAsync(prefs);

    public async Task<UserPrintProfile> SetPrintPreferencesAsync(UserPrintProfile prefs) =>
        await (await _selector.GetPreferencesService()).SetPrintPreferencesAsync(prefs);

    public async Task<UserScanProfile> SetScanPreferencesAsync(UserScanProfile prefs) =>
        await (await _selector.GetPreferencesService()).SetScanPreferencesAsync(prefs);
    #endregion

    #region IProfileService
    public async Task<UserProfileData> GetProfileAsync() =>
        await (await _selector.GetProfileService()).GetProfileAsync();
    #endregion

    #region IPullPrintDelegateService
    public async Task<UserDelegateProfile> GetPullPrintPreferencesAsync() =>
        await (await _selector.GetPullPrintService()).GetPullPrintPreferencesAsync();

    public async Task<UserDelegateProfile> SetPullPrintPreferencesAsync(UserDelegateProfile prefs) =>
        await (await _selector.GetPullPrintService()).SetPullPrintPreferencesAsync(prefs);

    public async Task<IEnumerable<UserDelegateEntry>> GetDelegatesAsync() =>
        await (await _selector.GetPullPrintService()).GetDelegatesAsync();

    public async Task<UserDelegateEntry> AddDelegateAsync(UserDelegateEntry pullPrintDelegate) =>
        await (await _selector.GetPullPrintService()).AddDelegateAsync(pullPrintDelegate);

    public async Task<bool> DeleteDelegateAsync(UserDelegateEntry pullPrintDelegate) =>
        await (await _selector.GetPullPrintService()).DeleteDelegateAsync(pullPrintDelegate);
    #endregion

    #region IUserService
    public async Task<IEnumerable<DirectoryUser>> SearchUsersAsync(string search) =>
        await (await _selector.GetUserService()).SearchUsersAsync(search);
    #endregion
}
