using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// PORT_INFO_1W.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct PortInfo1
{
    public string Name;
}
