namespace TALMEVIO.PersonalPrint.Service.Models.Sys
{
    /// <summary>
    /// Answer of GET api/system/status.
    /// </summary>
    public class SystemServiceStatus
    {
        public bool Running { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// The caller as the system service authenticated it, if at all.
        /// </summary>
        public string? User { get; set; }

        public string? AuthenticationType { get; set; }
    }
}
