/*
 * Exception subclass of WindowsException whose constructors only forward their arguments to the
 * base.
 */
using TALMEVIO.Win32;

namespace TALMEVIO.Win32.Print
{
   public class Win32PrintException:WindowsException
   {
      public Win32PrintException(string message) : base(message) { }
      public Win32PrintException(int errorCode, string message) : base(errorCode, message) { }
   }
}
