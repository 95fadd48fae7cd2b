using TALMEVIO.Migration.WebApi.Models.Deployment;

namespace TALMEVIO.Migration.WebApi.Models.Inventory.Configuration
{
  /// <summary>
  /// Stores information to tell the upgrade utility which VPSX printer maps to the existing local Windows printers.
  /// </summary>
  public class PrinterUpgradeInformation
  {
    /// <summary>
    /// Gets or sets the name of the source printer.
    /// </summary>
    /// <value>The name of the source printer.</value>
    public string SourcePrinterName { get; set; }

    /// <summary>
    /// Gets or sets a VPSX printer mapping object.
    /// </summary>
    /// <value>A VPSX printer mapping object.</value>
    public VpsxPrinterMapping VpsxPrinterMapping { get; set; }
  }
}
