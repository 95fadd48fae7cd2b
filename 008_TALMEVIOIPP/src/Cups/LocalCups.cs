using System;
using System.Linq;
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
         var destinations = await new LocalCupsInterface().GetDestinationsAsync();
         var destination = destinations.FirstOrDefault(d => d.Name == printer && d.Instance == null);
         if (destination == null || !destination.Options.TryGetValue("printer-uri-supported", out var uri))
         {
            return null;
         }
         return new Uri(uri);
      }
   }
}
