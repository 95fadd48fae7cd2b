/*
 * Supplies the local, Director-less implementation of each user service behind
 * IDirectorServiceProvider and grants access to every user. It hands back the instances it
 * received, so repeated calls on one provider return the same objects.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using System.Security.Claims;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

internal class LocalDirectorServiceProvider : IDirectorServiceProvider
{
    /// <summary>
    /// Taking the concrete Local types rather than interfaces keeps dependency injection from
    /// substituting the configurable implementations registered for those interfaces.
    /// </summary>
    public LocalDirectorServiceProvider(
        LocalAddressBookService localAddressBookService,
        LocalPreferencesService localPreferencesService,
        LocalProfileService localProfileService,
        LocalPullPrintDelegateService localPullPrintService,
        LocalUserService localUserService

        )
    {
        _localAddressBookService = localAddressBookService;
        _localPreferencesService = localPreferencesService;
        _localProfileService = localProfileService;
        _localPullPrintService = localPullPrintService;
        _localUserService = localUserService;
    }

    /// <summary>
    /// Returns true for any configuration and user, so no claim is checked when this provider is
    /// chosen.
    /// </summary>
    public bool IsAuthorized(AuthenticationConfig config, ClaimsPrincipal user)
    {
        return true;
    }
    public IAddressBookService GetAddressBookService()
    {
        return _localAddressBookService;
    }

    public IPreferencesService GetPreferencesService()
    {
        return _localPreferencesService;
    }

    public IProfileService GetProfileService()
    {
        return _localProfileService;
    }

    public IPullPrintDelegateService GetPullPrintService()
    {
        return _localPullPrintService;
    }

    public IUserService GetUserService()
    {
        return _localUserService;
    }

    private readonly LocalAddressBookService _localAddressBookService;

    private readonly LocalPreferencesService _localPreferencesService;

    private readonly LocalProfileService _localProfileService;

    private readonly LocalPullPrintDelegateService _localPullPrintService;

    private readonly LocalUserService _localUserService;
}
