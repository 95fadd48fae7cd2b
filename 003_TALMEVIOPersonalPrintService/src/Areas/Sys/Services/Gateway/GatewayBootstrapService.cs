using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Registers the system service with the Gateway without a signed-in user.
/// </summary>
internal class GatewayBootstrapService : IGatewayBootstrapService
{
    private readonly IGatewayRegistrationService _registrationService;
    private readonly IGatewayBootstrapClient _bootstrapClient;
    private readonly ILogger<GatewayBootstrapService> _logger;

    public GatewayBootstrapService(IGatewayRegistrationService registrationService,
                                   IGatewayBootstrapClient bootstrapClient,
                                   ILogger<GatewayBootstrapService> logger)
    {
        _registrationService = registrationService;
        _bootstrapClient = bootstrapClient;
        _logger = logger;
    }

    public async Task<SystemServiceRegistrationResult> AttemptBootstrapAsync(params GatewayBootstrapMethod[] methods)
    {
        foreach (var method in methods)
        {
            using var scope = _logger.WithProperty("bootstrapMethod", method).BeginScope();
            try
            {
                var result = method switch
                {
                    GatewayBootstrapMethod.Standard => await AttemptStandardBootstrapAsync(),
                    _ => null
                };

                if (result == null)
                {
                    _logger.LogDebug("Gateway bootstrap method not available");
                    continue;
                }

                if (result.Success)
                {
                    _logger.LogInformation("Gateway bootstrap succeeded");
                    return result;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Gateway bootstrap method failed");
            }
        }

        return new SystemServiceRegistrationResult { Success = false };
    }

    /// <summary>
    /// Registers with the bootstrap token from the bootstrap file; null when there is no file.
    /// </summary>
    private async Task<SystemServiceRegistrationResult?> AttemptStandardBootstrapAsync()
    {
        var path = PathHelper.GetSystemServiceBootstrapPath();
        var file = await GatewayBootstrapFile.ReadAsync(path);
        if (string.IsNullOrEmpty(file?.AccessToken))
        {
            _logger.WithProperty("path", path).LogInformation("No Gateway bootstrap token found");
            return null;
        }

        return await _registrationService.RegisterServiceAsync(_bootstrapClient);
    }
}
