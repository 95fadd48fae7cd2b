/*
 * Reports whether the gateway is reachable as a bool, with an optional CancellationToken.
 */
using TALMEVIO.PersonalPrint.Service.Http;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public interface IGatewayStatusService
{
    Task<bool> IsGatewayAvailableAsync(CancellationToken cancellationToken = default);
}
