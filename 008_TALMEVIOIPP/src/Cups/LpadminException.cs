using System;

namespace TALMEVIO.Cups
{
   /// <summary>
   /// lpadmin refused a change; the message is the tool's own error text.
   /// </summary>
   public class LpadminException : Exception
   {
      public LpadminException(string message) : base(message)
      {
      }
   }
}
