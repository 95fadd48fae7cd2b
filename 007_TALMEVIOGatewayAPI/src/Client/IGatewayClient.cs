using TALMEVIO.Http;

namespace TALMEVIO.Gateway.API.Client
{
    /// <summary>
    /// A client of the Gateway REST API. The calls themselves are the GatewayClient*Extensions
    /// methods on this interface.
    /// </summary>
    public interface IGatewayClient : IJsonWebServiceClient
    {
    }
}
