using Microsoft.Win32.SafeHandles;

namespace TALMEVIO.Win32.SafeHandles;

/// <summary>
/// A change notification handle from FindFirstPrinterChangeNotification, which returns
/// INVALID_HANDLE_VALUE on failure. Closed with FindClosePrinterChangeNotification.
/// </summary>
public sealed class SafePrinterChangeNotificationHandle : SafeHandleZeroOrMinusOneIsInvalid
{
    public SafePrinterChangeNotificationHandle() : base(true)
    {
    }

    protected override bool ReleaseHandle()
    {
        return UnsafeNativeMethods.FindClosePrinterChangeNotification(handle);
    }
}
