using System.ComponentModel;

namespace TALMEVIO.Win32;

/// <summary>
/// Base of the Windows API exceptions. The message-only constructor takes the error code from the
/// last failed P/Invoke call, so it must be thrown straight after that call.
/// </summary>
public class WindowsException : Win32Exception
{
    public WindowsException(string message) : base(message) { }

    public WindowsException(int error, string message) : base(error, message) { }

    public WindowsException(WindowsErrorCode error, string message) : base((int)error, message) { }

    /// <summary>
    /// The native error code as a <see cref="Win32.WindowsErrorCode"/>; a code with no named
    /// member keeps its number.
    /// </summary>
    public WindowsErrorCode WindowsErrorCode => (WindowsErrorCode)NativeErrorCode;
}
