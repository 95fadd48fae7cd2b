using TALMEVIO.Migration.WebApi.Models.Inventory;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
  /// <summary>
  /// A printer staged for creation on the print management system, built from a NetworkPrinter and
  /// optionally applied to a WindowsPrinter. Most option flags here, from CreateDirectPrinter to
  /// TreateExistingVpsxPrinterAsError, repeat members of StagedPrinterCreationOptions, so a new
  /// option usually belongs in both. WindowsPrinterMode differs. Here it is nullable and written by
  /// name. In StagedPrinterCreationOptions it is non-nullable and has no StringEnumConverter, so it
  /// is written as a number there. UseLprToVpsx and UseIppsToVpsx are separate bools, and nothing
  /// here stops both being set. DisableDirectSecureRelease is a negative flag: true turns
  /// enforcement off. CommType, State and WindowsPrinterMode are written by member name, so
  /// renaming a member changes stored JSON and old names no longer read. RemotePort is nullable, so
  /// an unset port stays distinct from 0.
  /// </summary>
  public class StagedPrinter
  {
    #region Relations
    /// <summary>
    /// NetworkPrinterId and WindowsPrinterId match EF's naming convention as foreign keys for the
    /// navigations below them. Both are nullable, so a staged printer may have either link, both or
    /// none. When setting an id and its navigation together, keep them pointing at the same row.
    /// </summary>
    [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }

    /// <summary>
    /// Identifies the network (e.g., IP) printer the staged printer targets.
    /// </summary>
    /// <value>
    /// The network IP printer identifier.
    /// </value>
    public long? NetworkPrinterId { get; set; }

    /// <summary>
    /// Gets or sets the network printer from which this staged printer was created.
    /// </summary>
    /// <value>The network printer.</value>
    public virtual NetworkPrinter NetworkPrinter { get; set; }

    /// <summary>
    /// Identifiers the Windows printer to which the logic from this staged printer should be applied.
    /// </summary>
    /// <value>
    /// The Windows printer identifier.
    /// </value>
    public long? WindowsPrinterId { get; set; }

    /// <summary>
    /// Gets or sets the Windows printer to which this staged printer should be applied.
    /// </summary>
    public virtual WindowsPrinter WindowsPrinter { get; set; }
    #endregion

    /// <summary>
    /// Gets or sets the VPSID.
    /// </summary>
    /// <value>
    /// The VPSID.
    /// </value>
    [CaseInsensitive]
    public string VPSID { get; set; }

    /// <summary>
    /// Gets or sets the Windows-compliant printer name.
    /// </summary>
    /// <value>
    /// The name of the Windows printer name.
    /// </value>
    [CaseInsensitive]
    public string PrinterName { get; set; }

    /// <summary>
    /// Gets or sets the long printer name.
    /// </summary>
    /// <value>
    /// The long printer name.
    /// </value>
    [CaseInsensitive]
    public string PrinterLongName { get; set; }

    /// <summary>
    /// Gets or sets the address.
    /// </summary>
    /// <value>
    /// The address.
    /// </value>
    [CaseInsensitive]
    public string Address { get; set; }

    /// <summary>
    /// Gets or sets the type of the comm.
    /// </summary>
    /// <value>
    /// The type of the comm.
    /// </value>
    [JsonConverter(typeof(StringEnumConverter))]
    public PrinterCommType CommType { get; set; }

    /// <summary>
    /// Gets or sets the remote port.
    /// </summary>
    /// <value>
    /// The remote port.
    /// </value>
    public int? RemotePort { get; set; }

    /// <summary>
    /// Gets or sets the remote queue.
    /// </summary>
    /// <value>
    /// The remote queue.
    /// </value>
    public string RemoteQueue { get; set; }

    /// <summary>
    /// Gets or sets the location.
    /// </summary>
    /// <value>
    /// The location.
    /// </value>
    [CaseInsensitive]
    public string Location { get; set; }

    /// <summary>
    /// Gets or sets the contact.
    /// </summary>
    /// <value>
    /// The contact.
    /// </value>
    [CaseInsensitive]
    public string Contact { get; set; }

    /// <summary>
    /// Gets or sets the driver name.
    /// </summary>
    /// <value>
    /// The driver.
    /// </value>
    [CaseInsensitive]
    public string Driver { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="StagedPrinter" /> is color.
    /// </summary>
    /// <value>
    ///   <c>true</c> if color; otherwise, <c>false</c>.
    /// </value>
    public bool Color { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="StagedPrinter" /> is duplex.
    /// </summary>
    /// <value>
    ///   <c>true</c> if duplex; otherwise, <c>false</c>.
    /// </value>
    public bool Duplex { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="StagedPrinter" /> is staple.
    /// </summary>
    /// <value>
    ///   <c>true</c> if staple; otherwise, <c>false</c>.
    /// </value>
    public bool Staple { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether SNMP should be enabled for this printer's VPSEID.
    /// </summary>
    /// <value>
    ///   <c>true</c> if snmp is enabled; otherwise, <c>false</c>.
    /// </value>
    public bool SnmpEnabled { get; set; }

    /// <summary>
    /// Gets or sets whatever the SNMP community string should be used.
    /// </summary>
    /// <value>
    /// The snmp community.
    /// </value>
    public string SnmpCommunity { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether we should create a "direct" printer (i.e., TCP/IP mapped printer).
    /// </summary>
    /// <value>
    /// <c>true</c> if direct; otherwise, <c>false</c>.
    /// </value>
    public bool CreateDirectPrinter { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether direct printer should send print jobs to VPSE via LPR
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
    /// Gets or sets a value indicating whether VPSchema attributes 'vpse-driver-disable-update' and 'vpse-driver-disable-aggregate-update' should be used.
    /// </summary>
    /// <value>
    ///   <c>true</c> if windows driver updates should be disabled.; otherwise, <c>false</c>.
    /// </value>
    public bool DisableDriverUpdates { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether VPSE attribute 'vpse-printer-policy-print-enabled' should be used.
    /// </summary>
    /// <value>
    ///   <c>true</c> if policy print should be allowed.; otherwise, <c>false</c>.
    /// </value>
    public bool EnablePolicyPrint { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether VPSE attribute 'vpse-printer-direct-securerelease-disabled' should be used.
    /// </summary>
    /// <value>
    ///   <c>true</c> if direct secure release (confusing double negatives) should not be enforced.; otherwise, <c>false</c>.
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
    /// Gets or sets the state.
    /// </summary>
    /// <value>
    /// The state.
    /// </value>
    [JsonConverter(typeof(StringEnumConverter))]
    public StagedPrinterState State { get; set; }

    /// <summary>
    /// Gets or sets the import start time.
    /// </summary>
    /// <value>
    /// The import start time.
    /// </value>
    public DateTimeOffset? ImportStartTime { get; set; }

    /// <summary>
    /// Gets or sets the VPSE URL.
    /// </summary>
    /// <value>
    /// The VPSE URL.
    /// </value>
    public string VpsxPrinterUrl { get; set; }

    /// <summary>
    /// Gets or sets the import message.
    /// </summary>
    /// <value>
    /// The import message.
    /// </value>
    public string ImportMessage { get; set; }

    /// <summary>
    /// Gets or sets the mode to use for creating a new Windows printer.
    /// </summary>
    /// <value>
    /// The new windows printer mode.
    /// </value>
    [JsonConverter(typeof(StringEnumConverter))]
    public StagedPrinterWindowsPrinterMode? WindowsPrinterMode { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to consider an existing printer of the same name as an error.
    /// </summary>
    /// <value>
    ///   <c>true</c> if to consider an existing printer of the same name as an error; otherwise, <c>false</c>.
    /// </value>
    public bool TreateExistingVpsxPrinterAsError { get; set; }
  }
}
