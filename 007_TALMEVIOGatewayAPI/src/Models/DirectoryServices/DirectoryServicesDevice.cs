using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.DirectoryServices
{
    /// <summary>
    /// A device object of the directory services.
    /// </summary>
    public class DirectoryServicesDevice
    {
        /// <summary>
        /// Name of the device
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Groups of the device; only filled when groups are requested.
        /// </summary>
        public List<DirectoryServicesGroup> Groups { get; set; }
    }
}
