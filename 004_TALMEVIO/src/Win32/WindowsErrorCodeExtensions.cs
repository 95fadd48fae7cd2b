using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

public static class WindowsErrorCodeExtensions
{
    /// <summary>
    /// True when the error saved by the last P/Invoke call declared with SetLastError equals the
    /// given code.
    /// </summary>
    public static bool WasLastError(this WindowsErrorCode errorCode)
    {
        return Marshal.GetLastPInvokeError() == (int)errorCode;
    }
}
