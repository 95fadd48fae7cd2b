namespace TALMEVIO.Migration.WebApi.Models
{
    /// <summary>
    /// Response model carrying the service version string.
    /// </summary>
    public class ServiceDetails
    {
        /// <summary>
        /// The version of the service.
        /// </summary>
        /// <remarks>
        /// This is the ENGINEERING version of the service.  This differs from the VPS software version.
        /// </remarks>
        public string ServiceVersion { get; set; }
    }
}
