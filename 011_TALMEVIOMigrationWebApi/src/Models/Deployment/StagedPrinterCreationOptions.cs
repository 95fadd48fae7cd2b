using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
  /// <summary>
  /// Provides possible creation configuration options for creating a staged printer based on a network printer.
  /// </summary>
  public class StagedPrinterCreationOptions
  {
    /// <summary>
    /// Gets or sets the VPSEID to create.
    /// </summary>
    /// <value>
    /// The VPSEID.
    /// </value>
    public string VPSID { get; set; }

    /// <summary>
    /// Gets or sets the VPSX IPP URI resolved from the target server plus the VPSID.
    /// </summary>
    public string VpsxIppUri { get; set; }

    /// <summary>
    /// Gets or sets the method for determining the PrinterName.
    /// </summary>
    /// <value>
    /// The printer name method.
    /// </value>
    [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
    public PrinterNameDeterminationMethod[] PrinterNameMethods { get; set; }

    /// <summary>
    /// Gets or sets SpecificNames for overriding the name of a printer - used in conjunction with PrinterNameDeterminationMethod.Specific.
    /// </summary>
    /// <value>
    /// The specific name.
    /// </value>
    public ICollection<StagedPrinterName> SpecificNames { get; set; }

    /// <summary>
    /// Gets or sets the printer name prefix.
    /// </summary>
    /// <value>
    /// The printer name prefix.
    /// </value>
    public string PrinterNamePrefix { get; set; }

    /// <summary>
    /// Gets or sets the method for determining the printer long name.
    /// </summary>
    /// <value>
    /// The printer long name method.
    /// </value>
    [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
    public PrinterLongNameDeterminationMethod[] PrinterLongNameMethods { get; set; }

    /// <summary>
    /// Gets or sets the printer host method.
    /// </summary>
    /// <value>
    /// The printer host method.
    /// </value>
    [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
    public PrinterHostDeterminationMethod[] PrinterHostMethods { get; set; }

    /// <summary>
    /// Gets or sets the method for determining the printer location.
    /// </summary>
    /// <value>
    /// The printer location method.
    /// </value>
    [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
    public PrinterLocationDeterminationMethod[] PrinterLocationMethods { get; set; }

    /// <summary>
    /// Gets or sets the method used to determine the printer contact name.
    /// </summary>
    /// <value>
    /// The printer contact method.
    /// </value>
    [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
    public PrinterContactDeterminationMethod[] PrinterContactMethods { get; set; }

    /// <summary>
    /// Gets or sets the preferred comm types, in order from most preferred to least.
    /// </summary>
    /// <value>
    /// The preferred comm types.
    /// </value>
    [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
    public PrinterCommType[] PreferredCommTypes { get; set; }

    /// <summary>
    /// Gets or sets the device property methods.
    /// </summary>
    /// <value>
    /// The device property methods.
    /// </value>
    [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
    public DevicePropertiesDeterminationMethod[] DevicePropertyMethods { get; set; }

    /// <summary>
    /// Gets or sets the printer snmp methods.
    /// </summary>
    /// <value>
    /// The printer snmp methods.
    /// </value>
    [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
    public PrinterSnmpDeterminationMethod[] PrinterSnmpMethods { get; set; }

    /// <summary>
    /// Gets or sets the driver name methods.
    /// </summary>
    /// <value>
    /// The driver name methods.
    /// </value>
    [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
    public DriverDeterminationMethod[] DriverMethods { get; set; }

    /// <summary>
    /// Gets or sets the specific driver.
    /// </summary>
    /// <value>
    /// The specific driver.
    /// </value>
    public string SpecificDriver { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether we should create a "direct" printer (i.e., TCP/IP mapped printer).
    /// </summary>
    /// <value>
    /// <c>true</c> if direct; otherwise, <c>false</c>.
    /// </value>
    public bool CreateDirectPrinter { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether direct printer should send print jobs to VPSX via LPR
    /// </summary>
    /// <value>
    ///   <c>true</c> if lpr; otherwise, <c>false</c>.
    /// </value>
    public bool UseLprToVpsx { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether direct printer should send print jobs to VPSX via IPP
    /// </summary>
    /// <value>
    ///   <c>true</c> if ipp; otherwise, <c>false</c>.
    /// </value>
    public bool UseIppsToVpsx { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether attribute VPSchema:vpse-driver-disable-update and VPSchema:vpse-driver-disable-aggregate-update attributes should be used.
    /// </summary>
    /// <value>
    ///   <c>true</c> if driver updates should be disabled; otherwise, <c>false</c>.
    /// </value>
    public bool DisableDriverUpdates { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether VPSchema attribute vpse-printer-policy-print-enabled' should be used.
    /// </summary>
    /// <value>
    ///   <c>true</c> if policy print should be allowed.; otherwise, <c>false</c>.
    /// </value>
    public bool EnablePolicyPrint { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether VPSE attribute 'vpse-printer-direct-securerelease-disabled' should be used.
    /// </summary>
    /// <value>
    ///   <c>true</c> if direct secure release (confusing negatives) should not be enforced.; otherwise, <c>false</c>.
    /// </value>
    public bool DisableDirectSecureRelease { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether VPSE attribute 'vpse-printer-pull-print-enabled' should be used.
    /// </summary>
    /// <value>
    ///   <c>true</c> if pull print should be allowed.; otherwise, <c>false</c>.
    /// </value>
    public bool EnablePullPrint { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether VPSE attribute 'vpse-printer-mobile-print-enabled' should be used.
    /// </summary>
    /// <value>
    ///   <c>true</c> if mobile print from remote is supported; otherwise, <c>false</c>.
    /// </value>
    public bool EnableMobilePrint { get; set; }

    /// <summary>
    /// Gets or sets the mode to use for creating a new Windows printer.
    /// </summary>
    /// <value>
    /// The new windows printer mode.
    /// </value>
    public StagedPrinterWindowsPrinterMode WindowsPrinterMode { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to consider an existing printer of the same name as an error.
    /// </summary>
    /// <value>
    ///   <c>true</c> if to consider an existing printer of the same name as an error; otherwise, <c>false</c>.
    /// </value>
    public bool TreateExistingVpsxPrinterAsError { get; set; }
  }
}
