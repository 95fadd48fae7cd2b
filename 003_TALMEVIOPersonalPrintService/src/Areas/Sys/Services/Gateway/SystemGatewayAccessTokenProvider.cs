/*
 * Exposes the system service's gateway access token through both the gateway and the refreshable
 * token-provider interfaces. Each request, together with its forceRefresh flag, is passed
 * unchanged to ISystemServiceGatewayInteraction.GetAccessTokenAsync.
 */
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

internal class SystemGatewayAccessTokenProvider : IGatewayAccessTokenProvider, IRefreshableAccessTokenProvider
{
    private readonly ISystemServiceGatewayInteraction _gatewayInteraction;
    
    public SystemGatewayAccessTokenProvider(ISystemServiceGatewayInteraction gatewayInteraction)
    {
        _gatewayInteraction = gatewayInteraction;
    }
    
    public async Task<string?> GetAccessTokenAsync(bool forceRefresh)
    {
        var token = await _gatewayInteraction.GetAccessTokenAsync(forceRefresh);
        return token;
    }
}
