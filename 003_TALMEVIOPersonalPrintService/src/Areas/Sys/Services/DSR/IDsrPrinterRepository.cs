using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;

/// <summary>
/// Store of printers used as Direct Secure Release destinations.
/// </summary>
public interface IDsrPrinterRepository
{
    /// <summary>
    ///     Gets a list of managed DSR printers
    /// </summary>
    Task<IEnumerable<ManagedPrinter>> GetAllAsync();

    /// <summary>
    ///     Gets the DSR managed printer matching the specified id
    /// </summary>
    /// <param name="id">The id of the printer to find</param>
    /// <returns>The printer that matches the pass in id or null if not found</returns>
    Task<ManagedPrinter?> GetByIdAsync(ManagedPrinterId id);

    /// <summary>
    ///     Adds or updates a managed DSR printer
    /// </summary>
    /// <param name="obj">The printer to add or update</param>
    /// <returns>The added or updated printer</returns>
    Task<ManagedPrinter?> AddOrUpdateAsync(ManagedPrinter obj);

    /// <summary>
    ///     Deletes the managed DSR printer from the repository
    /// </summary>
    /// <param name="obj">The printer to delete</param>
    /// <param name="retainInCache">
    ///     Whether to retain the printer name, ip address, lpd queue, ipp url, created at, and
    ///     updated at properties in the cache after deletion
    /// </param>
    /// <returns>The deleted printer</returns>
    Task<ManagedPrinter?> DeleteAsync(ManagedPrinter obj, bool retainInCache = false);
}
