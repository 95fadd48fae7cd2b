namespace TALMEVIO.Migration.WebApi.Models.Inventory;

/// <summary>
/// Where was this printer sourced from?
/// </summary>
public enum PrinterSourceType
{
  /// <summary>Unknown source exception or not yet determined.</summary>
  Unknown,
  /// <summary>Printer was sourced from a print server.</summary>
  Server,
  /// <summary>Printer was sourced from a print client computer.</summary>
  Workstation,
  /// <summary>Printer was sourced from Active Directory, either published printer, or a printer queue on a known server.</summary>
  ActiveDirectory,
  /// <summary>Printer was sourced from a remote computer.</summary>
  Remote
}

/// <summary>
/// How was this printer sourced?
/// </summary>
public enum PrinterSourceMethod
{
  /// <summary>Unknown method exception or not yet determined.</summary>
  Unknown,
  /// <summary>Printer was sourced from an Export VPSX file.</summary>
  PrintBrm,
  /// <summary>Printer was sourced via Win32 API calls.</summary>
  Win32,
  /// <summary>Printer was sourced via QBPM driver and WMI commands.</summary>
  Wmi,
  /// <summary>Printer was sourced via Active Directory published printer query and/or known server printer queue query driver's Win32 and/or WMI commands.</summary>
  ActiveDirectory
}
