/*
 * Converts a trace option bitmask to one boolean property per flag and back. FromString parses
 * hexadecimal text for FromInt32, which reads each flag with HasFlag and sets IsValid. ToInt32 ORs
 * the true properties into a mask, and ToDebugString lists them. Parse failures yield an instance
 * never passed through FromInt32.
 */
using System;

namespace TALMEVIO.VPSX.DataType;

public class TraceOptions : TALMEVIO.VPSX.DataType.Base.AbstractOptions
{
  public bool TraceMemory { get; set; }

  public bool TraceFileIO { get; set; }

  public bool TraceCommunication { get; set; }

  public bool TraceLocking { get; set; }

  public bool TraceConditionVariables { get; set; }

  public bool TraceThread { get; set; }

  public bool TraceSystem { get; set; }

  public bool TraceCompression { get; set; }

  /// <summary>
  /// Only the eight trace flags are read, and any other bits in input are dropped.
  /// </summary>
  public static TraceOptions FromInt32(int input)
  {
    VpsxPrinterTraceOptions printerTraceOptions = (VpsxPrinterTraceOptions) input;
    return new TraceOptions()
    {
      TraceMemory = printerTraceOptions.HasFlag((Enum) VpsxPrinterTraceOptions.TraceMemory),
      TraceFileIO = printerTraceOptions.HasFlag((Enum) VpsxPrinterTraceOptions.TraceFileIO),
      TraceCommunication = printerTraceOptions.HasFlag((Enum) VpsxPrinterTraceOptions.TraceCommunication),
      TraceLocking = printerTraceOptions.HasFlag((Enum) VpsxPrinterTraceOptions.TraceLocking),
      TraceConditionVariables = printerTraceOptions.HasFlag((Enum) VpsxPrinterTraceOptions.TraceConditionVariables),
      TraceThread = printerTraceOptions.HasFlag((Enum) VpsxPrinterTraceOptions.TraceThread),
      TraceSystem = printerTraceOptions.HasFlag((Enum) VpsxPrinterTraceOptions.TraceSystem),
      TraceCompression = printerTraceOptions.HasFlag((Enum) VpsxPrinterTraceOptions.TraceCompression),
      IsValid = true
    };
  }

  /// <summary>
  /// IsValid is not consulted here, so a mask is always returned. An instance from a failed
  /// FromString, with all properties false, therefore gives 0 rather than null.
  /// </summary>
  public override int? ToInt32()
  {
    VpsxPrinterTraceOptions printerTraceOptions = VpsxPrinterTraceOptions.None;
    if (this.TraceMemory)
      printerTraceOptions |= VpsxPrinterTraceOptions.TraceMemory;
    if (this.TraceFileIO)
      printerTraceOptions |= VpsxPrinterTraceOptions.TraceFileIO;
    if (this.TraceCommunication)
      printerTraceOptions |= VpsxPrinterTraceOptions.TraceCommunication;
    if (this.TraceLocking)
      printerTraceOptions |= VpsxPrinterTraceOptions.TraceLocking;
    if (this.TraceConditionVariables)
      printerTraceOptions |= VpsxPrinterTraceOptions.TraceConditionVariables;
    if (this.TraceThread)
      printerTraceOptions |= VpsxPrinterTraceOptions.TraceThread;
    if (this.TraceSystem)
      printerTraceOptions |= VpsxPrinterTraceOptions.TraceSystem;
    if (this.TraceCompression)
      printerTraceOptions |= VpsxPrinterTraceOptions.TraceCompression;
    return new int?((int) printerTraceOptions);
  }

  /// <summary>
  /// "FF" gives 255 before flag splitting. Text with a 0x prefix, invalid digits or more than eight
  /// significant digits throws inside the try and falls back to a fresh instance.
  /// </summary>
  public static TraceOptions FromString(string hex)
  {
    if (string.IsNullOrEmpty(hex))
      return new TraceOptions();
    try
    {
      return TraceOptions.FromInt32(int.Parse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture));
    }
    catch (Exception)
    {
      return new TraceOptions();
    }
  }

  public override string ToDebugString()
  {
    // Doubled braces print as literal braces, and each flag prints as True or False.
    return $"{this.GetType().FullName} {{TraceMemory={this.TraceMemory}, TraceFileIO={this.TraceFileIO}, TraceCommunication={this.TraceCommunication}, TraceLocking={this.TraceLocking}, TraceConditionVariables={this.TraceConditionVariables}, TraceThread={this.TraceThread}, TraceSystem={this.TraceSystem}, TraceCompression={this.TraceCompression}}}";
  }
}
