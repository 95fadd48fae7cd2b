/*
 * Models one Windows printer found during inventory: where it was found, its queue, share, port
 * and driver names, device preferences and capabilities, TCP/IP and SNMP settings, and its
 * classification. The supported PDL list is persisted through one semicolon-joined column. Clone
 * copies every scalar field but no relation, ToString gives a short label, and GetUncPath builds a
 * UNC path from whichever name fields are present.
 */
using TALMEVIO.Migration.WebApi.Models.Analysis;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace TALMEVIO.Migration.WebApi.Models.Inventory
{
  public class WindowsPrinter
  {
    /// <summary>
    /// Assigned by the database on insert; Clone copies it, so a clone carries the same key.
    /// </summary>
    [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }
    public string SourceName { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public PrinterSourceType SourceType { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public PrinterSourceMethod SourceMethod { get; set; }
    [CaseInsensitive]
    public string ServerName { get; set; }
    [CaseInsensitive]
    public string PrinterName { get; set; }
    [CaseInsensitive]
    public string ShareName { get; set; }
    [CaseInsensitive]
    public string PortName { get; set; }
    [CaseInsensitive]
    public string DriverName { get; set; }
    [CaseInsensitive]
    public string CommentOrDescription { get; set; }
    [CaseInsensitive]
    public string Location { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public DeviceColor ColorPreference { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public DeviceDuplex DuplexPreference { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public DeviceOrientation OrientationPreference { get; set; }
    public short PaperSize { get; set; }
    [CaseInsensitive]
    public string UncName { get; set; }
    public bool IsColorSupported { get; set; }
    public bool IsDuplexSupported { get; set; }
    public bool IsStapleSupported { get; set; }
    public int PagesPerMinute { get; set; }
    /// <summary>
    /// Not mapped to a column itself; Entity Framework persists the list through
    /// PdlsSupportedAsString below.
    /// </summary>
    [NotMapped]
    public ICollection<string> PdlsSupported { get; set; }

    // this is for Entity Framework
    [JsonIgnore, JsonProperty(Required = Required.Default)]
    [Column("PdlsSupported")]
    public string PdlsSupportedAsString { get => PdlsSupported == null ? null : string.Join(";", PdlsSupported);
      // Reading joins the entries with ';' and writing splits on ';', so ["PCL", "PS"] is stored
      // as "PCL;PS" and read back as two entries; null stays null in both directions.
      set => PdlsSupported = value?.Split(';');
    }

    public string IpAddressOrHostname { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public TcpIpProtocol Protocol { get; set; }
    public string SnmpCommunity { get; set; }
    public bool SnmpEnabled { get; set; }
    public int SnmpDevIndex { get; set; }
    public int PortNumber { get; set; }
    public string Queue { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public PrinterClassification Classification { get; set; }
    public string DevmodeHash { get; set; }

    #region Relations
    // Domain and print server only hold information about the server we found the printer on, NOT the server the printer points to.
    // e.g. a printer on server1 may be ip printer \\10.0.0.10, but we won't have server1 relate to a printer on 10.0.0.10, unless
    //      10.0.0.10 is known to be a print server.

    public virtual ActiveDirectoryDomain ActiveDirectoryDomain { get; set; }
    public virtual WindowsPrintServer WindowsPrintServer { get; set; }
    public virtual NetworkPrinterToWindowsPrinterLink Link { get; set; }
    #endregion
    
    /// <summary>
    /// Copies all scalar fields, Id included, into a new instance; ActiveDirectoryDomain,
    /// WindowsPrintServer and Link stay null, and PdlsSupported refers to the same collection as
    /// the source, so changing that list through one object changes it for both.
    /// </summary>
    public WindowsPrinter Clone()
    {
      WindowsPrinter c = new WindowsPrinter
      {
        Id = Id,
        SourceName = SourceName,
        SourceType = SourceType,
        SourceMethod = SourceMethod,
        ServerName = ServerName,
        PrinterName = PrinterName,
        ShareName = ShareName,
        PortName = PortName,
        DriverName = DriverName,
        CommentOrDescription = CommentOrDescription,
        Location = Location,
        ColorPreference = ColorPreference,
        DuplexPreference = DuplexPreference,
        OrientationPreference = OrientationPreference,
        PaperSize = PaperSize,
        UncName = UncName,
        IsColorSupported = IsColorSupported,
        IsDuplexSupported = IsDuplexSupported,
        IsStapleSupported = IsStapleSupported,
        PagesPerMinute = PagesPerMinute,
        PdlsSupported = PdlsSupported,
        IpAddressOrHostname = IpAddressOrHostname,
        Protocol = Protocol,
        SnmpCommunity = SnmpCommunity,
        SnmpEnabled = SnmpEnabled,
        SnmpDevIndex = SnmpDevIndex,
        PortNumber = PortNumber,
        Queue = Queue,
        Classification = Classification,
        DevmodeHash = DevmodeHash,
      };

      return c;
    }

    /// <summary>
    /// Example: ServerName "ps1" and PrinterName "HP1" give "Printer - ps1 HP1".
    /// </summary>
    public override string ToString()
    {
      return $"Printer - {ServerName} {PrinterName}";
    }

    public string GetUncPath()
    {
      // A UncName starting with two backslashes wins; otherwise a non-empty ShareName is used,
      // else PrinterName. Example: UncName null, ShareName "", ServerName "ps1", PrinterName "HP1"
      // gives \\ps1\HP1.
      if (UncName != null && UncName.StartsWith(@"\\")) return UncName;
      else if (!string.IsNullOrEmpty(ShareName)) return $@"\\{ServerName}\{ShareName}";
      else return $@"\\{ServerName}\{PrinterName}";
    }
  }
}
