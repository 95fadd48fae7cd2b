using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Provides the base URI of the configured Gateway.
/// </summary>
public interface IGatewayUrlProvider : IServiceUriProvider
{
}
