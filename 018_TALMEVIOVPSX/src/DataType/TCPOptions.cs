/*
 * Converts a TCP option bitmask to one boolean property per flag and back. FromString parses
 * hexadecimal text and passes it to FromInt32, which reads each flag and marks the instance valid.
 * ToInt32 rebuilds the mask only for a valid instance, and ToDebugString prints every flag. Empty
 * or bad text gives an instance that FromInt32 never set up.
 */
using System;

namespace TALMEVIO.VPSX.DataType;

public class TCPOptions : TALMEVIO.VPSX.DataType.Base.AbstractOptions
{
  public bool UseStandardLprPorts { get; set; }

  public bool SendPhysicalCopies { get; set; }

  public bool CloseConnectionAfterEachFile { get; set; }

  public bool SendDataFileBeforeControlFile { get; set; }

  public bool RetryDnsResolutionErrors { get; set; }

  public bool RefreshIpAddressFromDnsHourly { get; set; }

  public bool UseContentLengthEncodingForIpp { get; set; }

  public bool AlwaysRefreshIpAddressFromDns { get; set; }

  public bool LprSendJobTitle { get; set; }

  /// <summary>
  /// HasFlag is applied to the same cast mask for each property. Bits outside the nine properties
  /// are kept nowhere, so they do not survive a round trip through ToInt32.
  /// </summary>
  public static TCPOptions FromInt32(int input)
  {
    VpsxPrinterTcpOptions printerTcpOptions = (VpsxPrinterTcpOptions) input;
    return new TCPOptions()
    {
      UseStandardLprPorts = printerTcpOptions.HasFlag((Enum) VpsxPrinterTcpOptions.UseStandardLprPorts),
      SendPhysicalCopies = printerTcpOptions.HasFlag((Enum) VpsxPrinterTcpOptions.SendPhysicalCopies),
      CloseConnectionAfterEachFile = printerTcpOptions.HasFlag((Enum) VpsxPrinterTcpOptions.CloseConnectionAfterEachFile),
      SendDataFileBeforeControlFile = printerTcpOptions.HasFlag((Enum) VpsxPrinterTcpOptions.SendDataFileBeforeControlFile),
      RetryDnsResolutionErrors = printerTcpOptions.HasFlag((Enum) VpsxPrinterTcpOptions.RetryDnsResolutionErrors),
      RefreshIpAddressFromDnsHourly = printerTcpOptions.HasFlag((Enum) VpsxPrinterTcpOptions.RefreshIpAddressFromDnsHourly),
      UseContentLengthEncodingForIpp = printerTcpOptions.HasFlag((Enum) VpsxPrinterTcpOptions.UseContentLengthEncodingForIpp),
      AlwaysRefreshIpAddressFromDns = printerTcpOptions.HasFlag((Enum) VpsxPrinterTcpOptions.AlwaysRefreshIpAddressFromDns),
      LprSendJobTitle = printerTcpOptions.HasFlag((Enum) VpsxPrinterTcpOptions.LprSendJobTitle),
      IsValid = true
    };
  }

  /// <summary>
  /// Returns null when IsValid is false. For a valid instance with only SendPhysicalCopies and
  /// LprSendJobTitle true, the result is just those two flags ORed onto None.
  /// </summary>
  public override int? ToInt32()
  {
    if (!this.IsValid)
      return new int?();
    VpsxPrinterTcpOptions printerTcpOptions = VpsxPrinterTcpOptions.None;
    if (this.UseStandardLprPorts)
      printerTcpOptions |= VpsxPrinterTcpOptions.UseStandardLprPorts;
    if (this.SendPhysicalCopies)
      printerTcpOptions |= VpsxPrinterTcpOptions.SendPhysicalCopies;
    if (this.CloseConnectionAfterEachFile)
      printerTcpOptions |= VpsxPrinterTcpOptions.CloseConnectionAfterEachFile;
    if (this.SendDataFileBeforeControlFile)
      printerTcpOptions |= VpsxPrinterTcpOptions.SendDataFileBeforeControlFile;
    if (this.RetryDnsResolutionErrors)
      printerTcpOptions |= VpsxPrinterTcpOptions.RetryDnsResolutionErrors;
    if (this.RefreshIpAddressFromDnsHourly)
      printerTcpOptions |= VpsxPrinterTcpOptions.RefreshIpAddressFromDnsHourly;
    if (this.UseContentLengthEncodingForIpp)
      printerTcpOptions |= VpsxPrinterTcpOptions.UseContentLengthEncodingForIpp;
    if (this.AlwaysRefreshIpAddressFromDns)
      printerTcpOptions |= VpsxPrinterTcpOptions.AlwaysRefreshIpAddressFromDns;
    if (this.LprSendJobTitle)
      printerTcpOptions |= VpsxPrinterTcpOptions.LprSendJobTitle;
    return new int?((int) printerTcpOptions);
  }

  /// <summary>
  /// Accepts hex digits only, with optional surrounding whitespace. "0" gives a valid instance with
  /// every property false, "" or null returns early without parsing, and "G1" fails and is caught.
  /// </summary>
  public static TCPOptions FromString(string hex)
  {
    if (string.IsNullOrEmpty(hex))
      return new TCPOptions();
    try
    {
      return TCPOptions.FromInt32(int.Parse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture));
    }
    catch (Exception)
    {
      // A caller can tell a failed parse from "0" only through IsValid, which FromInt32 sets and
      // this path does not.
      return new TCPOptions();
    }
  }

  public override string ToDebugString()
  {
    return $"{this.GetType().FullName} {{UseStandardLprPorts={this.UseStandardLprPorts}, SendPhysicalCopies={this.SendPhysicalCopies}, CloseConnectionAfterEachFile={this.CloseConnectionAfterEachFile}, SendDataFileBeforeControlFile={this.SendDataFileBeforeControlFile}, RetryDnsResolutionErrors={this.RetryDnsResolutionErrors}, RefreshIpAddressFromDnsHourly={this.RefreshIpAddressFromDnsHourly}, UseContentLengthEncodingForIpp={this.UseContentLengthEncodingForIpp}, AlwaysRefreshIpAddressFromDns={this.AlwaysRefreshIpAddressFromDns}, LprSendJobTitle={this.LprSendJobTitle}}}";
  }
}
