using TALMEVIO.Migration.WebApi.Models.Deployment;
using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    /// <summary>
    /// A null Drivers list means every driver in the VPSX database is uploaded.
    /// </summary>
    public class UploadDriversToVpsxOptions : IServiceTaskOptions
    {
        /// <summary>
        /// Gets or sets the list of drivers to upload to the system.  If this property is not specified, then all drivers in the VPSX database are
        /// uploaded to the filer (this can include hundreds of drivers).
        /// </summary>
        public ICollection<StagedWindowsDriver> Drivers { get; set; }
    }
}
