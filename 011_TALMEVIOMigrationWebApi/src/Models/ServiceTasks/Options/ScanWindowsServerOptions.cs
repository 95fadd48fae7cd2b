using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    /// <summary>
    /// Defines options that define how Windows servers are scanned for information about printers and printer creation.
    /// </summary>
    public class ScanWindowsServerOptions : IServiceTaskOptions
    {
        /// <summary>
        /// Gets or sets the server IDs to target.  Ensure all items in the list are Windows servers with a print server type.
        /// </summary>
        public ICollection<long> Servers { get; set; } = new List<long>();
    }
}
