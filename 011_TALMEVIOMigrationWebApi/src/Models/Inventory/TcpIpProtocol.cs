namespace TALMEVIO.Migration.WebApi.Models.Inventory;

/// <summary>
/// Printer connection protocol.
/// </summary>
public enum TcpIpProtocol
{
  /// <summary>Unknown protocol exception or not yet determined.(Default)</summary>
  Unknown,
  /// <summary>RAW data flow over port 9100, 9101, 9102, or 3910x (where x is 1 through 9).</summary>
  RawTcp,
  /// <summary>Line Printer Requester protocol over port 515.</summary>
  LPR
}
