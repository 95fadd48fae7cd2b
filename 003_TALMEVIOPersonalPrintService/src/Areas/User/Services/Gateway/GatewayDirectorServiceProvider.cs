/*
 * Supplies the gateway-backed director services and decides whether a request may use them.
 * IsAuthorized requires gateway login in the configuration, an authenticated principal and one of
 * two login-name claims; the getters hand back the services injected at construction.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Configuration;
using System.Security.Claims;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

internal class GatewayDirectorServiceProvider : IDirectorServiceProvider
{
    private readonly GatewayAddressBookService _addressBookService;
    private readonly GatewayPreferencesService _preferencesService;
    private readonly GatewayProfileService _profileService;
    private readonly GatewayPullPrintService _pullPrintService;
    private readonly GatewayUserService _userService;

    public GatewayDirectorServiceProvider(GatewayAddressBookService addressBookService, GatewayPreferencesService preferencesService, GatewayProfileService profileService, GatewayPullPrintService pullPrintService, GatewayUserService userService)
    {
        _addressBookService = addressBookService;
        _preferencesService = preferencesService;
        _profileService = profileService;
        _pullPrintService = pullPrintService;
        _userService = userService;
    }

    public bool IsAuthorized(AuthenticationConfig? config, ClaimsPrincipal? principal)
    {
        // A null config, login section or principal makes these comparisons false, so the method
        // returns false instead of throwing.
        if (config?.Login?.AuthenticationMethod == AuthenticationMethod.Gateway && principal?.Identity?.IsAuthenticated == true)
        {
            // Either claim type is enough; its value is not checked, only that a claim of that
            // type exists.
            return principal.Claims.Any(c => c.Type == "preferred_username" || c.Type == "http://www.talmevio.com/schema/claims/loginid");
        }

        return false;
    }

    /// <summary>
    /// Every getter returns the same injected instance on each call; nothing is created per
    /// request.
    /// </summary>
    public IAddressBookService? GetAddressBookService()
    {
        return _addressBookService;
    }

    public IPreferencesService? GetPreferencesService()
    {
        return _preferencesService;
    }

    public IProfileService? GetProfileService()
    {
        return _profileService;
    }

    public IPullPrintDelegateService? GetPullPrintService()
    {
        return _pullPrintService;
    }

    public IUserService? GetUserService()
    {
        return _userService;
    }
}
