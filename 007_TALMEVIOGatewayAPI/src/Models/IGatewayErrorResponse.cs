using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models
{
    /// <summary>
    /// Interface exposing error response fields.
    /// </summary>
    public interface IGatewayErrorResponse
    {
        /// <summary>
        /// Reason for error
        /// </summary>
        string Error { get; set; }

        /// <summary>
        /// Error code
        /// </summary>
        string ErrorCode { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        string ErrorDescription { get; set; }
    }

    /// <summary>
    /// Interface exposing gateway response fields.
    /// </summary>
    public interface IGatewayResponse
    {
        /// <summary>
        /// URI of the gateway profile endpoint.
        /// </summary>
        string Href { get; set; }
    }
}
