/*
 * Reads and writes the user's general, print and scan preferences through the gateway client, with
 * an in-memory cache in front. Each Get uses GetOrCreateAsync under a fixed key for its section,
 * so only a cache miss calls the gateway, and the result is kept for CacheTime. Each Set sends the
 * preferences to the gateway and then stores the gateway's answer under the same key. A following
 * Get then returns the saved value without another round trip.
 */
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.UserProfile;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using Microsoft.Extensions.Caching.Memory;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public class GatewayPreferencesService : IPreferencesService
{
    private readonly IGatewayClient _gatewayClient;
    private readonly IMemoryCache _memoryCache;

    /// <summary>
    /// Read each time an entry is created or stored, so a change affects only entries written
    /// afterwards.
    /// </summary>
    public TimeSpan CacheTime { get; set; } = TimeSpan.FromMinutes(30);

    public GatewayPreferencesService(IGatewayClient gatewayClient, IMemoryCache memoryCache)
    {
        _gatewayClient = gatewayClient;
        _memoryCache = memoryCache;
    }

    #region --> Get
    public async Task<UserGeneralProfile?> GetGeneralPreferencesAsync() =>
        await _memoryCache.GetOrCreateAsync("Gateway:Preferences:General", async entry =>
        {
            var value = await _gatewayClient.GetUserGeneralProfileAsync();
            // Set inside the factory, so it applies only on a miss. A null result from the gateway
            // is cached for the same time.
            entry.AbsoluteExpirationRelativeToNow = CacheTime;
            return value;
        });
    public async Task<UserPrintProfile?> GetPrintPreferencesAsync() =>
        await _memoryCache.GetOrCreateAsync("Gateway:Preferences:Print", async entry =>
        {
            var value = await _gatewayClient.GetUserPrintProfileAsync();
            entry.AbsoluteExpirationRelativeToNow = CacheTime;
            return value;
        });
    public async Task<UserScanProfile?> GetScanPreferencesAsync() =>
        await _memoryCache.GetOrCreateAsync("Gateway:Preferences:Scan", async entry =>
        {
            var value = await _gatewayClient.GetUserScanProfileAsync();
            entry.AbsoluteExpirationRelativeToNow = CacheTime;
            return value;
        });
    #endregion /--> Get

    #region --> Set
    public async Task<UserGeneralProfile?> SetGeneralPreferencesAsync(UserGeneralProfile? prefs)
    {
        prefs = await _gatewayClient.SetUserGeneralProfileAsync(prefs);
        // Runs only after the gateway call returns, so a call that throws leaves the cached value
        // as it was.
        _memoryCache.Set("Gateway:Preferences:General", prefs, CacheTime);
        return prefs;
    }
    public async Task<UserPrintProfile?> SetPrintPreferencesAsync(UserPrintProfile? prefs)
    {
        prefs = await _gatewayClient.SetUserPrintProfileAsync(prefs);
        _memoryCache.Set("Gateway:Preferences:Print", prefs, CacheTime);
        return prefs;
    }
    public async Task<UserScanProfile?> SetScanPreferencesAsync(UserScanProfile? prefs)
    {
        prefs = await _gatewayClient.SetUserScanProfileAsync(prefs);
        _memoryCache.Set("Gateway:Preferences:Scan", prefs, CacheTime);
        return prefs;
    }
    #endregion /--> Set
}
