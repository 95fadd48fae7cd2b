using Microsoft.Win32.SafeHandles;

namespace TALMEVIO.Win32.SafeHandles;

/// <summary>
/// The PRINTER_NOTIFY_INFO buffer returned by FindNextPrinterChangeNotification. It is null when
/// the spooler has no field data to report, and is freed with FreePrinterNotifyInfo.
/// </summary>
public sealed class SafePrinterNotifyInfoHandle : SafeHandleZeroOrMinusOneIsInvalid
{
    public SafePrinterNotifyInfoHandle() : base(true)
    {
    }

    protected override bool ReleaseHandle()
    {
        return UnsafeNativeMethods.FreePrinterNotifyInfo(handle);
    }
}
