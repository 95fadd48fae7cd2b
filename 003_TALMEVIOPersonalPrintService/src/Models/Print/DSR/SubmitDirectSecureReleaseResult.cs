namespace TALMEVIO.PersonalPrint.Service.Models.Print.DSR
{
    /// <summary>
    /// Outcome of submitting a job for direct secure release; <see cref="Error"/> is null on success.
    /// </summary>
    public class SubmitDirectSecureReleaseResult
    {
        public SubmitDirectSecureReleaseError? Error { get; set; }

        public string? ErrorMessage { get; set; }

        /// <summary>
        /// True when the failure came from the Gateway rather than from this machine.
        /// </summary>
        public bool? IsGatewayError { get; set; }

        public static SubmitDirectSecureReleaseResult Success() => new();

        public static SubmitDirectSecureReleaseResult Fail(SubmitDirectSecureReleaseError error, string message, bool isGatewayError = false) =>
            new()
            {
                Error = error,
                ErrorMessage = message,
                IsGatewayError = isGatewayError
            };
    }
}
