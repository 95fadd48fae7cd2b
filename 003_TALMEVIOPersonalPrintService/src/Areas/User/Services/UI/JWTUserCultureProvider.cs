/*
 * Resolves the user's culture from a language claim in the stored authentication ticket, applies
 * it process-wide and caches it. GetUserCultureAsync returns the cached culture if there is one.
 * Otherwise it reads the ticket and either falls back to the installed UI culture or passes the
 * claim value to SetUserCultureAsync. SetUserCultureAsync builds the culture, sets the current and
 * default thread cultures, and stores the culture in the cache under the semaphore.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.OIDC.Core.Authentication;
using Microsoft.Extensions.Logging;
using System.Globalization;
using System.Security.Claims;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

public class JWTUserCultureProvider : IUserCultureProvider
{
    private readonly PersistentAuthenticationStateProvider _authCfgStateProvider;
    private readonly ILogger<JWTUserCultureProvider> _logger;
    /// <summary>
    /// Filled only by a successful SetUserCultureAsync. Fallbacks to the installed UI culture are
    /// not cached, so the ticket is read again on the next call.
    /// </summary>
    private CultureInfo? _latest = null;
    /// <summary>
    /// Single-slot semaphore around reads and writes of _latest. It is released before the ticket
    /// lookup, so two concurrent callers can both miss the cache and both resolve and apply the
    /// culture.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);

    public JWTUserCultureProvider(
        PersistentAuthenticationStateProvider authCfgStateProvider,
        ILogger<JWTUserCultureProvider> logger)
    {
        _authCfgStateProvider = authCfgStateProvider;
        _logger = logger;
    }

    public async Task<CultureInfo> GetUserCultureAsync()
    {
        await _semaphore.WaitAsync();
        try
        {
            if (_latest != null)
            {
                _logger?.LogTrace($"Using latest user culture: {_latest.Name}");
                return _latest;
            }
        }
        finally
        {
            _semaphore.Release();
        }

        string? cultureStr = null;
        try
        {
            var ticket = await _authCfgStateProvider.GetAuthenticationTicketAsync();
            if (ticket != null)
            {
                // Only the first claim of the language type is used. A missing or empty value
                // leaves cultureStr null.
                var cultureClaim = ticket.Principal.Claims
                    .FirstOrDefault(c => c.Type == "http://www.talmevio.com/schema/claims/language");
                if (!string.IsNullOrEmpty(cultureClaim?.Value))
                {
                    _logger
                        .WithProperty("culture", cultureClaim.Value)
                        .LogTrace("Using culture from JWT");
                    cultureStr = cultureClaim.Value;
                }
                else
                {
                    _logger?.LogTrace("No language claim found in JWT");
                }
            }
            else
            {
                _logger?.LogTrace("No token returned by auth config provider");
            }
        }
        catch (Exception ex)
        {
            // Any exception from the ticket lookup is logged and treated like a missing claim,
            // leading to the fallback below.
            _logger?.LogError(ex, "Failed to retrieve culture from JWT");
        }
        if (string.IsNullOrEmpty(cultureStr))
        {
            _logger
                .WithProperty("culture", CultureInfo.InstalledUICulture.Name)
                .LogTrace("Using default system UI culture");
            return CultureInfo.InstalledUICulture;
        }
        return await SetUserCultureAsync(cultureStr);
    }

    public async Task<CultureInfo> SetUserCultureAsync(string culture)
    {
        try
        {
            // An empty string, or "Automatic" in any letter case, maps to the installed UI
            // culture. Any other name goes through CreateSpecificCulture, which turns a neutral
            // name into a specific one, e.g. "de" becomes "de-DE".
            var cultureInfo = string.IsNullOrEmpty(culture)
                || "Automatic".Equals(culture, StringComparison.OrdinalIgnoreCase)
                ? CultureInfo.InstalledUICulture
                : CultureInfo.CreateSpecificCulture(culture);
            
            CultureInfo.CurrentCulture = cultureInfo;
            CultureInfo.CurrentUICulture = cultureInfo;
            // Setting the default thread cultures as well makes threads started later use the same
            // culture, not just the current one.
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
            await _semaphore.WaitAsync();
            try
            {
                _latest = cultureInfo;
            }
            finally
            {
                _semaphore.Release();
            }

            return cultureInfo;
        } catch (Exception ex)
        {
            // A name CreateSpecificCulture rejects lands here. The cache and thread cultures stay
            // unchanged, and the installed UI culture is returned.
            _logger
                .WithProperty("culture", culture)
                .LogError(ex, "Failed to apply culture");
            return CultureInfo.InstalledUICulture;
        }
    }
}
