using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.Client
{
    /// <summary>
    /// Object for updating the client resource on the server.
    /// </summary>
    public class ClientUpdateRequest
    {
        /// <summary>
        /// Whether the client is allowed to request new tokens.
        /// </summary>
        public bool? Enabled { get; set; }

        /// <summary>
        /// Redirect URIs for OAuth2 client flow
        /// </summary>
        public ICollection<string> RedirectUris { get; set; } = null;

        /// <summary>
        /// Redirect URIs for OAuth2 client logout
        /// </summary>
        public ICollection<string> PostLogoutRedirectUris { get; set; } = null;
    }
}
