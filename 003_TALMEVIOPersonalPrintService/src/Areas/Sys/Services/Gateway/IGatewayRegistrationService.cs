using System.Net.NetworkInformation;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Models;
using System.Text.Json;
using TALMEVIO.PersonalPrint.Service.Models.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.Sys;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Registers this system service with the gateway, acquiring tokens first when none are stored.
/// </summary>
public interface IGatewayRegistrationService
{
    /// <summary>
    /// Attempt to register the service (if tokens aren't yet available,
    /// the client will acquire them via Gateway Service Entry Point
    /// and invoke the RegisterService endpoint.
    /// </summary>
    /// <param name="client">The client to register as a service</param>
    Task<SystemServiceRegistrationResult> RegisterServiceAsync(IGatewayClient client);
}
