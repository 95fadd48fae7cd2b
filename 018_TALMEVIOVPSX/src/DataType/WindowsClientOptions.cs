/*
 * Wraps a Windows client option bitmask that holds one flag, EnableImpressClientConversions,
 * converting it from hexadecimal text or an integer and back to an integer. ToInt32 returns null
 * unless FromInt32 marked the instance valid.
 */
using System;

namespace TALMEVIO.VPSX.DataType;

public class WindowsClientOptions : TALMEVIO.VPSX.DataType.Base.AbstractOptions
{
  public bool EnableImpressClientConversions { get; set; }

  public static WindowsClientOptions FromInt32(int input)
  {
    // Any other bits in input are discarded, so ToInt32 returns at most this single flag.
    VpsxPrinterWindowsClientOptions clientOptions = (VpsxPrinterWindowsClientOptions) input;
    return new WindowsClientOptions()
    {
      EnableImpressClientConversions = clientOptions.HasFlag((Enum) VpsxPrinterWindowsClientOptions.EnableImpressClientConversions),
      IsValid = true
    };
  }

  public override int? ToInt32()
  {
    if (!this.IsValid)
      return new int?();
    VpsxPrinterWindowsClientOptions clientOptions = VpsxPrinterWindowsClientOptions.None;
    if (this.EnableImpressClientConversions)
      clientOptions |= VpsxPrinterWindowsClientOptions.EnableImpressClientConversions;
    return new int?((int) clientOptions);
  }

  /// <summary>
  /// Empty, null or unparsable text gives a fresh instance instead of throwing, and that instance's
  /// ToInt32 returns null when IsValid is false.
  /// </summary>
  public static WindowsClientOptions FromString(string hex)
  {
    if (string.IsNullOrEmpty(hex))
      return new WindowsClientOptions();
    try
    {
      return WindowsClientOptions.FromInt32(int.Parse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture));
    }
    catch (Exception)
    {
      return new WindowsClientOptions();
    }
  }

  public override string ToDebugString()
  {
    return $"{this.GetType().FullName} {{EnableImpressClientConversions={this.EnableImpressClientConversions}}}";
  }
}
