namespace TALMEVIO.Migration.WebApi.Models.Inventory;

/// <summary>
/// Printer types
/// </summary>
public enum PrinterClassification {
  /// <summary>Unknown type exception or not yet determined.(Default)</summary>
  Unknown,
  /// <summary>VPSX printer.</summary>
  VPSX,
  /// <summary>Network printer shared from a print server.</summary>
  NetworkServerConnection,
  /// <summary>Network printer connected to a workstation, not shared.</summary>
  NetworkDirect,
  /// <summary>Web Services for Devices driver printer.</summary>
  WSD,
  /// <summary>Printer physically attached to a port on the workstation or server.</summary>
  LocallyAttached,
  /// <summary>Internet Printing Protocol network printer.</summary>
  IPP,
  /// <summary>Printer configured with a fax driver.</summary>
  Fax,
  /// <summary>Printer configured with an application that output to another location, such as a fax server or file on the file system.</summary>
  Virtual,
  /// <summary>Printer configured with http://rdpdr, commonly used with Remote Desktop Services printers.</summary>
  Redirected
}
