using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Gateway.API.Models
{
    /// <summary>
    /// Implementation of the <see cref="IGatewayErrorResponse"/> interface
    /// </summary>
    public class GatewayErrorResponse : IGatewayErrorResponse
    {
        /// <inheritdoc/>
        [Unrestricted("Error can contain arbitrary contents")]
        public string Error { get; set; }

        /// <inheritdoc/>
        [Unrestricted("ErrorCode can contain arbitrary contents")]
        public string ErrorCode { get; set; }

        /// <inheritdoc/>
        [Unrestricted("ErrorDescription can contain arbitrary contents")]
        public string ErrorDescription { get; set; }

        /// <inheritdoc/>
        [JsonPropertyName("errors")]
        public Dictionary<string, object> ErrorDetails { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public GatewayErrorResponse() { }

        /// <summary>
        /// Constructor that sets all the properties.
        /// </summary>
        /// <param name="error">Short description of the error.</param>
        /// <param name="errorCode">Code identifying the error as returned by the Central Gateway.</param>
        /// <param name="errorDescription">Long description of the error.</param>
        public GatewayErrorResponse(string error, string errorCode, string errorDescription)
        {
            // ErrorDetails is not set here and stays null unless it is assigned separately.
            Error = error;
            ErrorCode = errorCode;
            ErrorDescription = errorDescription;
        }
    }
}
