/*
 * Manages pull-print delegation: it reads and replaces the delegate preference profile, lists
 * delegates, adds one and deletes one. Deletion reports only a bool, not the removed entry.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Http;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public interface IPullPrintDelegateService
{
    Task<UserDelegateProfile> GetPullPrintPreferencesAsync();
    Task<UserDelegateProfile> SetPullPrintPreferencesAsync(UserDelegateProfile prefs);

    Task<IEnumerable<UserDelegateEntry>> GetDelegatesAsync();
    Task<UserDelegateEntry> AddDelegateAsync(UserDelegateEntry pullPrintDelegate);
    Task<bool> DeleteDelegateAsync(UserDelegateEntry pullPrintDelegate);
}
