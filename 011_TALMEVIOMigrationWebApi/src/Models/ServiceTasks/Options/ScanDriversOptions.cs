using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    /// <summary>
    /// Options for scanning print drivers from Windows print servers.
    /// </summary>
    public class ScanDriversOptions : IServiceTaskOptions
    {
        /// <summary>
        /// Gets or sets the list of server identifiers to scan for drivers.
        /// </summary>
        public ICollection<long> Servers { get; set; } = new List<long>();
    }
}
