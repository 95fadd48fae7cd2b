using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    /// <summary>
    /// Options for a service task that discovers Windows servers from Active Directory.
    /// </summary>
    public class ScanActiveDirectoryPrintersOptions : IServiceTaskOptions
    {
        /// <summary>
        /// Gets or sets the domains to scan for computers.
        /// </summary>
        public ICollection<string> Domains { get; set; }
    }
}
