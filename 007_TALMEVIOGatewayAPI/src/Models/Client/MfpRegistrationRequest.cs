using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.Client
{
    /// <summary>
    /// Represents the request a printer client sends to register itself as an MFP client
    /// </summary>
    public class MfpRegistrationRequest
    {
        /// <summary>
        /// OAuth Redirect URIs
        /// </summary>
        public ICollection<string> RedirectUris { get; set; } = null;

        /// <summary>
        /// OAuth Post Logout Redirect URIs
        /// </summary>
        public ICollection<string> PostLogoutRedirectUris { get; set; } = null;

        /// <summary>
        /// Whether the Client should use a device flow for authentication.
        /// </summary>
        public bool UseDeviceFlow { get; set; } = false;

    }
}
