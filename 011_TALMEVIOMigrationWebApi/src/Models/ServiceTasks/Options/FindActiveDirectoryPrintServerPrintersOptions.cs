using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    /// <summary>
    /// Domains starts empty rather than null, so callers can add to it at once.
    /// </summary>
    public class FindActiveDirectoryPrintServerPrintersOptions : IServiceTaskOptions
    {
        /// <summary>
        /// Gets or sets the domains to scan for computers.
        /// </summary>
        public ICollection<string> Domains { get; set; } = new List<string>();
    }
}
