using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.Client
{
    /// <summary>
    /// Enumeration of possible paired client types.
    /// </summary>

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ClientType
    {
        /// <summary>
        /// clientType was supplied
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// A VPSX paired client.
        /// </summary>
        Vpsx = 1,

        /// <summary>
        /// A PPM HTTP user service client.
        /// </summary>
        PpmUser = 2,

        /// <summary>
        /// A PPM HTTP system service client.
        /// </summary>
        PpmSystem = 3,

        /// <summary>
        /// A MFP Secure service client.
        /// </summary>
        MfpSecure = 4,

        /// <summary>
        /// A custom app to machine oauth2 client
        /// </summary>
        CustomAppM2M = 5,

        /// <summary>
        /// A custom app user client
        /// </summary>
        CustomAppUser = 6,

        /// <summary>
        /// MFP device client
        /// </summary>
        MfpDevice = 7
    }
}
