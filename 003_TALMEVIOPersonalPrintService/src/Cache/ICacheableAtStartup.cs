/*
 * Implemented by components that fill their cache when the service starts.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Cache;

public interface ICacheableAtStartup
{
    Task CacheAtStartupAsync();
}
