/*
 * Supplies an access token string through an asynchronous call.
 */
namespace TALMEVIO.Http
{
    using System.Threading.Tasks;

    public interface IAccessTokenProvider
    {
        Task<string> GetAccessTokenAsync();
    }
}
