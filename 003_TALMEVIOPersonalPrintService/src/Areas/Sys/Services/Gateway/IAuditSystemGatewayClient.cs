using TALMEVIO.Gateway.API.Client;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// A client for the Gateway (Sys) API used for audit uploads, with its own retry policy.
/// </summary>
public interface IAuditSystemGatewayClient : IGatewayClient
{
}
