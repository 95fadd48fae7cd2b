namespace TALMEVIO.Win32;

/// <summary>
/// The fdwOptions of FindFirstPrinterChangeNotification (PRINTER_NOTIFY_CATEGORY_*).
/// </summary>
[Flags]
public enum PrinterChangeOptions : uint
{
    None = 0,
    NotifyCategoryAll = 0x00001000,
    NotifyCategory3D = 0x00002000,
}
