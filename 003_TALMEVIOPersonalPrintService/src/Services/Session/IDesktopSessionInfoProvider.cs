/*
 * Asynchronously yields desktop session info; the nullable result allows for no session.
 */
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Session
{
    public interface IDesktopSessionInfoProvider
    {
        Task<UserServiceSessionInfo?> GetSessionInfoAsync();
    }
}
