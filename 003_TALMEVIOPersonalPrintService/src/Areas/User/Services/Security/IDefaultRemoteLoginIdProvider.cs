/*
 * Supplies the default remote login id as a string.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public interface IDefaultRemoteLoginIdProvider
{
    Task<string> GetDefaultRemoteLoginIdAsync();
}
