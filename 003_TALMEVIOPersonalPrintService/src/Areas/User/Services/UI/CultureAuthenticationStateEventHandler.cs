using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using Microsoft.AspNetCore.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

/// <summary>
/// Implementation of <see cref="IAuthenticationStateEventHandler"/> which deals with applying appropriate UI culture after log in/out
/// </summary>
public class CultureAuthenticationStateEventHandler : IAuthenticationStateEventHandler
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<CultureAuthenticationStateEventHandler> _logger;

    /// <summary>
    /// Constructs a new instance
    /// </summary>
    /// <param name="serviceProvider">Service provider instance for resolving dependencies</param>
    /// <param name="logger">Logging service</param>
    public CultureAuthenticationStateEventHandler(IServiceProvider serviceProvider, ILogger<CultureAuthenticationStateEventHandler> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    /// <summary>
    /// <p>
    /// Called after successful log in. Resolves the preferred language from the authentication ticket and if set, applies it
    /// with <see cref="IUserCultureProvider"/>.
    /// </p>
    /// <p>
    /// The <see cref="AuthenticationTicket"/> is evaluated for a claim with an 'http://www.talmevio.com/schema/claims/language' type.
    /// If it is not provided with the ticket, the user's profile will be retrieved instead. If the language is set to "Automatic"
    /// (i.e. the environment default), ignored, reverting to the environment default.
    /// </p>
    ///
    /// </summary>
    /// <param name="ticket">Authentication ticket, whose claims are evaluated</param>
    public async Task OnLoggingInAsync(AuthenticationTicket ticket)
    {
        // Only authenticated tickets carry the claims and profile needed here; anything else
        // leaves the culture unchanged.
        if (ticket?.Principal?.Identity?.IsAuthenticated != true)
        {
            return;
        }

        _logger.LogTrace("Retrieving preferred user language upon successful authentication");

        // The profile service is resolved from a child scope so scoped dependencies are disposed
        // when this method returns.
        using var scope = _serviceProvider.CreateScope();

        // The ticket claim wins; the profile is fetched only when the claim is absent, saving a
        // remote call on the common path.
        string claimedLanguage = ticket.Principal.Claims.FirstOrDefault(x => "http://www.talmevio.com/schema/claims/language".Equals(x.Type))?.Value;
        if (claimedLanguage == null)
        {
            try
            {
                // If not claimed in the ticket, just get it via the profile instead
                var directorProfileService = scope.ServiceProvider.GetRequiredService<IProfileService>();
                var profile = await directorProfileService.GetProfileAsync();
                claimedLanguage = profile?.Profile.General?.Language;
            }
            catch (Exception ex)
            {
                // A profile failure is logged but not thrown, so login still succeeds and the
                // culture falls back to the default below.
                _logger.LogError(ex, "Failed to retrieve user language preference after authentication");
            }
        }


        // Null, empty and "Automatic" (any casing) all become "", which means the environment
        // default. For example "de-DE" is kept and "AUTOMATIC" becomes "".
        var langAbbrev = !string.IsNullOrEmpty(claimedLanguage) && !"Automatic".Equals(claimedLanguage, StringComparison.OrdinalIgnoreCase) ? claimedLanguage : "";
        _logger.WithProperty("culture", langAbbrev).LogDebug("Setting user culture after successful authentication");
        // Resolved from the root provider rather than the scope, unlike the profile service above.
        await _serviceProvider.GetRequiredService<IUserCultureProvider>().SetUserCultureAsync(langAbbrev);
    }

    public async Task OnLoggingOutAsync()
    {
        _logger.LogDebug("Resetting to default system language after user log out");

        using var scope = _serviceProvider.CreateScope();
        // An empty culture name resets to the environment default, the same value login uses for
        // "Automatic".
        await scope.ServiceProvider.GetRequiredService<IUserCultureProvider>().SetUserCultureAsync("");
    }
}
