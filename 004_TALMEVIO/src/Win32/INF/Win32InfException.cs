/*
 * Subclass of WindowsException whose constructors pass a message, optionally with an integer error
 * code, straight to the base.
 */
namespace TALMEVIO.Win32.INF
{
    public class Win32InfException : WindowsException
    {
        public Win32InfException(string message) : base(message)
        {

        }

        public Win32InfException(int errorCode, string message) : base(errorCode, message)
        {

        }
    }
}
