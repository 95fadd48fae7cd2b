namespace TALMEVIO.Gateway.API.Models.AppIntegrations
{
    /// <summary>
    /// A user's registration with an app integration.
    /// </summary>
    public class AppIntegrationUser
    {
        /// <summary>
        /// The app id or gateway alias.
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// The user at the app.
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// Whether the user is registered with the app.
        /// </summary>
        public bool IsRegistered { get; set; }
    }
}
