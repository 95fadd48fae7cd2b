namespace TALMEVIO.Gateway.API.Models.AppIntegrations
{
    /// <summary>
    /// An app integration together with the current user's registration with it.
    /// </summary>
    public class AppIntegrationUserSettings
    {
        /// <summary>
        /// The app integration.
        /// </summary>
        public AppIntegration App { get; set; }

        /// <summary>
        /// The current user's registration.
        /// </summary>
        public AppIntegrationUser User { get; set; }
    }
}
