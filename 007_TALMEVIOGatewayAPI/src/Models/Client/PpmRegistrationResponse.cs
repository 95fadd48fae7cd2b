namespace TALMEVIO.Gateway.API.Models.Client
{
    /// <summary>
    /// Represents the response a PPM system service receives from registering itself
    /// </summary>
    public class PpmRegistrationResponse
    {
        /// <summary>
        /// Client credentials of the system service
        /// </summary>
        public ClientRegistrationResponse SystemClientConfig { get; set; }

        /// <summary>
        /// Client credentials of the user service
        /// </summary>
        public ClientRegistrationResponse UserClientConfig { get; set; }
    }
}
