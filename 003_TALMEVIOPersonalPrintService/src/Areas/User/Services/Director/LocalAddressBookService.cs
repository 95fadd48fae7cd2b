/*
 * Address book used when no Director is available: every operation throws
 * FeatureNotLicensedException instead of returning data.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public class LocalAddressBookService : IAddressBookService
{
    #region IAddressBookService
    public Task<UserAddressBookEntry> AddOrUpdateEntryAsync(UserAddressBookEntry entry)
    {
        throw new FeatureNotLicensedException(NotLicensed);
    }

    public Task<UserAddressBookEntry> DeleteEntryAsync(UserAddressBookEntry entry)
    {
        throw new FeatureNotLicensedException(NotLicensed);
    }

    public Task<IEnumerable<UserAddressBookEntry>> GetEntriesAsync()
    {
        throw new FeatureNotLicensedException(NotLicensed);
    }
    #endregion

    #region Constants
    /// <summary>
    /// Shared message for all three exceptions, so callers show the same text whichever operation
    /// they tried.
    /// </summary>
    private const string NotLicensed = "Secure Scan address book requires the Personal Print Director";
    #endregion
}
