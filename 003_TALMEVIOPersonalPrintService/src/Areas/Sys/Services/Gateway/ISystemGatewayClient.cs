using TALMEVIO.Gateway.API.Client;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// A client for the Gateway (Sys) API, authenticated with the system service's own access token.
/// </summary>
public interface ISystemGatewayClient : IGatewayClient
{
}
