using System.Net.Http;
using TALMEVIO.Http;

namespace TALMEVIO.Gateway.API.Client
{
    /// <summary>
    /// Sends Gateway API requests relative to the service URI of the given provider.
    /// </summary>
    public class GatewayClient : JsonWebServiceClient, IGatewayClient
    {
        public GatewayClient(HttpClient httpClient, IServiceUriProvider serviceUriProvider, IJsonObjectSerializer jsonObjectSerializer)
            : base(httpClient, serviceUriProvider, jsonObjectSerializer)
        {
        }
    }
}
