using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// INFCONTEXT, a position in an open INF file. It is opaque and only passed back to setupapi.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct INFCONTEXT
{
    public IntPtr Inf;
    public IntPtr CurrentInf;
    public uint Section;
    public uint Line;
}
