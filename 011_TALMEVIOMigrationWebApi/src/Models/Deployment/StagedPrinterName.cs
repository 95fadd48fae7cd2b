using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
  /// <summary>
  /// Maps a network printer to a specific printer name.
  /// </summary>
  public class StagedPrinterName
  {
    /// <summary>
    /// Identifies the networkPrinter/hostname with which this mapping is associated
    /// </summary>
    /// <value>
    /// The printer identifier.
    /// </value>
    [CsvField(isRequiredForExport: true, isRequiredForImport: false, headerName: "ID")]
    public long NetworkPrinterId { get; set; }

    /// <summary>
    /// Gets or sets the name of the host/printer on which to apply logic from the staged printer.
    /// </summary>
    /// <value>
    /// The name of the host/printer.
    /// </value>
    [CsvField(headerName: "Host Name")]
    public string HostName { get; set; }

    /// <summary>
    /// Gets or sets the IP address of the host/printer on which to apply logic from the staged printer.
    /// </summary>
    /// <value>
    /// The IP address.
    /// </value>
    [CsvField(headerName: "IP Address")]
    public string IpAddress { get; set; }

    /// <summary>
    /// Gets or sets the name of the printer to which to apply from staged printer.
    /// </summary>
    /// <value>
    /// The printer identifier.
    /// </value>
    [CsvField(isIncludedByDefault: false, headerName: "Windows Printer ID")]
    public long? WindowsPrinterId { get; set; }
    
    /// <summary>
    /// Holds the Windows printer as UNC text next to WindowsPrinterId; nothing here keeps the two
    /// in agreement. Like WindowsPrinterId, it is marked not included by default for CSV.
    /// NetworkPrinterId and VpsxPrinterName are required for export, and VpsxPrinterName is the
    /// only field required on import.
    /// </summary>
    [CsvField(isIncludedByDefault: false, headerName: "Windows Printer UNC")]
    public string WindowsPrinter { get; set; }
    
    /// <summary>
    /// Gets or sets the VPSE printer name.
    /// </summary>
    [CsvField(isRequiredForExport: true, isRequiredForImport: true, headerName: "VPSX Printer Name")]
    public string VpsxPrinterName { get; set; }
  }
}
