namespace TALMEVIO.Gateway.API.Models.Client
{
    /// <summary>
    /// Represents the request a PPM system service sends to register itself with the Gateway
    /// </summary>
    public class PpmRegistrationRequest
    {
        /// <summary>
        /// Name of the machine
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Directory distinguished name of the machine
        /// </summary>
        public string DistinguishedName { get; set; }

        /// <summary>
        /// DNS host name of the machine
        /// </summary>
        public string DnsHostName { get; set; }

        /// <summary>
        /// Local IP address of the machine
        /// </summary>
        public string LocalIpAddress { get; set; }

        /// <summary>
        /// Version of the PPM software
        /// </summary>
        public string SoftwareVersion { get; set; }

        /// <summary>
        /// Operating system description
        /// </summary>
        public string OperatingSystem { get; set; }
    }
}
