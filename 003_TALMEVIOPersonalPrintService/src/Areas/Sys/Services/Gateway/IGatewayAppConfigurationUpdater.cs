/*
 * Declares one asynchronous call that yields the gateway application configuration.
 */
using System.Text.Json;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

public interface IGatewayAppConfigurationUpdater
{
    /// <summary>
    /// Both flags default to false, and the result is nullable, so callers must handle null.
    /// </summary>
    Task<GatewayApplicationConfiguration?> UpdateAppConfigAsync(bool ensureNotificationsRegistered = false, bool forceUpdate = false, CancellationToken cancellationToken = default);
}
