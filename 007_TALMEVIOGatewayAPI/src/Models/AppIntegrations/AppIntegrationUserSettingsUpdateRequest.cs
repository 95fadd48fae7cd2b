using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.AppIntegrations
{
    /// <summary>
    /// Registers the current user with an app integration.
    /// </summary>
    public class AppIntegrationUserSettingsUpdateRequest
    {
        /// <summary>
        /// The (refresh) token the gateway uses to act for the user at the app.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Scopes granted with the token.
        /// </summary>
        public IEnumerable<string> Scopes { get; set; }
    }
}
