using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.UserProfile;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

/// <summary>
/// Thin pass-through to the gateway client for the user's delegate profile and delegates. Results
/// and exceptions come straight from that client.
/// </summary>
public class GatewayPullPrintService : IPullPrintDelegateService
{
    private readonly IGatewayClient _gatewayClient;

    public GatewayPullPrintService(IGatewayClient gatewayClient)
    {
        _gatewayClient = gatewayClient;
    }

    public async Task<UserDelegateProfile> GetPullPrintPreferencesAsync()
    {
        return await _gatewayClient.GetUserDelegateProfileAsync();
    }

    public async Task<UserDelegateProfile> SetPullPrintPreferencesAsync(UserDelegateProfile prefs)
    {
        return await _gatewayClient.SetUserDelegateProfileAsync(prefs);
    }

    public async Task<IEnumerable<UserDelegateEntry>> GetDelegatesAsync()
    {
        return await _gatewayClient.GetUserDelegatesAsync();
    }

    public async Task<UserDelegateEntry> AddDelegateAsync(UserDelegateEntry pullPrintDelegate)
    {
        return await _gatewayClient.AddOrUpdateUserDelegateAsync(pullPrintDelegate);
    }

    /// <summary>
    /// Success means only that the gateway returned the deleted entry.
    /// </summary>
    public async Task<bool> DeleteDelegateAsync(UserDelegateEntry pullPrintDelegate)
    {
        var res = await _gatewayClient.DeleteDelegateAsync(pullPrintDelegate);
        return res != null;
    }
}
