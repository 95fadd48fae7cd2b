/*
 * Maps a PJL option bitmask onto one boolean property per flag and back. FromInt32 splits an
 * integer with HasFlag and marks the result valid. FromString first parses hexadecimal text and
 * falls back to an instance that never went through FromInt32 when the text is empty or
 * unparsable. ToInt32 rebuilds the mask from the booleans, but only for a valid instance, and
 * ToDebugString lists every flag for logging.
 */
using System;

namespace TALMEVIO.VPSX.DataType;

public class PJLOptions : TALMEVIO.VPSX.DataType.Base.AbstractOptions
{
  public bool DisplayAllJobEvents { get; set; }

  public bool DisplayPageEvents { get; set; }

  public bool DisplayInformationCodes { get; set; }

  public bool DoNotSendKeepAlive { get; set; }

  public bool DisablePageRangeCommands { get; set; }

  public bool DoNotSendEnterLanguage { get; set; }

  public bool DoNotSendDisplayKeyword { get; set; }

  public bool DoNotSendInfoIdCommand { get; set; }

  public bool DoNotSendJobControlSeparators { get; set; }

  public bool SuppressPostscriptErrors { get; set; }

  public bool DoNotRemoveJobSeparationCommands { get; set; }

  public bool SendMegaTrackAccountingData { get; set; }

  /// <summary>
  /// Every property is read from the same mask, so bits with no matching property are ignored and
  /// lost on a later ToInt32. IsValid is set so that ToInt32 will produce a value for this
  /// instance.
  /// </summary>
  public static PJLOptions FromInt32(int input)
  {
    VpsxPrinterPjlOptions printerPjlOptions = (VpsxPrinterPjlOptions) input;
    return new PJLOptions()
    {
      DisplayAllJobEvents = printerPjlOptions.HasFlag((Enum) VpsxPrinterPjlOptions.DisplayAllJobEvents),
      DisplayPageEvents = printerPjlOptions.HasFlag((Enum) VpsxPrinterPjlOptions.DisplayPageEvents),
      DisplayInformationCodes = printerPjlOptions.HasFlag((Enum) VpsxPrinterPjlOptions.DisplayInformationCodes),
      DoNotSendKeepAlive = printerPjlOptions.HasFlag((Enum) VpsxPrinterPjlOptions.DoNotSendKeepAlive),
      DisablePageRangeCommands = printerPjlOptions.HasFlag((Enum) VpsxPrinterPjlOptions.DisablePageRangeCommands),
      DoNotSendEnterLanguage = printerPjlOptions.HasFlag((Enum) VpsxPrinterPjlOptions.DoNotSendEnterLanguage),
      DoNotSendDisplayKeyword = printerPjlOptions.HasFlag((Enum) VpsxPrinterPjlOptions.DoNotSendDisplayKeyword),
      DoNotSendInfoIdCommand = printerPjlOptions.HasFlag((Enum) VpsxPrinterPjlOptions.DoNotSendInfoIdCommand),
      DoNotSendJobControlSeparators = printerPjlOptions.HasFlag((Enum) VpsxPrinterPjlOptions.DoNotSendJobControlSeparators),
      SuppressPostscriptErrors = printerPjlOptions.HasFlag((Enum) VpsxPrinterPjlOptions.SuppressPostscriptErrors),
      DoNotRemoveJobSeparationCommands = printerPjlOptions.HasFlag((Enum) VpsxPrinterPjlOptions.DoNotRemoveJobSeparationCommands),
      SendMegaTrackAccountingData = printerPjlOptions.HasFlag((Enum) VpsxPrinterPjlOptions.SendMegaTrackAccountingData),
      IsValid = true
    };
  }

