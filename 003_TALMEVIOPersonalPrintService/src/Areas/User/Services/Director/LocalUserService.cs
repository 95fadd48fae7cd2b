/*
 * User search without a Director is unsupported; SearchUsersAsync always throws
 * NotSupportedException.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public class LocalUserService : IUserService
{
    public Task<IEnumerable<TALMEVIO.Gateway.API.Models.DirectoryServices.User>> SearchUsersAsync(string search)
    {
        throw new NotSupportedException();
    }
}
