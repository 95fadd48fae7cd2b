using TALMEVIO.Gateway.API.Client;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// A client for the Gateway API authenticated with the bootstrap token, used only to register the
/// system service.
/// </summary>
public interface IGatewayBootstrapClient : IGatewayClient
{
}
