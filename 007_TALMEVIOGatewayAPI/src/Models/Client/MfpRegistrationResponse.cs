using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.Client
{
    /// <summary>
    /// Represents the response the WCF client will receive from registering the device
    /// </summary>
    public class MfpRegistrationResponse
    {
        /// <summary>
        /// This MFP's unique ClientSecret.
        /// </summary>
        [Required]
        public string ClientSecret { get; set; }

        /// <summary>
        /// The friendly name of this client.
        /// </summary>
        [Required]
        public string PrinterName { get; set; }

        /// <summary>
        /// The url for this MFP to communicate with PPM and other resources on.
        /// </summary>
        [Required]
        public Uri MfpProxyUrl { get; set; }

        /// <summary>
        /// The reference url for this device.
        /// </summary>
        [Required]
        public Uri MfpShortProxyUrl { get; set; }

        /// <summary>
        /// The reference token by which the client will be known.
        /// </summary>
        [Required]
        public string ReferenceToken { get; set; }

        /// <summary>
        /// OAuth Grant type
        /// </summary>
        public ICollection<string> GrantTypes { get; } = new HashSet<string>();

        /// <summary>
        /// OAuth Scopes
        /// </summary>
        public ICollection<string> Scopes { get; } = new HashSet<string>();

        /// <summary>
        /// OAuth Redirect URIs
        /// </summary>
        public ICollection<string> RedirectUris { get; } = new HashSet<string>();

        /// <summary>
        /// OAuth Post Logout Redirect URIs
        /// </summary>
        public ICollection<string> PostLogoutRedirectUris { get; } = new HashSet<string>();
    }
}
