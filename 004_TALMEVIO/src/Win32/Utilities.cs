using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

internal static class Utilities
{
    /// <summary>
    /// Closes the handle unless it is null, invalid or already closed, so it can be used in finally
    /// blocks whatever state the handle reached.
    /// </summary>
    internal static void CloseSafeHandleIfValid(SafeHandle handle)
    {
        if (handle != null && !handle.IsInvalid && !handle.IsClosed)
        {
            handle.Close();
        }
    }
}
