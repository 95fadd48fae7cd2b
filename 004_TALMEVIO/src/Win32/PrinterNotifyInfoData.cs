using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// PRINTER_NOTIFY_INFO_DATA, the value of one field of one printer or job. Id is the job id for
/// jobs.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct PrinterNotifyInfoData
{
    public PrinterOrJobNotifyType Type;
    public ushort Field;
    public uint Reserved;
    public uint Id;
    public PrinterNotifyInfoDataUnion NotifyData;
}
