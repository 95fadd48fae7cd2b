/*
 * Asynchronously reports whether the pull service is enabled and which IPP port it uses.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public interface IPullSvcInfoSource
    {
        Task<bool> IsPullServiceEnabledAsync();
        Task<int> GetIppPortAsync();
    }
}
