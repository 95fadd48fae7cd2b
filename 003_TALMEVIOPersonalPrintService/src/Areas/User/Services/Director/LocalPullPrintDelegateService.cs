/*
 * Pull-print delegation without a Director: changes and delegate listings throw
 * FeatureNotLicensedException, while reading preferences succeeds.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public class LocalPullPrintDelegateService : IPullPrintDelegateService
{
    #region IPullPrintDelegateService
    public Task<UserDelegateEntry> AddDelegateAsync(UserDelegateEntry pullPrintDelegate)
    {
        throw new FeatureNotLicensedException(NotLicensed);
    }

    public Task<bool> DeleteDelegateAsync(UserDelegateEntry pullPrintDelegate)
    {
        throw new FeatureNotLicensedException(NotLicensed);
    }

    public Task<IEnumerable<UserDelegateEntry>> GetDelegatesAsync()
    {
        throw new FeatureNotLicensedException(NotLicensed);
    }

    /// <summary>
    /// This is the one member that does not throw. It returns a fresh profile with DelegateMode
    /// Never on each call, so callers that only read preferences see delegation as switched off
    /// rather than failing.
    /// </summary>
    public Task<UserDelegateProfile> GetPullPrintPreferencesAsync()
    {
        return Task.FromResult(new UserDelegateProfile { DelegateMode = UserDelegateMode.Never });
    }

    public Task<UserDelegateProfile> SetPullPrintPreferencesAsync(UserDelegateProfile prefs)
    {
        throw new FeatureNotLicensedException(NotLicensed);
    }
    #endregion

    #region Constants
    private const string NotLicensed = "Secure Print delegation requires the Personal Print Director";
    #endregion
}
