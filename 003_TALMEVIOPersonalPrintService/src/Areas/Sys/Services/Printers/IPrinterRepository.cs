using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers
{
    /// <summary>
    ///     Describes the kind of change on a printer
    /// </summary>
    public enum PrinterChangeEventType
    {
        /// <summary>
        /// Printer was added
        /// </summary>
        Added,
        /// <summary>
        /// Printer was updated
        /// </summary>
        Updated,
        /// <summary>
        /// Printer was removed/deleted
        /// </summary>
        Deleted,
    }
    /// <summary>
    ///     Represents a single managed printer repository
    /// </summary>
    public interface IPrinterRepository {
        /// <summary>
        ///     Gets a managed printer by id
        /// </summary>
        Task<ManagedPrinter?> GetByIdAsync(ManagedPrinterId id);

        /// <summary>
        ///     Gets all managed printers known to the repository
        /// </summary>
        /// <returns>a set of all managed printers</returns>
        Task<IEnumerable<ManagedPrinter>> GetAllAsync();

        /// <summary>
        ///     Adds a new or updates an existing managed printer in the repository
        /// </summary>
        /// <param name="printer">The new or updated printer</param>
        /// <returns>The updated or added printer</returns>
        Task<ManagedPrinter?> AddOrUpdateAsync(ManagedPrinter printer);
        
        /// <summary>
        ///     Deletes a printer
        /// </summary>
        /// <param name="printer">The printer to delete</param>
        /// <param name="retainInCache">
        ///     Whether to retain the printer id, port, created at, and updated at properties in the cache after deletion
        /// </param>
        /// <returns>The deleted printer</returns>
        Task<ManagedPrinter?> DeleteAsync(ManagedPrinter printer, bool retainInCache = false);
        
        /// <summary>
        ///     Notifies listeners of changes to the set of printers known to the printer
        ///     repository
        /// </summary>
        event EventHandler<PrinterChangeEvent>? PrintersChanged;
    }

  

}
