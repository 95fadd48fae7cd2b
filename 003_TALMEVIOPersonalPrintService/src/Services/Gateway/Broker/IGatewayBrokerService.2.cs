using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Gateway.Broker
{
    /// <summary>
    /// Registers this service as a gateway broker and checks the registration status.
    /// </summary>
    public interface IGatewayBrokerService
    {
        /// <summary>
        /// Registration may stay Pending until approved; use CheckBrokerStatusAsync to follow it
        /// up.
        /// </summary>
        Task<BrokerRegistrationResponse> RegisterAsBrokerAsync(CancellationToken cancellationToken);
        Task<BrokerRegistrationResponse> CheckBrokerStatusAsync(CancellationToken cancellationToken);
    }
}
