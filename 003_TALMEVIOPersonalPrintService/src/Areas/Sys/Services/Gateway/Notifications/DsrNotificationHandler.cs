/*
 * Handles a secure print job release event for one notification id. A missing server name is
 * filled in from the configured gateway URL host, and the id and event are then passed to the DSR
 * interaction service. A failure at either step is logged and not thrown.
 */
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

internal class DsrNotificationHandler : AbstractGatewayNotificationHandler<SecurePrintJobReleaseEvent>
{
    private readonly IDsrInteractionService _dsrInteractionService;
    private readonly IOptionsMonitor<GeneralServiceConfig> _serviceConfig;
    
    public DsrNotificationHandler(ISystemGatewayClient gatewayClient, 
        ILogger<DsrNotificationHandler> logger,
        IDsrInteractionService dsrInteractionService,
        IOptionsMonitor<GeneralServiceConfig> serviceConfig) : base(gatewayClient, logger)
    {
        _dsrInteractionService = dsrInteractionService;
        _serviceConfig = serviceConfig;
    }

    public override string Type => "dsr";
    
    protected override async Task ProcessNotificationAsync(string id, SecurePrintJobReleaseEvent data)
    {
        // ??= keeps a server name the event already carries, so the gateway URL host is used only
        // when it is null. If the config or the URL is null, the server stays null and the check
        // below stops processing.
        data.Server ??= _serviceConfig.CurrentValue?.GatewayUrl?.Host;
        if (string.IsNullOrEmpty(data.Server))
        {
            Logger.LogError("Could not determine server name from DSR job release notification");
            return;
        }

        // Exceptions from the DSR service are logged and swallowed, so this method completes
        // normally even when the release fails.
        try
        {
            await _dsrInteractionService.ProcessReleaseRequestAsync(id, data);
        }
        catch (Exception e)
        {
            Logger.LogError(e, "Failed to process DSR job release notification from TALMEVIO/Gateway");
        }
    }
}
