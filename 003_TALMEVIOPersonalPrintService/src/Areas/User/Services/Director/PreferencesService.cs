/*
 * Reads and writes the user's general, print and scan preferences through the director client.
 * Each getter requests a director model from its path and turns it into the gateway profile with
 * ToGateway. Each setter turns the gateway profile into the director model with ToPersonalPrint,
 * posts it to the same path and converts the director's reply back. A null reply gives null.
 */
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

internal class PreferencesService : IPreferencesService
{
    private readonly IDirectorClient _directorClient;

    #region WebApi URLs

    /// <summary>
    /// Each path serves both the GET and the POST for its preference type.
    /// </summary>
    private const string GeneralPreferencesPath = "api/preferences/general";
    private const string PrintPreferencesPath = "api/preferences/print";
    private const string ScanPreferencesPath = "api/preferences/scan";
    #endregion
    public PreferencesService(IDirectorClient directorClient)
    {
        _directorClient = directorClient;
    }

    public async Task<UserGeneralProfile?> GetGeneralPreferencesAsync()
    {
        // The director model type passed here picks the JSON shape, and the ToGateway overload is
        // chosen to match it.
        var res = await _directorClient.GetObjectAsync<GeneralPreferences>(GeneralPreferencesPath);
        return res?.ToGateway();
    }

    public async Task<UserPrintProfile?> GetPrintPreferencesAsync()
    {
        var res = await _directorClient.GetObjectAsync<PrintPreferences>(PrintPreferencesPath);
        return res?.ToGateway();
    }

    public async Task<UserScanProfile?> GetScanPreferencesAsync()
    {
        var res = await _directorClient.GetObjectAsync<ScanPreferences>(ScanPreferencesPath);
        return res?.ToGateway();
    }

    public async Task<UserGeneralProfile?> SetGeneralPreferencesAsync(UserGeneralProfile preferences)
    {
        // The posted object's model type fixes the reply type, which is why the reply can be
        // converted straight back to a UserGeneralProfile.
        var res = await _directorClient.PostObjectAsync(GeneralPreferencesPath, preferences.ToPersonalPrint());
        return res?.ToGateway();
    }

    public async Task<UserPrintProfile?> SetPrintPreferencesAsync(UserPrintProfile preferences)
    {
        var res = await _directorClient.PostObjectAsync(PrintPreferencesPath, preferences.ToPersonalPrint());
        return res?.ToGateway();
    }

    public async Task<UserScanProfile?> SetScanPreferencesAsync(UserScanProfile preferences)
    {
        var res = await _directorClient.PostObjectAsync(ScanPreferencesPath, preferences.ToPersonalPrint());
        return res?.ToGateway();
    }
}
