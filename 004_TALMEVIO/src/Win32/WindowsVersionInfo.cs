using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace TALMEVIO.Win32;

/// <summary>
/// Reads the real Windows version through RtlGetVersion, which is not subject to the
/// compatibility shims that affect GetVersionEx.
/// </summary>
[SupportedOSPlatform("windows")]
public static class WindowsVersionInfo
{
    private const byte VER_NT_WORKSTATION = 1;

    /// <summary>
    /// True for domain controllers and servers, false for workstation editions.
    /// </summary>
    public static bool IsWindowsServer()
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) { throw new PlatformNotSupportedException(); }

        var info = new OSVERSIONINFOEX { dwOSVersionInfoSize = (uint)Marshal.SizeOf<OSVERSIONINFOEX>() };
        var status = UnsafeNativeMethods.RtlGetVersion(ref info);
        if (status != 0) { throw new WindowsException(status, "Could not retrieve the Windows version"); }

        return info.wProductType != VER_NT_WORKSTATION;
    }
}
