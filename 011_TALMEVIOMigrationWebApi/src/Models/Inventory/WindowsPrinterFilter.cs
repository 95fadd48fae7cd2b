/*
 * Holds criteria for filtering Windows printers; every non-string field is nullable, so an unset
 * criterion can be told apart from false or an enum's first value.
 */
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TALMEVIO.Migration.WebApi.Models.Inventory
{
  public class WindowsPrinterFilter
  {
    public string SourceName { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public PrinterSourceType? SourceType { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public PrinterSourceMethod? SourceMethod { get; set; }
    public string ServerName { get; set; }
    public string PrinterName { get; set; }
    public string ShareName { get; set; }
    public string PortName { get; set; }
    public string DriverName { get; set; }
    public string CommentOrDescription { get; set; }
    public string UncName { get; set; }
    public bool? IsColorSupported { get; set; }
    public bool? IsDuplexSupported { get; set; }
    public bool? IsStapleSupported { get; set; }
    public string IpAddressOrHostname { get; set; }
    /// <summary>
    /// Unlike SourceType and SourceMethod, Protocol and Classification have no StringEnumConverter,
    /// so Newtonsoft.Json writes them as numbers.
    /// </summary>
    public TcpIpProtocol? Protocol { get; set; }
    /// <summary>
    /// Named IsSnmpEnabled here, while WindowsPrinter calls its field SnmpEnabled.
    /// </summary>
    public bool? IsSnmpEnabled { get; set; }
    public PrinterClassification? Classification { get; set; }
  }
}
