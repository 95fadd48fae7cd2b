using TALMEVIO.Migration.WebApi.Models.Inventory;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
  /// <summary>
  /// One printer's result inside a DeploymentReport. ExistingPdmPrinter, MappedToVpsxPrinter,
  /// VpsxPrinterAdded and OriginalPrinterRemoved are independent bools; nothing here enforces an
  /// order between them, so any mix may be stored. The Manual* fields sit beside the automatic
  /// mapping fields and pair with IsManuallyMapped.
  /// </summary>
  public class DeployedPrinter
  {
    [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }

    /// <summary>
    /// The Original* fields keep the local printer as it was before deployment, so they still
    /// describe it once OriginalPrinterRemoved is set.
    /// </summary>
    [CaseInsensitive]
    public string OriginalPrinterName { get; set; }

    [CaseInsensitive]
    public string OriginalIpAddressOrHostname { get; set; }

    [CaseInsensitive]
    public string OriginalPortName { get; set; }

    [CaseInsensitive]
    public string OriginalDriverName { get; set; }

    /// <summary>
    /// Written as the member name in JSON; renaming a PrinterClassification member changes stored
    /// text, and old names then fail to read.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public PrinterClassification OriginalClassification { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the printer was planned to be upgraded to use VPSE.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the printer was was planned to be upgraded; otherwise, <c>false</c>.
    /// </value>
    public bool ExistingPdmPrinter { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the printer was successfully mapped to a VPSX printer.
    /// </summary>
    /// <value>
    ///   <c>true</c> if mapped to VPSX printer; otherwise, <c>false</c>.
    /// </value>
    public bool MappedToVpsxPrinter { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether a VPSX printer was successfully added.
    /// </summary>
    /// <value>
    ///   <c>true</c> if a VPSX printer was added; otherwise, <c>false</c>.
    /// </value>
    public bool VpsxPrinterAdded { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the original printer was removed.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the original printer was removed; otherwise, <c>false</c>.
    /// </value>
    public bool OriginalPrinterRemoved { get; set; }

    /// <summary>
    /// Identifies the IPP URL of the VPSE printer that we mapped to.
    /// </summary>
    /// <value>
    /// The mapped VPSE printer IPP URI.
    /// </value>
    [CaseInsensitive]
    public string VpsxIppUrl { get; set; }

    /// <summary>
    /// Identifies the VPSE printer name of the VPSE printer that we mapped to.
    /// </summary>
    /// <value>
    /// The VPSE printer mapped to.
    /// </value>
    [CaseInsensitive]
    public string VpsxPrinterName { get; set; }

    /// <summary>
    /// Gets or sets the VPSE (long) name used to simulate direct IP printing.
    /// </summary>
    /// <value>
    /// The VPSEID of the new VPSE printer.
    /// </value>
    [CaseInsensitive]
    public string VpsxID { get; set; }

    /// <summary>
    /// Gets or sets the add printerDriverAdd result.
    /// </summary>
    /// <value>
    /// The add printerDriverAdd result.
    /// </value>
    public string DrvAddPrtResult { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this printer is a default printer..
    /// </summary>
    /// <value>
    ///   <c>true</c> if the printer is a default printer; otherwise, <c>false</c>.
    /// </value>
    public bool IsDefaultPrinter { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the user manually mapped a VPSX printer to a local printer.
    /// </summary>
    /// <value>
    ///   <c>true</c> if manually mapped; otherwise, <c>false</c>.
    /// </value>
    public bool IsManuallyMapped { get; set; }

    /// <summary>
    /// Identifies the manually mapped IPP URL of the VPSE printer that we mapped to.
    /// </summary>
    /// <value>
    /// The manually mapped VPSE printer IPP URI.
    /// </value>
    [CaseInsensitive]
    public string ManualVpsxIppUrl { get; set; }

    /// <summary>
    /// Identifies the manually mapped VPSE printer name of the VPSE printer that we mapped to.
    /// </summary>
    /// <value>
    /// The manually mapped VPSE printer mapped to.
    /// </value>
    [CaseInsensitive]
    public string ManualVpsxID { get; set; }

    /// <summary>
    /// Gets or sets the manually mapped VPSE (long) name used to simulate direct IP printing.
    /// </summary>
    /// <value>
    /// The manually mapped VPSEID of the new VPSE printer.
    /// </value>
    [CaseInsensitive]
    public string ManualVpsxPrinterName { get; set; }
  }
}
