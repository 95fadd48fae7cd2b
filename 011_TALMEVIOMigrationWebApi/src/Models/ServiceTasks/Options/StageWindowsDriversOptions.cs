using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    /// <summary>
    /// Either the id lists or WindowsDriverFilter must name the drivers to stage.
    /// </summary>
    public class StageWindowsDriversOptions : IServiceTaskOptions
    {
        /// <summary>
        /// Gets or sets the Windows driver IDs to stage to the VPSX/staging database.  If this entry is not specified, the <see cref="WindowsDriverFilter"/> property will be used.
        /// </summary>
        public ICollection<long> WindowsDriverIds { get; set; }

        /// <summary>
        /// Gets or sets the Windows driver config IDs to stage to the VPSX/staging database. If this entry is not specified, the <see cref="WindowsDriverFilter"/> property will be used.
        /// </summary>
        public ICollection<long> WindowsDriverConfigIds { get; set; }

        /// <summary>
        /// Gets or sets the driver filter to get the Windows Driver entities to stage.  If this property is null, then the <see cref="WindowsDriverIds"/> and <see cref="WindowsDriverConfigIds"/> list must have at least one entry. See that property for more information.
        /// </summary>
        public WindowsDriverFilter WindowsDriverFilter { get; set; }

        /// <summary>
        /// Gets or sets the creation options that define things like how staged VPSX print driver objects are named and what sequences are used, as well as the nodes
        /// to create them on in the VPSX system.
        /// </summary>
        public StagedWindowsDriverCreationOptions CreationOptions { get; set; }
    }
}
