using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// PORT_INFO_2W.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct PortInfo2
{
    public string pPortName;
    public string pMonitorName;
    public string pDescription;
    public uint fPortType;
    public uint Reserved;
}
