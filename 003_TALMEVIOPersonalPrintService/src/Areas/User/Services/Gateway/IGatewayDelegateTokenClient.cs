/*
 * Exchanges an existing access token, together with a client id and secret, for a new gateway
 * token returned as an IdentityModel TokenResponse.
 */
using TALMEVIO.PersonalPrint.Service.Security;
using System.Threading.Tasks;
using IdentityModel.Client;
using System.Net.Http;
using Microsoft.Extensions.Logging;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public interface IGatewayDelegateTokenClient
{
    Task<TokenResponse> GetNewTokenAsync(string clientId, string clientSecret, string accessToken);
}
