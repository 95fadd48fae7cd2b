using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// Asks a printer driver what the device can do. Every call goes to the driver, with the printer's
/// default settings.
/// </summary>
[SupportedOSPlatform("windows")]
public class DeviceCapabilities
{
    /// <summary>
    /// Each entry of the DC_PERSONALITY list is a 32-character buffer.
    /// </summary>
    private const int PersonalityLength = 32;

    public string DeviceName { get; }
    public string? PortName { get; }

    public DeviceCapabilities(string deviceName, string? portName)
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            throw new PlatformNotSupportedException();

        DeviceName = deviceName;
        PortName = portName;
    }

    public bool IsColorDevice() => Query(DeviceCapability.ColorDevice) == 1;

    public bool IsDuplexSupported() => Query(DeviceCapability.Duplex) == 1;

    public bool IsStaplingSupported() => Query(DeviceCapability.Staple) > 0;

    /// <summary>
    /// Pages per minute; throws when the driver does not report a rate.
    /// </summary>
    public int GetPrintRatePPM()
    {
        var ppm = Query(DeviceCapability.PrintRatePpm);
        if (ppm < 0)
            throw new Win32PrintException($"Could not retrieve print rate of printer '{DeviceName}'");
        return ppm;
    }

    /// <summary>
    /// The page description languages of the device, such as "PCL" or "PostScript".
    /// </summary>
    public List<string> GetPDLsSupported()
    {
        var count = Query(DeviceCapability.Personality);
        if (count < 0)
            throw new Win32PrintException($"Could not determine supported PDLs of printer '{DeviceName}'");

        var result = new List<string>();
        if (count == 0)
            return result;

        var buffer = IntPtr.Zero;
        try
        {
            buffer = Marshal.AllocHGlobal(count * PersonalityLength * sizeof(char));
            count = UnsafeNativeMethods.DeviceCapabilities(DeviceName, PortName, DeviceCapability.Personality, buffer, IntPtr.Zero);
            if (count < 0)
                throw new Win32PrintException($"Could not retrieve supported PDLs of printer '{DeviceName}'");

            for (var i = 0; i < count; i++)
            {
                // An entry that fills all 32 characters has no terminator, so the length is fixed
                // and the text is cut at the first NUL.
                var entry = Marshal.PtrToStringUni(buffer + (i * PersonalityLength * sizeof(char)), PersonalityLength);
                var nul = entry.IndexOf('\0');
                result.Add(nul >= 0 ? entry[..nul] : entry);
            }
        }
        finally
        {
            if (buffer != IntPtr.Zero)
                Marshal.FreeHGlobal(buffer);
        }

        return result;
    }

    private int Query(DeviceCapability capability)
    {
        return UnsafeNativeMethods.DeviceCapabilities(DeviceName, PortName, capability, IntPtr.Zero, IntPtr.Zero);
    }
}
