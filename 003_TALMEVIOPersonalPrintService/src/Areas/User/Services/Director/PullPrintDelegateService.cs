/*
 * Manages pull-print delegates and pull-print preferences through the director client. Delegates
 * are added, deleted and listed at one path, and preferences are read and written at another. Each
 * call converts the gateway model to the director model with ToPersonalPrint before sending and
 * converts replies back with ToGateway.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models.DirectoryServices;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public class PullPrintDelegateService : IPullPrintDelegateService
{
    private readonly IDirectorClient _directorClient;

    private const string DelegatePath = "api/pullprint/delegate";
    private const string PreferencePath = "api/pullprint/preference";

    public PullPrintDelegateService(IDirectorClient directorClient)
    {
        _directorClient = directorClient;
    }

    public async Task<UserDelegateEntry?> AddDelegateAsync(UserDelegateEntry pullPrintDelegate)
    {
        var res = await _directorClient.PostObjectAsync(DelegatePath, pullPrintDelegate.ToPersonalPrint());
        return res?.ToGateway();
    }

    public async Task<bool> DeleteDelegateAsync(UserDelegateEntry pullPrintDelegate)
    {
        var res = await _directorClient.DeleteObjectAsync(DelegatePath, pullPrintDelegate.ToPersonalPrint());
        // Deletion counts as successful whenever the director returns any non-null response.
        return res != null;
    }

    public async Task<IEnumerable<UserDelegateEntry>> GetDelegatesAsync()
    {
        var res = await _directorClient.GetObjectsAsync<PullPrintDelegate>(DelegatePath);
        // The conversion is materialized into a list, so callers do not enumerate the lazy Select
        // again.
        return res.Select(x => x.ToGateway()).ToList();
    }

    public async Task<UserDelegateProfile?> GetPullPrintPreferencesAsync()
    {
        var res = await _directorClient.GetObjectAsync<PullPrintPreferences>(PreferencePath);
        // The preferences reply is converted directly with ToGateway.
        return res.ToGateway();
    }

    public async Task<UserDelegateProfile?> SetPullPrintPreferencesAsync(UserDelegateProfile prefs)
    {
        var res = await _directorClient.PostObjectAsync(PreferencePath, prefs.ToPersonalPrint());
        // The posted preferences are returned as the director echoes them back, converted to the
        // gateway profile.
        return res.ToGateway();
    }
}
