namespace TALMEVIO.PersonalPrint.Service.Services.Gateway.Broker
{
    #region Using Directives

    using System.Text.Json.Serialization;

    #endregion

    /// <summary>
    /// Encapsulate the Gateway communication relating to the broker.
    /// </summary>
    public interface IGatewayBrokerService
    {
        /// <summary>
        /// Register as a broker on the Gateway.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A <see cref="BrokerRegistrationResponse"/> instance.</returns>
        Task<BrokerRegistrationResponse> RegisterAsBrokerAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Check the registration status of the broker.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A <see cref="BrokerRegistrationResponse"/> instance.</returns>
        Task<BrokerRegistrationResponse> CheckBrokerStatusAsync(CancellationToken cancellationToken);
    }

    /// <summary>
    /// Encapsulate a broker registration status.
    /// </summary>
    /// <remarks>
    /// This differs from the Gateway side broker registration status in that it combines Approved and Rejected status intro
    /// a single result.
    /// </remarks>
    public class BrokerRegistrationResponse
    {
        /// <summary>
        /// Get the details of the registration.
        /// </summary>
        [JsonInclude]
        public BrokerRegistrationStatus Status { get; init; } = BrokerRegistrationStatus.Unknown;

        /// <summary>
        /// Get the reason for the broker review, or registration failure.
        /// </summary>
        [JsonInclude]
        public string? Reason { get; init; }

        /// <summary>
        /// Get the reviewer e-mail.
        /// </summary>
        [JsonInclude]
        public string? Reviewer { get; init; }

        /// <summary>
        /// Get the network domain.
        /// </summary>
        [JsonInclude]
        public string? Network { get; init; }

        /// <summary>
        /// Get the review-date.
        /// </summary>
        [JsonInclude]
        public DateTime? ReviewedAt { get; init; }
    }
}