  /// <summary>
  /// Returns null for an instance whose IsValid is false, such as one from FromString's fallback
  /// paths. Otherwise it starts from None and ORs in the flag for each true property, so FromInt32
  /// followed by ToInt32 gives back the input keeping only the bits the properties carry.
  /// </summary>
  public override int? ToInt32()
  {
    if (!this.IsValid)
      return new int?();
    VpsxPrinterPjlOptions printerPjlOptions = VpsxPrinterPjlOptions.None;
    if (this.DisplayAllJobEvents)
      printerPjlOptions |= VpsxPrinterPjlOptions.DisplayAllJobEvents;
    if (this.DisplayPageEvents)
      printerPjlOptions |= VpsxPrinterPjlOptions.DisplayPageEvents;
    if (this.DisplayInformationCodes)
      printerPjlOptions |= VpsxPrinterPjlOptions.DisplayInformationCodes;
    if (this.DoNotSendKeepAlive)
      printerPjlOptions |= VpsxPrinterPjlOptions.DoNotSendKeepAlive;
    if (this.DisablePageRangeCommands)
      printerPjlOptions |= VpsxPrinterPjlOptions.DisablePageRangeCommands;
    if (this.DoNotSendEnterLanguage)
      printerPjlOptions |= VpsxPrinterPjlOptions.DoNotSendEnterLanguage;
    if (this.DoNotSendDisplayKeyword)
      printerPjlOptions |= VpsxPrinterPjlOptions.DoNotSendDisplayKeyword;
    if (this.DoNotSendInfoIdCommand)
      printerPjlOptions |= VpsxPrinterPjlOptions.DoNotSendInfoIdCommand;
    if (this.DoNotSendJobControlSeparators)
      printerPjlOptions |= VpsxPrinterPjlOptions.DoNotSendJobControlSeparators;
    if (this.SuppressPostscriptErrors)
      printerPjlOptions |= VpsxPrinterPjlOptions.SuppressPostscriptErrors;
    if (this.DoNotRemoveJobSeparationCommands)
      printerPjlOptions |= VpsxPrinterPjlOptions.DoNotRemoveJobSeparationCommands;
    if (this.SendMegaTrackAccountingData)
      printerPjlOptions |= VpsxPrinterPjlOptions.SendMegaTrackAccountingData;
    return new int?((int) printerPjlOptions);
  }

  /// <summary>
  /// Parses with NumberStyles.HexNumber, which accepts surrounding whitespace but no 0x prefix. For
  /// example, "3F" parses to 63 before FromInt32 splits it, and "FFFFFFFF" parses to -1, which sets
  /// every bit. More than eight significant digits throw OverflowException, and other characters
  /// throw FormatException; the catch below handles both.
  /// </summary>
  public static PJLOptions FromString(string hex)
  {
    if (string.IsNullOrEmpty(hex))
      return new PJLOptions();
    try
    {
      return PJLOptions.FromInt32(int.Parse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture));
    }
    catch (Exception)
    {
      // Any parse failure gives a fresh instance whose IsValid this class does not set, so callers
      // get no exception and can tell failure from "0" only through IsValid.
      return new PJLOptions();
    }
  }

  public override string ToDebugString()
  {
    // Doubled braces in the interpolated string print as literal braces, and booleans print as
    // True or False, e.g. "TALMEVIO.VPSX.DataType.PJLOptions {DisplayAllJobEvents=False, ...}".
    return $"{this.GetType().FullName} {{DisplayAllJobEvents={this.DisplayAllJobEvents}, DisplayPageEvents={this.DisplayPageEvents}, DisplayInformationCodes={this.DisplayInformationCodes}, DoNotSendKeepAlive={this.DoNotSendKeepAlive}, DisablePageRangeCommands={this.DisablePageRangeCommands}, DoNotSendEnterLanguage={this.DoNotSendEnterLanguage}, DoNotSendDisplayKeyword={this.DoNotSendDisplayKeyword}, DoNotSendInfoIdCommand={this.DoNotSendInfoIdCommand}, DoNotSendJobControlSeparators={this.DoNotSendJobControlSeparators}, SuppressPostscriptErrors={this.SuppressPostscriptErrors}, DoNotRemoveJobSeparationCommands={this.DoNotRemoveJobSeparationCommands}, SendMegaTrackAccountingData={this.SendMegaTrackAccountingData}}}";
  }
}
