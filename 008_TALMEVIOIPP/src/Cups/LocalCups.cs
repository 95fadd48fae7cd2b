using System;
using System.Threading.Tasks;

namespace TALMEVIO.Cups
{
   public static class LocalCups
   {
      /// <summary>
      /// The scheduler's own IPP URI of a local queue, or null when the queue does not exist or
      /// announces none.
      /// </summary>
      public static async Task<Uri?> GetUriAsync(string printer)
      {
         var options = await LocalCupsInterface.GetOptionsAsync(printer);
         return options.TryGetValue("printer-uri-supported", out var uri) ? new Uri(uri) : null;
      }
   }
}
