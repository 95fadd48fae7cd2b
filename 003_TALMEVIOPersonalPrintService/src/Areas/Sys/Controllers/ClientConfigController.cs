using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Models.Gateway;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

/// <summary>
/// Handles requests for user client configuration.
/// </summary>
[Area("system")]
[Route("api/[area]/[controller]")]
[Authorize(Policy = "defaultPolicy")]
[ApiController]
public class ClientConfigController : Controller
{
    private readonly IGatewayClientConfigProvider _configProvider;
    private readonly ISystemServiceGatewayInteraction _gatewayInteraction;
    private readonly ILogger<ClientConfigController> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="ClientConfigController"/> class.
    /// </summary>
    /// <param name="configProvider">Provider for client configuration.</param>
    /// <param name="gatewayInteraction">Interaction service for Gateway.</param>
    /// <param name="logger">Logger for the controller.</param>
    public ClientConfigController(IGatewayClientConfigProvider configProvider, ISystemServiceGatewayInteraction gatewayInteraction, ILogger<ClientConfigController> logger)
    {
        // Missing dependencies fail when the controller is built, not on the first request.
        _configProvider = configProvider ?? throw new ArgumentNullException(nameof(configProvider));
        _gatewayInteraction = gatewayInteraction ?? throw new ArgumentNullException(nameof(gatewayInteraction));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>
    /// Gets the client configuration.
    /// </summary>
    /// <returns>The client configuration.</returns>
    [HttpGet]
    public async Task<ClientConfig> GetAsync()
    {
        // This is awaited before reading the configuration. Its outcome is not checked here, so
        // the read always follows.
        await _gatewayInteraction.EnsureValidAsync();

        var config = await _configProvider.GetClientConfigAsync();
        // A missing or invalid configuration is answered with a default ClientConfig and a success
        // status, not an error.
        if (config != null && config.IsValid())
        {
            return config.UserClientConfig;
        }

        _logger.LogWarning("Replying with empty client configuration");
        return new ClientConfig();
    }
}
