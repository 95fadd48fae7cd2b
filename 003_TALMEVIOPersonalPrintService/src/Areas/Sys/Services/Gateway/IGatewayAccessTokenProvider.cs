using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Provides (and on request refreshes) an access token for Gateway API calls.
/// </summary>
public interface IGatewayAccessTokenProvider : IRefreshableAccessTokenProvider
{
}
