using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// The NotifyData union of PRINTER_NOTIFY_INFO_DATA: either two DWORDs, or a byte count and a
/// pointer. adwData0 shares its place with cbBuf, and pBuf sits where the pointer alignment puts
/// it, so the sequential layout matches the union on 32 and 64 bit.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct PrinterNotifyInfoDataUnion
{
    public uint adwData0;
    public IntPtr pBuf;

    public uint cbBuf => adwData0;
}
