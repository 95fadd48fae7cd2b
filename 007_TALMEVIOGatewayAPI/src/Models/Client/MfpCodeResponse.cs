using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Gateway.API.Models.Client
{
    /// <summary>
    /// Represents the response the printer client will receive from registering this printer for PPM limits
    /// </summary>
    public class MfpCodeResponse
    {
        /// <summary>
        /// The one time code for this device to call the server with to register the client via the MFP
        /// </summary>
        [Required]
        public string Id { get; set; }

        /// <summary>
        /// The value of the code for the Id.
        /// </summary>
        [Required]
        public string Code { get; set; }
    }
}
