using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// Adapts the user's gateway interaction to the token provider interfaces, so every gateway token
/// the user service sends comes from the signed-in user.
/// </summary>
internal class UserGatewayAccessTokenProvider : IGatewayAccessTokenProvider, IRefreshableAccessTokenProvider
{
    private readonly IUserServiceGatewayInteraction _gatewayInteraction;

    public UserGatewayAccessTokenProvider(IUserServiceGatewayInteraction gatewayInteraction)
    {
        _gatewayInteraction = gatewayInteraction;
    }

    public async Task<string> GetAccessTokenAsync(bool forceRefresh)
    {
        // No login prompt here: a request in flight never opens the sign-in UI.
        return await _gatewayInteraction.GetAccessTokenAsync(forceRefresh);
    }
}
