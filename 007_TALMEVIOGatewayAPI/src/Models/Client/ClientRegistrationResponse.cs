using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.Client
{
    /// <summary>
    /// Represents the response the WCF client will receive from registering the device
    /// </summary>
    public class ClientRegistrationResponse
    {
        /// <summary>
        /// OAuth ClientId
        /// </summary>
        [Required]
        public string ClientId { get; set; }

        /// <summary>
        /// OAuth ClientSecret
        /// </summary>
        [Required]
        public string ClientSecret { get; set; } = "";

        /// <summary>
        /// ClientUri to query for details about the client credentials
        /// </summary>
        public string ClientUri { get; set; }

        /// <summary>
        /// OAuth Grant type
        /// </summary>
        public ICollection<string> GrantTypes { get; set; } = null;

        /// <summary>
        /// OAuth Scopes
        /// </summary>
        public ICollection<string> Scopes { get; set; } = null;

        /// <summary>
        /// OAuth Redirect URIs
        /// </summary>
        public ICollection<string> RedirectUris { get; set; } = null;

        /// <summary>
        /// OAuth Post Logout Redirect URIs
        /// </summary>
        public ICollection<string> PostLogoutRedirectUris { get; set; } = null;
    }
}
