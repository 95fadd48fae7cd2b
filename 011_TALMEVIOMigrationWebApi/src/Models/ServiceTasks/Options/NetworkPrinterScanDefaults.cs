namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options;

/// <summary>
/// Default, minimum and maximum time outs for a network printer scan.
/// </summary>
public static class NetworkPrinterScanDefaults
{
  /// <summary>Time out in milliseconds for a port check. Default 5000 milliseconds (5 seconds).</summary>
  public const int PortScanTimeout = 5000;
  /// <summary>Time out in milliseconds for SNMP readings. Default 30000 milliseconds (30 seconds).</summary>
  public const int SnmpTimeout = 30000;
  /// <summary>Time out in milliseconds for a IPP reading. Default 30000 milliseconds (30 seconds).</summary>
  public const int IppTimeout = 30000;
  /// <summary>How long to wait for a reverse DNS lookup. Default 5000 milliseconds (5 seconds).</summary>
  public const int ReverseDnsTimeout = 5000;
  /// <summary>Minimum time out value for a port check. Default 1000 milliseconds (1 second).</summary>
  public const int MinPortScanTimeout = 1000;
  /// <summary>Minimum for SNMP readings Default 1000 milliseconds (1 second).</summary>
  public const int MinSnmpTimeout = 1000;
  /// <summary>Minimum time out value for a IPP reading. Default 1000 milliseconds (1 second).</summary>
  public const int MinIppTimeout = 1000;
  /// <summary>Minimum value for the amount of time to wait for a reverse DNS lookup. Default 1000 milliseconds (1 second).</summary>
  public const int MinReverseDnsTimeout = 1000;
  /// <summary>Maximum time out value for a port check. Default 360000 milliseconds (6 minutes).</summary>
  public const int MaxPortScanTimeout = 360000;
  /// <summary>Maximum for SNMP readings Default 360000 milliseconds (6 minutes).</summary>
  public const int MaxSnmpTimeout = 360000;
  /// <summary>Maximum time out value for a IPP reading. Default 360000 milliseconds (6 minutes).</summary>
  public const int MaxIppTimeout = 360000;
  /// <summary>Maximum value for the amount of time to wait for a reverse DNS lookup. Default 360000 milliseconds (6 minutes).</summary>
  public const int MaxReverseDnsTimeout = 360000;
}
