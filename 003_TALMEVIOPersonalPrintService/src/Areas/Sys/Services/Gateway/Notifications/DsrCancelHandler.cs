/*
 * Handles "dsrCancel" Gateway notifications by cancelling the matching local Direct Secure Release
 * job. The server part of the job key is the host of the configured Gateway URL, read fresh for
 * each notification. That host, together with the notification's PersonalQ and GlobalId, forms the
 * ManagedJobId passed to the DSR service.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;

/// <inheritdoc />
internal class DsrCancelHandler(
    ISystemGatewayClient gatewayClient,
    IDsrInteractionService dsr,
    IOptionsMonitor<GeneralServiceConfig> serviceConfig,
    ILogger<DsrCancelHandler> logger) : AbstractGatewayNotificationHandler<DirectSecureReleaseCancelEvent>(gatewayClient, logger)
{
    private readonly IDsrInteractionService _dsr = dsr;
    private readonly IOptionsMonitor<GeneralServiceConfig> _serviceConfig = serviceConfig;

    /// <inheritdoc />
    public override string Type => "dsrCancel";

    /// <inheritdoc />
    protected override async Task ProcessNotificationAsync(string id, DirectSecureReleaseCancelEvent data)
    {
        var server = _serviceConfig.CurrentValue?.GatewayUrl?.Host;

        // The scope is opened before the server check, so even the missing-server error carries
        // personalQ, globalId and server.
        using var logScope = Logger.WithProperty("personalQ", data.PersonalQ)
            .WithProperty("globalId", data.GlobalId)
            .WithProperty("server", server)
            .BeginScope();

        // This is null when either the config or its GatewayUrl is absent, and no job id can be
        // built without it.
        if (string.IsNullOrEmpty(server))
        {
            Logger.LogError("Could not determine server name from DSR job canceled notification");
            return;
        }

        Logger.LogInformation("Received DSR job canceled notification");

        var jobId = new ManagedJobId(server, data.PersonalQ, data.GlobalId);

        // False means no local job matched the id, which is logged as a warning rather than
        // treated as a failure.
        if (await _dsr.CancelDirectSecureReleaseJobAsync(jobId))
        {
            Logger.LogInformation("Local DSR job cancelled successfully");
        }
        else
        {
            Logger.LogWarning("No matching local DSR job found for cancellation");
        }
    }
}
