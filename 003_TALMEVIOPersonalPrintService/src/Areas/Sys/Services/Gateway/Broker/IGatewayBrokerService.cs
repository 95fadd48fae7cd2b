/*
 * Declares one cancellable asynchronous call that returns a PpmBroker model from the gateway
 * remote models.
 */
using TALMEVIO.Gateway.API.Models.Remote;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Broker;

public interface IGatewayBrokerService
{
    Task<PpmBroker> CheckBrokerStatusAsync(CancellationToken cancellationToken);
}
