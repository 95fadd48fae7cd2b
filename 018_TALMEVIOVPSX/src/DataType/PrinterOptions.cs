/*
 * Translates a printer option bitmask to and from one boolean property per flag. Text enters
 * through the public FromString, which parses hexadecimal and hands the integer to the protected
 * FromInt32. FromInt32 reads each flag with HasFlag and marks the instance valid. ToInt32 ORs the
 * true properties back into a mask, and ToDebugString prints them all. Empty or unparsable text
 * yields an instance that FromInt32 never touched.
 */
using System;

namespace TALMEVIO.VPSX.DataType;

public class PrinterOptions : TALMEVIO.VPSX.DataType.Base.AbstractOptions
{
  public bool OnlyDetectDataTypeOfBinaryFiles { get; set; }

  public bool ReturnAllJobsToIppGetJobs { get; set; }

  public bool EnableIppClientsToChangePrinterStatus { get; set; }

  public bool IgnoreSpoolFileSeparatorAttr { get; set; }

  public bool DoNotIncrementRetryInterval { get; set; }

  public bool DoNotPassEventsToExternalCommand { get; set; }

  public bool SendJobsRegardlessOfDeviceStatus { get; set; }

  public bool DisableRemoteVpsxStatusFeedback { get; set; }

  public bool ProcessFormatAttrForAllJobs { get; set; }

  public bool LimitIppGetJobsToMyJobs { get; set; }

  public bool ForceIppPrintersToAutodetectDataType { get; set; }

  public bool DoNotProcessJobsUntilAllPrintersActive { get; set; }

  public bool ObscureDetailsInIppGetJobs { get; set; }

  /// <summary>
  /// Protected, so code outside this class and its subclasses reaches it only through FromString. A
  /// bit in input with no matching property is dropped here and cannot reappear from ToInt32.
  /// </summary>
  protected static PrinterOptions FromInt32(int input)
  {
    VpsxPrinterOptions printerOptions = (VpsxPrinterOptions) input;
    return new PrinterOptions()
    {
      OnlyDetectDataTypeOfBinaryFiles = printerOptions.HasFlag((Enum) VpsxPrinterOptions.OnlyDetectDataTypeOfBinaryFiles),
      ReturnAllJobsToIppGetJobs = printerOptions.HasFlag((Enum) VpsxPrinterOptions.ReturnAllJobsToIppGetJobs),
      EnableIppClientsToChangePrinterStatus = printerOptions.HasFlag((Enum) VpsxPrinterOptions.EnableIppClientsToChangePrinterStatus),
      IgnoreSpoolFileSeparatorAttr = printerOptions.HasFlag((Enum) VpsxPrinterOptions.IgnoreSpoolFileSeparatorAttr),
      DoNotIncrementRetryInterval = printerOptions.HasFlag((Enum) VpsxPrinterOptions.DoNotIncrementRetryInterval),
      DoNotPassEventsToExternalCommand = printerOptions.HasFlag((Enum) VpsxPrinterOptions.DoNotPassEventsToExternalCommand),
      SendJobsRegardlessOfDeviceStatus = printerOptions.HasFlag((Enum) VpsxPrinterOptions.SendJobsRegardlessOfDeviceStatus),
      DisableRemoteVpsxStatusFeedback = printerOptions.HasFlag((Enum) VpsxPrinterOptions.DisableRemoteVpsxStatusFeedback),
      ProcessFormatAttrForAllJobs = printerOptions.HasFlag((Enum) VpsxPrinterOptions.ProcessFormatAttrForAllJobs),
      LimitIppGetJobsToMyJobs = printerOptions.HasFlag((Enum) VpsxPrinterOptions.LimitIppGetJobsToMyJobs),
      ForceIppPrintersToAutodetectDataType = printerOptions.HasFlag((Enum) VpsxPrinterOptions.ForceIppPrintersToAutodetectDataType),
      DoNotProcessJobsUntilAllPrintersActive = printerOptions.HasFlag((Enum) VpsxPrinterOptions.DoNotProcessJobsUntilAllPrintersActive),
      ObscureDetailsInIppGetJobs = printerOptions.HasFlag((Enum) VpsxPrinterOptions.ObscureDetailsInIppGetJobs),
      IsValid = true
    };
  }

