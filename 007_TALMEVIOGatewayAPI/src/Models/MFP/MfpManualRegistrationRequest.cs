namespace TALMEVIO.Gateway.API.Models.MFP
{
    /// <summary>
    /// Registers an MFP by hand with the code shown on the device
    /// </summary>
    public class MfpManualRegistrationRequest
    {
        /// <summary>
        /// Registration code shown on the device
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Unique id of the device
        /// </summary>
        public string DeviceUniqueId { get; set; }

        /// <summary>
        /// Whether the client should use a device flow for authentication.
        /// </summary>
        public bool UseDeviceFlow { get; set; }
    }
}
