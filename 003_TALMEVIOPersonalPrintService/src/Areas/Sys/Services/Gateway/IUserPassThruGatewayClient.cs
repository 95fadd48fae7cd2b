using TALMEVIO.Gateway.API.Client;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// A client for the Gateway API that passes on the access token of the user service making the
/// current request.
/// </summary>
public interface IUserPassThruGatewayClient : IGatewayClient
{
}
