/*
 * Uses a gateway discovery document for Windows authentication. One call tests it, and the other
 * obtains an SSO token for a client id, secret and requested scopes.
 */
using IdentityModel.Client;
using System.Collections.Generic;
using System.Threading.Tasks;
using IdentityModel.Client;
using Serilog;
using System.Net.Http;
using Microsoft.Extensions.Logging;
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
public interface IGatewayWindowsAuthClient
{
    Task TestWindowsAuthAsync(DiscoveryDocumentResponse disco);
    Task<TokenResponse> GetSsoTokenAsync(DiscoveryDocumentResponse disco, string clientId, string clientSecret, IEnumerable<string> scopesToRequest);
}