  /// <summary>
  /// Gives null when IsValid is false. Otherwise each true property contributes its flag to the
  /// mask, and the mask is returned cast to int.
  /// </summary>
  public override int? ToInt32()
  {
    if (!this.IsValid)
      return new int?();
    // Starting from None means a valid instance with every property false gives 0 rather than
    // null.
    VpsxPrinterOptions printerOptions1 = VpsxPrinterOptions.None;
    if (this.OnlyDetectDataTypeOfBinaryFiles)
      printerOptions1 |= VpsxPrinterOptions.OnlyDetectDataTypeOfBinaryFiles;
    if (this.ReturnAllJobsToIppGetJobs)
      printerOptions1 |= VpsxPrinterOptions.ReturnAllJobsToIppGetJobs;
    if (this.EnableIppClientsToChangePrinterStatus)
      printerOptions1 |= VpsxPrinterOptions.EnableIppClientsToChangePrinterStatus;
    if (this.IgnoreSpoolFileSeparatorAttr)
      printerOptions1 |= VpsxPrinterOptions.IgnoreSpoolFileSeparatorAttr;
    if (this.DoNotIncrementRetryInterval)
      printerOptions1 |= VpsxPrinterOptions.DoNotIncrementRetryInterval;
    if (this.DoNotPassEventsToExternalCommand)
      printerOptions1 |= VpsxPrinterOptions.DoNotPassEventsToExternalCommand;
    if (this.SendJobsRegardlessOfDeviceStatus)
      printerOptions1 |= VpsxPrinterOptions.SendJobsRegardlessOfDeviceStatus;
    if (this.DisableRemoteVpsxStatusFeedback)
      printerOptions1 |= VpsxPrinterOptions.DisableRemoteVpsxStatusFeedback;
    if (this.ProcessFormatAttrForAllJobs)
      printerOptions1 |= VpsxPrinterOptions.ProcessFormatAttrForAllJobs;
    if (this.LimitIppGetJobsToMyJobs)
      printerOptions1 |= VpsxPrinterOptions.LimitIppGetJobsToMyJobs;
    if (this.IgnoreSpoolFileSeparatorAttr)
      printerOptions1 |= VpsxPrinterOptions.IgnoreSpoolFileSeparatorAttr;
    if (this.ForceIppPrintersToAutodetectDataType)
      printerOptions1 |= VpsxPrinterOptions.ForceIppPrintersToAutodetectDataType;
    if (this.DoNotIncrementRetryInterval)
      printerOptions1 |= VpsxPrinterOptions.DoNotIncrementRetryInterval;
    if (this.DoNotProcessJobsUntilAllPrintersActive)
      printerOptions1 |= VpsxPrinterOptions.DoNotProcessJobsUntilAllPrintersActive;
    if (this.ObscureDetailsInIppGetJobs)
      printerOptions1 |= VpsxPrinterOptions.ObscureDetailsInIppGetJobs;
    return new int?((int) printerOptions1);
  }

  /// <summary>
  /// HexNumber parsing takes hex digits only, with optional surrounding whitespace: "1A" gives 26
  /// and "0x1A" throws FormatException. A value past eight significant hex digits throws
  /// OverflowException. Eight digits with the top bit set, such as "80000000", parse to a negative
  /// int rather than failing.
  /// </summary>
  public static PrinterOptions FromString(string hex)
  {
    if (string.IsNullOrEmpty(hex))
      return new PrinterOptions();
    try
    {
      return PrinterOptions.FromInt32(int.Parse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture));
    }
    catch (Exception)
    {
      // Every exception from parsing or flag reading ends here, so callers never see an error and
      // simply get an instance that did not pass through FromInt32.
      return new PrinterOptions();
    }
  }

  public override string ToDebugString()
  {
    // Lists each property with its True or False value inside literal braces made by doubling
    // them, in the fixed order written here.
    return $"{this.GetType().FullName} {{OnlyDetectDataTypeOfBinaryFiles={this.OnlyDetectDataTypeOfBinaryFiles}, ReturnAllJobsToIppGetJobs={this.ReturnAllJobsToIppGetJobs}, EnableIppClientsToChangePrinterStatus={this.EnableIppClientsToChangePrinterStatus}, IgnoreSpoolFileSeparatorAttr={this.IgnoreSpoolFileSeparatorAttr}, DoNotIncrementRetryInterval={this.DoNotIncrementRetryInterval}, DoNotPassEventsToExternalCommand={this.DoNotPassEventsToExternalCommand}, SendJobsRegardlessOfDeviceStatus={this.SendJobsRegardlessOfDeviceStatus}, DisableRemoteVpsxStatusFeedback={this.DisableRemoteVpsxStatusFeedback}, ProcessFormatAttrForAllJobs={this.ProcessFormatAttrForAllJobs}, LimitIppGetJobsToMyJobs={this.LimitIppGetJobsToMyJobs}, ForceIppPrintersToAutodetectDataType={this.ForceIppPrintersToAutodetectDataType}, DoNotProcessJobsUntilAllPrintersActive={this.DoNotProcessJobsUntilAllPrintersActive},ObscureDetailsInIppGetJobs={this.ObscureDetailsInIppGetJobs}}}";
  }
}
