/*
 * Asynchronously resolves a login ID result for an action that needs remote authentication; retry
 * is off by default.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Security
{
    public interface ILoginIdProvider
    {
        Task<LoginIdResult> GetLoginIdResultAsync(ActionRequiringRemoteAuth action, bool allowRetry=false);
    }
}
