using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.AppIntegrations
{
    /// <summary>
    /// An app integration defined on the gateway. Types with settings of their own are subclasses
    /// (see <see cref="AzureIntegration"/>), picked by <see cref="AppType"/> when read.
    /// </summary>
    public class AppIntegration
    {
        /// <summary>
        /// The app id or gateway alias.
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// Display name of the app.
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// Integration type.
        /// </summary>
        public AppIntegrationType AppType { get; set; }

        /// <summary>
        /// Scopes the app asks the user for.
        /// </summary>
        public IEnumerable<string> Scopes { get; set; }
    }
}
