/*
 * Keeps pull-print delegates and preferences in memory for one instance, matches entries by
 * Identifier, and allows delegation from the start.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public class MockPullPrintDelegateService : IPullPrintDelegateService
{
    public Task<UserDelegateEntry> AddDelegateAsync(UserDelegateEntry pullPrintDelegate)
    {
        // A delegate whose Identifier is already present is not replaced; the stored entry is
        // returned unchanged.
        UserDelegateEntry? existing = _delegates.FirstOrDefault(d => d.Identifier == pullPrintDelegate.Identifier);

        if (existing != null)
        {
            return Task.FromResult(existing);
        }
        _delegates.Add(pullPrintDelegate);

        return Task.FromResult(pullPrintDelegate);
    }

    public Task<bool> DeleteDelegateAsync(UserDelegateEntry pullPrintDelegate)
    {
        // RemoveAll deletes every match, so the result is true when at least one entry was
        // removed.
        return Task.FromResult(_delegates.RemoveAll(d => d.Identifier == pullPrintDelegate.Identifier) != 0);
    }

    public Task<IEnumerable<UserDelegateEntry>> GetDelegatesAsync()
    {
        return Task.FromResult<IEnumerable<UserDelegateEntry>>(_delegates);
    }

    public Task<UserDelegateProfile> GetPullPrintPreferencesAsync()
    {
        return Task.FromResult(_prefs);
    }

    public Task<UserDelegateProfile> SetPullPrintPreferencesAsync(UserDelegateProfile prefs)
    {
        // Only DelegateMode is copied, so IsAllowed keeps its initial true, and the same profile
        // object is returned.
        _prefs.DelegateMode = prefs.DelegateMode;

        return Task.FromResult(_prefs);
    }

    private readonly UserDelegateProfile _prefs = new() { IsAllowed = true };
    private readonly List<UserDelegateEntry> _delegates = [];
}
