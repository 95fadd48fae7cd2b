using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    /// <summary>
    /// Either NetworkPrinterIds or NetworkPrinterFilter must supply the printers; Windows printers
    /// are staged only when their ids are given.
    /// </summary>
    public class StagePrintersOptions : IServiceTaskOptions
    {
        /// <summary>
        /// Gets or sets the network printer IDs to stage to the VPSX/staging database.  If this entry is not specified, the <see cref="NetworkPrinterFilter"/> property will be used.
        /// </summary>
        public ICollection<long> NetworkPrinterIds { get; set; }

        /// <summary>
        /// Gets or sets the Windows Printer IDs to stage into the database. Leave this blank to avoid staging Windows Printers and only stage network printers.
        /// </summary>
        public ICollection<long> WindowsPrinterIds { get; set; }

        /// <summary>
        /// Gets or sets the network printer filter to get the network printer entities to stage.  If this property is null, then the <see cref="NetworkPrinterIds"/> list must have at least one entry. See that property for more information.
        /// </summary>
        public NetworkPrinterFilter NetworkPrinterFilter { get; set; }

        /// <summary>
        /// Gets or sets the creation options that define things like how staged VPSX printer objects are named and what sequences are used, as well as the protocols
        /// and ports (optionally) to use and which nodes to create them on in the VPSX system.
        /// </summary>
        public StagedPrinterCreationOptions CreationOptions { get; set; }

        /// <summary>
        /// Gets or sets the mode to use when resolving Windows printer properties and attributes for each printer staged.  This is an optional property, and if not specified
        /// the setting from the staging system configuration is used (if supported).
        /// </summary>
        public StagedPrinterWindowsPrinterMode WindowsPrinterMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically stage any drivers that are referenced by the printers being staged.  The default value is true.
        /// </summary>
        public bool AutoStageReferencedDrivers { get; set; } = true;
    }
}
