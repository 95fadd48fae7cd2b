using TALMEVIO.Gateway.API.Models.Client;
using TALMEVIO.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Gateway.API.Client
{
    /// <summary>
    /// Extension methods that register clients with the Gateway.
    /// </summary>
    public static class GatewayClientRegistrationExtensions
    {
        /// <summary>
        /// Registers this PPM system service; the reply holds the client credentials of the system
        /// service and of the user service.
        /// </summary>
        public static Task<PpmRegistrationResponse?> RegisterPpmSystemServiceAsync(this IGatewayClient client, PpmRegistrationRequest request, CancellationToken cancellationToken = default)
        {
            return client.PostObjectAsync<PpmRegistrationRequest, PpmRegistrationResponse>(GatewayRoutes.PpmSystemService, request, null, cancellationToken);
        }
    }
}
