/*
 * Returns an access token asynchronously, with a flag that asks for a refresh.
 */
namespace TALMEVIO.Http
{
    using System.Threading.Tasks;

    public interface IRefreshableAccessTokenProvider
    {
        Task<string> GetAccessTokenAsync(bool forceRefresh);
    }
}
