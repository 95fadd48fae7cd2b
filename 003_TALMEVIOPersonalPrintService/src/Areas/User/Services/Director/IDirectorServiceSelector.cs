/*
 * Asynchronous counterpart of the provider's getters: each of the five services is returned
 * through a task.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public interface IDirectorServiceSelector
{
    Task<IAddressBookService> GetAddressBookService();
    Task<IUserService> GetUserService();
    Task<IPreferencesService> GetPreferencesService();
    Task<IProfileService> GetProfileService();
    Task<IPullPrintDelegateService> GetPullPrintService();
}
