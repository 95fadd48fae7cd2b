/*
 * Adds asynchronous revocation of the refresh token to a refreshable token provider.
 */
namespace TALMEVIO.Http
{
    using System.Threading.Tasks;

    public interface IRevocableRefreshableAccessTokenProvider : IRefreshableAccessTokenProvider
    {
        Task RevokeRefreshTokenAsync();
    }
}
