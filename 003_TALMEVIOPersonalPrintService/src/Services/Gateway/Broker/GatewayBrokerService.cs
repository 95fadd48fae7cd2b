/*
 * Reports and requests this device's broker registration with the Gateway, turning the remote
 * PpmBroker flags into a single BrokerRegistrationResponse. Status checks go through the system
 * service over IPC, while registration posts directly through the Gateway client. Both return a
 * default response, whose Status is Unknown, when the Gateway is disabled. TranslateStatus is the
 * shared mapping from the pending and approved flags to Pending, Approved or Rejected.
 */
namespace TALMEVIO.PersonalPrint.Service.Services.Gateway.Broker
{
    #region Using Directives

    using Areas.User.IPC;
    using Areas.User.Services.Gateway;
    using TALMEVIO.Gateway.API.Client;
    using TALMEVIO.Gateway.API.Models.Remote;
    using TALMEVIO.Http;
    using TALMEVIO.Logging.Structured;
    using Microsoft.Extensions.Logging;

    #endregion

    /// <summary>
    /// Encapsulate the Gateway communication relating to the broker.
    /// </summary>
    internal class GatewayBrokerService : IGatewayBrokerService
    {
        #region Private Members

        /// <summary>
        /// The Gateway interaction service.
        /// </summary>
        private readonly IUserServiceGatewayInteraction _gatewayInteraction;

        /// <summary>
        /// The Gateway client.
        /// </summary>
        private readonly IGatewayClient _gatewayClient;

        /// <summary>
        /// Perform requests to remote service functionality.
        /// </summary>
        private readonly ISystemServiceIpc _systemServiceIpc;

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ILogger<GatewayBrokerService> _logger;

        #endregion

        #region Constructors

        /// <inheritdoc />
        /// <summary>
        /// Construct an instance of the <see cref="GatewayBrokerService"/> type.
        /// </summary>
        /// <param name="gatewayInteraction">The user service Gateway interaction.</param>
        /// <param name="gatewayClient">The Gateway client.</param>
        /// <param name="systemServiceIpc">The system service IPC.</param>
        /// <param name="logger">The logger.</param>
        public GatewayBrokerService(IUserServiceGatewayInteraction gatewayInteraction, IGatewayClient gatewayClient, ISystemServiceIpc systemServiceIpc, ILogger<GatewayBrokerService> logger)
        {
            _gatewayInteraction = gatewayInteraction;
            _gatewayClient = gatewayClient;
            _systemServiceIpc = systemServiceIpc;
            _logger = logger;
        }

        #endregion

        #region IGatewayBrokerService

        /// <inheritdoc />
        public async Task<BrokerRegistrationResponse> CheckBrokerStatusAsync(CancellationToken cancellationToken)
        {
            // Map approval/rejected to a single return type
            if (!_gatewayInteraction.IsGatewayEnabled())
            {
                // With the Gateway disabled, the default response carries Status Unknown and no
                // other details.
                return new BrokerRegistrationResponse();
            }

            var status = await _systemServiceIpc.GetBrokerStatusAsync(cancellationToken);
            // A null status and a missing device id both mean no registration exists yet; past
            // this check status is non-null.
            if (string.IsNullOrEmpty(status?.DeviceId))
            {
                _logger.LogInformation("Not yet registered as a broker");
                // None separates a device that has never registered from Unknown, which means the
                // Gateway is off or registration failed.
                return new BrokerRegistrationResponse
                {
                    Status = BrokerRegistrationStatus.None
                };
            }

            // Only the two flags are logged, not the reason, reviewer or network.
            _logger
                .WithProperty("isPending", status.IsPending)
                .WithProperty("isApproved", status.IsApproved)
                .LogInformation("Received broker status");
            // Only this path copies reviewer, review time and network; the registration path
            // returns status and reason alone.
            return new BrokerRegistrationResponse
            {
                Status = TranslateStatus(status),
                Reason = status.Reason,
                Reviewer = status.Reviewer,
                ReviewedAt = status.ReviewedAt,
                Network = status.Network
            };
        }

        /// <inheritdoc />
        public async Task<BrokerRegistrationResponse> RegisterAsBrokerAsync(CancellationToken cancellationToken)
        {
            if (!_gatewayInteraction.IsGatewayEnabled())
            {
                // This is the same disabled-Gateway result as the status check: Status Unknown.
                return new BrokerRegistrationResponse();
            }

            _logger.LogInformation("Registering as broker with the Gateway");
            try
            {
                // The register call posts no body and reads the reply as PpmBroker, the same shape
                // the status check receives over IPC.
                var status = await _gatewayClient.PostObjectAsync<PpmBroker>(
                    "/api/admin/client/ppm/broker/register",
                    cancellationToken: cancellationToken);
                _logger
                    .WithProperty("isPending", status.IsPending)
                    .WithProperty("isApproved", status.IsApproved)
                    .LogInformation("Received broker status");
                return new BrokerRegistrationResponse
                {
                    Status = TranslateStatus(status),
                    Reason = status.Reason
                };
            }
            catch (Exception e)
            {
                // Any exception, including cancellation through the token, is logged here and ends
                // in the Unknown default below instead of reaching the caller.
                _logger.LogError(e, "Failed to register as broker");
            }

            return new BrokerRegistrationResponse();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Translate the approval/rejection status to a <see cref="BrokerRegistrationStatus"/> value.
        /// </summary>
        /// <param name="status">The broker status.</param>
        /// <returns>A <see cref="BrokerRegistrationStatus"/> value.</returns>
        private static BrokerRegistrationStatus TranslateStatus(PpmBroker status)
        {
            // Pending is tested first, so a status flagged both pending and approved maps to
            // Pending. With neither flag set the result is Rejected: IsPending false and
            // IsApproved false gives Rejected.
            if (status.IsPending) return BrokerRegistrationStatus.Pending;
            if (status.IsApproved) return BrokerRegistrationStatus.Approved;
            return BrokerRegistrationStatus.Rejected;
        }

        #endregion
    }
}
