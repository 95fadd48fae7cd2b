using System;

namespace TALMEVIO.VPSX.DataType;

/// <summary>
/// Mail flag set stored as an int bitmask; the bools mirror VpsxPrinterMailOptions bits and
/// NotifyWith covers the two message-content bits.
/// </summary>
public class MailOptions : TALMEVIO.VPSX.DataType.Base.AbstractOptions
{
  public bool NotifyWhenDelivered { get; set; }

  public bool NotifyWhenFailed { get; set; }

  public bool NotifyWhenDelayed { get; set; }

  public NotifyWithValue NotifyWith { get; set; }

  public bool ShowServerCommandsAndReplies { get; set; }

  /// <summary>
  /// Bits with no matching property are dropped; when both content bits are set, FullMessage wins.
  /// The result is always marked valid.
  /// </summary>
  public static MailOptions FromInt32(int input)
  {
    VpsxPrinterMailOptions printerMailOptions = (VpsxPrinterMailOptions) input;
    return new MailOptions()
    {
      NotifyWhenDelivered = printerMailOptions.HasFlag((Enum) VpsxPrinterMailOptions.NotifyWhenDelivered),
      NotifyWhenFailed = printerMailOptions.HasFlag((Enum) VpsxPrinterMailOptions.NotifyWhenFailed),
      NotifyWhenDelayed = printerMailOptions.HasFlag((Enum) VpsxPrinterMailOptions.NotifyWhenDelayed),
      NotifyWith = printerMailOptions.HasFlag((Enum) VpsxPrinterMailOptions.NotifyWithFullMessage) ? NotifyWithValue.FullMessage : (printerMailOptions.HasFlag((Enum) VpsxPrinterMailOptions.NotifyWithHeaders) ? NotifyWithValue.Headers : NotifyWithValue.None),
      ShowServerCommandsAndReplies = printerMailOptions.HasFlag((Enum) VpsxPrinterMailOptions.ShowServerCommandsAndReplies),
      IsValid = true
    };
  }

  /// <summary>
  /// An instance that was never decoded (IsValid false) returns null rather than 0.
  /// </summary>
  public override int? ToInt32()
  {
    if (!this.IsValid)
      return new int?();
    VpsxPrinterMailOptions printerMailOptions = VpsxPrinterMailOptions.None;
    if (this.NotifyWhenDelivered)
      printerMailOptions |= VpsxPrinterMailOptions.NotifyWhenDelivered;
    if (this.NotifyWhenFailed)
      printerMailOptions |= VpsxPrinterMailOptions.NotifyWhenFailed;
    if (this.NotifyWhenDelayed)
      printerMailOptions |= VpsxPrinterMailOptions.NotifyWhenDelayed;
    if (this.NotifyWith == NotifyWithValue.FullMessage)
      printerMailOptions |= VpsxPrinterMailOptions.NotifyWithFullMessage;
    if (this.NotifyWith == NotifyWithValue.Headers)
      printerMailOptions |= VpsxPrinterMailOptions.NotifyWithHeaders;
    if (this.ShowServerCommandsAndReplies)
      printerMailOptions |= VpsxPrinterMailOptions.ShowServerCommandsAndReplies;
    return new int?((int) printerMailOptions);
  }

  /// <summary>
  /// Input is hex without a 0x prefix. Null, empty, malformed or overflowing text gives an invalid
  /// instance instead of throwing.
  /// </summary>
  public static MailOptions FromString(string hex)
  {
    if (string.IsNullOrEmpty(hex))
      return new MailOptions();
    try
    {
      return MailOptions.FromInt32(int.Parse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture));
    }
    catch (Exception)
    {
      return new MailOptions();
    }
  }

  public override string ToDebugString()
  {
    return $"{this.GetType().FullName} {{NotifyWhenDelivered={this.NotifyWhenDelivered}, NotifyWhenFailed={this.NotifyWhenFailed}, NotifyWhenDelayed={this.NotifyWhenDelayed}, NotifyWith={this.NotifyWith}, ShowServerCommandsAndReplies={this.ShowServerCommandsAndReplies}}}";
  }
}
