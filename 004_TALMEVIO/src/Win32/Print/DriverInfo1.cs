using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// DRIVER_INFO_1W.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct DriverInfo1
{
    public string pName;
}
