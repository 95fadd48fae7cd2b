using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// The header of PRINTER_NOTIFY_INFO. Count PRINTER_NOTIFY_INFO_DATA entries follow it, aligned
/// for their pointer member. The pointer-sized field laid over Version gives the header that
/// alignment, so its size is the offset of the first entry: 12 bytes on 32 bit, 16 on 64 bit.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct PrinterNotifyInfo
{
    [FieldOffset(0)]
    private readonly IntPtr _alignment;

    [FieldOffset(0)]
    public uint Version;

    [FieldOffset(4)]
    public uint Flags;

    [FieldOffset(8)]
    public uint Count;
}
