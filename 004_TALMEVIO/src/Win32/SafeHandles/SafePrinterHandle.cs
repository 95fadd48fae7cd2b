using Microsoft.Win32.SafeHandles;

namespace TALMEVIO.Win32.SafeHandles;

/// <summary>
/// A spooler handle from OpenPrinter, OpenPrinter2 or AddPrinter, closed with ClosePrinter.
/// </summary>
public sealed class SafePrinterHandle : SafeHandleZeroOrMinusOneIsInvalid
{
    public SafePrinterHandle() : base(true)
    {
    }

    public SafePrinterHandle(IntPtr handle, bool ownsHandle) : base(ownsHandle)
    {
        SetHandle(handle);
    }

    protected override bool ReleaseHandle()
    {
        return UnsafeNativeMethods.ClosePrinter(handle);
    }
}
