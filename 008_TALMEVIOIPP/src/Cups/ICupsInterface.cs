using System.Collections.Generic;
using System.Threading.Tasks;
using TALMEVIO.Cups.Models;

namespace TALMEVIO.Cups
{
   /// <summary>
   /// The local CUPS scheduler's destinations (print queues) and their jobs.
   /// </summary>
   public interface ICupsInterface
   {
      Task AddOrModifyDestinationAsync(string name, string deviceUri, string? model, IDictionary<string, string>? options,
         string? info, string? location, string? ppdFile, bool enabled, bool shared);

      Task DeleteDestinationAsync(string name, string? instance = null);

      IEnumerable<CupsDestination> GetDestinations();

      Task<IEnumerable<CupsDestination>> GetDestinationsAsync();

      IEnumerable<CupsJob> GetJobs(string destination);

      Task SetDefaultDestinationAsync(string name, string? instance = null);
   }
}
