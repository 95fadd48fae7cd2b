namespace TALMEVIO.PersonalPrint.Service.Security
{
    /// <summary>
    /// The outcome of one login id lookup. An empty result (no login id) is a failure.
    /// </summary>
    public class LoginIdResult
    {
        public string? LoginId { get; set; }

        /// <summary>
        /// The configured method that produced this result; set by the provider.
        /// </summary>
        public LoginIdMethod? Method { get; set; }

        /// <summary>
        /// The user dismissed the login prompt.
        /// </summary>
        public bool IsCanceled { get; set; }

        /// <summary>
        /// A second attempt with isRetry set may succeed (for example by prompting).
        /// </summary>
        public bool CanRetry { get; set; }

        /// <summary>
        /// Job variables taken from the user's claims, if any.
        /// </summary>
        public Dictionary<string, string>? Variables { get; set; }

        public bool IsSuccess => !string.IsNullOrEmpty(LoginId);
    }
}
