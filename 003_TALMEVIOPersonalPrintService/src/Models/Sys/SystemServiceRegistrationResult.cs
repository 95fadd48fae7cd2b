namespace TALMEVIO.PersonalPrint.Service.Models.Sys
{
    /// <summary>
    /// Outcome of registering the system service with the Gateway: its client credentials.
    /// </summary>
    public class SystemServiceRegistrationResult
    {
        public bool Success { get; set; }

        public string? ClientId { get; set; }

        public string? ClientSecret { get; set; }

        /// <summary>
        /// True when the registration succeeded and returned client credentials.
        /// </summary>
        public bool IsValid() => Success && !string.IsNullOrEmpty(ClientId) && !string.IsNullOrEmpty(ClientSecret);
    }
}
