using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.DirectoryServices
{
    /// <summary>
    /// A group object of the directory services.
    /// </summary>
    public class DirectoryServicesGroup
    {
        /// <summary>
        /// Name of the group
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Members of the group; only filled when members are requested.
        /// </summary>
        public List<DirectoryServicesUser> Members { get; set; }
    }
}
