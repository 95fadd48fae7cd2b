/*
 * Holds six printer switches as bools and converts them to and from the VpsxPrinterWindowsOptions
 * bit flags, either as an int or as hex text. FromString parses the hex and passes the number to
 * FromInt32, which tests each flag. ToInt32 ORs the true switches back together, and the inherited
 * ToString prints that number as hex, so FromString and ToString are a matching pair. FromInt32
 * sets IsValid. The empty objects that FromString returns on bad input leave IsValid false, which
 * makes ToInt32 and ToString return null.
 */
using TALMEVIO.VPSX.DataType.Base;
using System.Globalization;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.DataType;

public class WindowsOptions : AbstractOptions
{
    /// <summary>
    /// Create Direct Printer
    /// </summary>
    public bool CreateDirectPrinter { get; set; }

    /// <summary>
    /// Force LPR for Driver Printers
    /// </summary>
    public bool UseLpr { get; set; }

    /// <summary>
    /// Disable Windows Auto-updates for drivers
    /// </summary>
    public bool DisableAutoDriverUpdates { get; set; }

    /// <summary>
    /// For Direct Printers; disable secure release
    /// </summary>
    public bool DisableDirectSecureRelease { get; set; }

    /// <summary>
    /// Enable Policy Printing
    /// </summary>
    public bool EnablePolicyPrinting { get; set; }

    /// <summary>
    /// Use IPPS for Driver Printers
    /// </summary>
    public bool UseIpps { get; set; }

    /// <summary>
    /// Casts the int to the flag enum and sets each bool from its flag, and the result always has
    /// IsValid true. Bits that match none of the six flags are dropped, so a later ToInt32 can
    /// return a different number than the input.
    /// </summary>
    public static WindowsOptions FromInt32(int input)
    {
        var value = (VpsxPrinterWindowsOptions)input;

        return new WindowsOptions
        {
            CreateDirectPrinter = value.HasFlag(VpsxPrinterWindowsOptions.CreateDirectPrinter),
            UseLpr = value.HasFlag(VpsxPrinterWindowsOptions.UseLpr),
            DisableAutoDriverUpdates = value.HasFlag(VpsxPrinterWindowsOptions.DisableAutoDriverUpdates),
            DisableDirectSecureRelease = value.HasFlag(VpsxPrinterWindowsOptions.DisableDirectSecureRelease),
            EnablePolicyPrinting = value.HasFlag(VpsxPrinterWindowsOptions.EnablePolicyPrinting),
            UseIpps = value.HasFlag(VpsxPrinterWindowsOptions.UseIpps),
            IsValid = true
        };
    }

    /// <summary>
    /// Rebuilds the number by starting from no flags and OR-ing in one flag for each true switch.
    /// With every switch false it returns 0, which is not the same as the null it returns when
    /// IsValid is false.
    /// </summary>
    public override int? ToInt32()
    {
        if (!IsValid)
            return null;

        // The literal 0 converts to any enum, giving an empty flag set.
        VpsxPrinterWindowsOptions output = 0;

        if (CreateDirectPrinter)
            output |= VpsxPrinterWindowsOptions.CreateDirectPrinter;

        if (UseLpr)
            output |= VpsxPrinterWindowsOptions.UseLpr;

        if (DisableAutoDriverUpdates)
            output |= VpsxPrinterWindowsOptions.DisableAutoDriverUpdates;

        if (DisableDirectSecureRelease)
            output |= VpsxPrinterWindowsOptions.DisableDirectSecureRelease;

        if (EnablePolicyPrinting)
            output |= VpsxPrinterWindowsOptions.EnablePolicyPrinting;

        if (UseIpps)
            output |= VpsxPrinterWindowsOptions.UseIpps;

        return (int)output;
    }

    /// <summary>
    /// Parses the text as hexadecimal with the invariant culture, then hands the number to
    /// FromInt32. Leading or trailing spaces are accepted, but a "0x" prefix is not. Eight digits
    /// with the top bit set, such as FFFFFFFF, parse as a negative int.
    /// </summary>
    public static WindowsOptions FromString(string? hex)
    {
        // Null or empty text gives an object with every switch false and IsValid false.
        if (string.IsNullOrEmpty(hex))
            return new();

        try
        {
            return FromInt32(int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }
        catch (Exception)
        {
            // Catching every exception turns bad characters and values too large for 32 bits into
            // the same invalid result as empty text. The caller cannot tell these cases apart.
            return new();
        }
    }

    /// <summary>
    /// In a $$ raw string the {{...}} pairs are interpolation holes and single braces are literal
    /// text, so the field list appears inside literal braces.
    /// </summary>
    public override string ToDebugString() => $$"""{{CreateDirectPrinter}} {CreateDirectPrinter={{CreateDirectPrinter}}, UseLpr={{UseLpr}}, DisableAutoDriverUpdates={{DisableAutoDriverUpdates}}, DisableDirectSecureRelease={{DisableDirectSecureRelease}}, EnablePolicyPrinting={{EnablePolicyPrinting}}, UseIpps={{UseIpps}}}""";
}
