/*
 * Holds an optional VpsxPrinterStatus and converts it from a raw integer and back, to its enum
 * member name, and to a readable label from StatusMap. Integers that the enum does not define give
 * an instance with no Value, and every output method then returns null.
 */
using System;
using System.Collections.Generic;

namespace TALMEVIO.VPSX.DataType;

public class StatusCode : TALMEVIO.VPSX.DataType.Base.IDisplayableValue, TALMEVIO.VPSX.DataType.Base.IIntergerValue
{
  public static readonly Dictionary<VpsxPrinterStatus, string> StatusMap = new Dictionary<VpsxPrinterStatus, string>()
    {
      {
        VpsxPrinterStatus.Unknown,
        "Unknown"
      },
      {
        VpsxPrinterStatus.Idle,
        "Idle"
      },
      {
        VpsxPrinterStatus.Selected,
        "Selected"
      },
      {
        VpsxPrinterStatus.Connecting,
        "Connecting"
      },
      {
        VpsxPrinterStatus.Converting,
        "Converting"
      },
      {
        VpsxPrinterStatus.Printing,
        "Printing"
      },
      {
        VpsxPrinterStatus.Stopped,
        "Stopped"
      },
      {
        VpsxPrinterStatus.Error,
        "Error"
      },
      {
        VpsxPrinterStatus.InterventionRequired,
        "Intervention required"
      },
      {
        VpsxPrinterStatus.Diverted,
        "Diverted"
      }
    };

  public VpsxPrinterStatus? Value { get; set; }

  /// <summary>
  /// The input is a non-nullable int, so the only way to get an empty instance here is a code that
  /// ToStatus rejects.
  /// </summary>
  public static StatusCode FromInt32(int value)
  {
    VpsxPrinterStatus? status = StatusCode.ToStatus(value);
    return !status.HasValue ? new StatusCode() : new StatusCode()
    {
      Value = new VpsxPrinterStatus?(status.Value)
    };
  }

  public static VpsxPrinterStatus? ToStatus(int value)
  {
    VpsxPrinterStatus? status = new VpsxPrinterStatus?();
    // IsDefined accepts only exact declared members, so any other integer leaves status null.
    if (Enum.IsDefined(typeof (VpsxPrinterStatus), (object) value))
      status = new VpsxPrinterStatus?((VpsxPrinterStatus) value);
    return status;
  }

  public string ToDisplayString()
  {
    VpsxPrinterStatus? value = this.Value;
    // Throws KeyNotFoundException if Value was set directly to a member that has no StatusMap
    // entry.
    return !value.HasValue ? (string) null : StatusCode.StatusMap[value.Value];
  }

  public int? ToInt32()
  {
    VpsxPrinterStatus? value = this.Value;
    return !value.HasValue ? new int?() : new int?(Convert.ToInt32((object) value.Value, System.Globalization.CultureInfo.InvariantCulture));
  }

  public override string ToString()
  {
    VpsxPrinterStatus? value = this.Value;
    return !value.HasValue ? (string) null : Enum.GetName(((object) value.Value).GetType(), (object) value.Value);
  }
}
