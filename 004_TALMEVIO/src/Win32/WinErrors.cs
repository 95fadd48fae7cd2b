namespace TALMEVIO.Win32;

/// <summary>
/// Error codes compared with Marshal.GetLastWin32Error.
/// </summary>
internal static class WinErrors
{
    internal const int ERROR_INSUFFICIENT_BUFFER = 122;
}
