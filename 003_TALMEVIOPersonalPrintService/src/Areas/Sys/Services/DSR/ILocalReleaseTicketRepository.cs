using TALMEVIO.Gateway.API.Models.PrintServer;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR
{
    /// <summary>
    /// Store of local release tickets, each persisted as a .json file named by ticket id.
    /// </summary>
    public interface ILocalReleaseTicketRepository
    { 
        /// <summary>
        ///     Gets all local release tickets known to the repository
        /// </summary>
        Task<IEnumerable<LocalReleaseTicket>> GetAllAsync();

        /// <summary>
        ///     Gets a local release ticket by ticket id
        /// </summary>
        Task<LocalReleaseTicket?> GetByIdAsync(string id);

        /// <summary>
        ///     Adds a new or updates an existing local release ticket in the repository
        /// </summary>
        /// <param name="obj">The new or updated local release ticket</param>
        /// <returns>The updated or added local release ticket</returns>
        Task<LocalReleaseTicket?> AddOrUpdateAsync(LocalReleaseTicket obj);

        /// <summary>
        ///     Deletes a local release ticket
        /// </summary>
        /// <param name="obj">The local release ticket to delete</param>
        /// <param name="retainInCache">
        ///     Whether to retain the local release ticket id, updated at properties in the cache
        ///     after deletion
        /// </param>
        /// <returns>The deleted local release ticket</returns>
        Task<LocalReleaseTicket?> DeleteAsync(LocalReleaseTicket obj, bool retainInCache = false);

        /// <summary>
        ///     Given the id of a local release ticket, this method returns the path of the
        ///     corresponding .json ticket file. 
        /// </summary>
        /// <param name="id">The id of the local release ticket</param>
        /// <returns>The path of the .json ticket file as a string</returns>
        string GetLocalReleaseTicketFilePath(string id);
    }
}
