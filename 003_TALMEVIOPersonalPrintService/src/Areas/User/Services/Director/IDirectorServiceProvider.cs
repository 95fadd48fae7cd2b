/*
 * Decides from authentication config and the user's claims whether Director access is allowed. It
 * hands out the address book, preferences, profile, pull-print and user services.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using System.Security.Claims;


namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

interface IDirectorServiceProvider
{
    bool IsAuthorized(AuthenticationConfig config, System.Security.Claims.ClaimsPrincipal user);

    IAddressBookService GetAddressBookService();
    IPreferencesService GetPreferencesService();
    IProfileService GetProfileService();
    IPullPrintDelegateService GetPullPrintService();
    IUserService GetUserService();
}
