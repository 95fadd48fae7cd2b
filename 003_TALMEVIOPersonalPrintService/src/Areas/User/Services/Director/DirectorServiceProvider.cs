using TALMEVIO.PersonalPrint.Service.Configuration;
using System.Security.Claims;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// Hands out the services that talk to the Personal Print Director.
/// </summary>
internal class DirectorServiceProvider : IDirectorServiceProvider
{
    private readonly AddressBookService _addressBookService;
    private readonly PreferencesService _preferencesService;
    private readonly ProfileService _profileService;
    private readonly PullPrintDelegateService _pullPrintService;
    private readonly UserService _userService;

    public DirectorServiceProvider(AddressBookService addressBookService, PreferencesService preferencesService, ProfileService profileService, PullPrintDelegateService pullPrintService, UserService userService)
    {
        _addressBookService = addressBookService;
        _preferencesService = preferencesService;
        _profileService = profileService;
        _pullPrintService = pullPrintService;
        _userService = userService;
    }

    /// <summary>
    /// Only Director login with an authenticated principal qualifies.
    /// </summary>
    public bool IsAuthorized(AuthenticationConfig config, ClaimsPrincipal user)
    {
        return config?.Login?.AuthenticationMethod == AuthenticationMethod.Director && user?.Identity?.IsAuthenticated == true;
    }

    public IAddressBookService GetAddressBookService()
    {
        return _addressBookService;
    }

    public IPreferencesService GetPreferencesService()
    {
        return _preferencesService;
    }

    public IProfileService GetProfileService()
    {
        return _profileService;
    }

    public IPullPrintDelegateService GetPullPrintService()
    {
        return _pullPrintService;
    }

    public IUserService GetUserService()
    {
        return _userService;
    }
}
