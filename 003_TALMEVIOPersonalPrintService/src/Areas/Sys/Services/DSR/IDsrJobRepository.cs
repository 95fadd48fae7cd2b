using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;

/// <summary>
/// Store for jobs held for secure or local release. Each job has a spool file and a .json attribute
/// file keyed by its id.
/// </summary>
public interface IDsrJobRepository {
    /// <summary>
    ///     Gets all managed jobs known to the repository
    /// </summary>
    Task<IEnumerable<ManagedJob>> GetAllAsync();

    /// <summary>
    ///     Gets all managed jobs known to the repository for a given printer
    /// </summary>
    Task<IEnumerable<ManagedJob>> GetAllForPrinterAsync(ManagedPrinterId printer);

    /// <summary>
    ///     Gets a managed job by id
    /// </summary>
    Task<ManagedJob?> GetByIdAsync(ManagedJobId id);

    /// <summary>
    ///     Adds a new or updates an existing managed job in the repository
    /// </summary>
    /// <param name="obj">The new or updated job</param>
    /// <returns>The updated or added job</returns>
    Task<ManagedJob?> AddOrUpdateAsync(ManagedJob obj);

    /// <summary>
    ///     Deletes a job
    /// </summary>
    /// <param name="obj">The job to delete</param>
    /// <param name="retainInCache">
    ///     Whether to retain the job id, created at, and updated at properties in the cache after deletion
    /// </param>
    /// <returns>The deleted job</returns>
    Task<ManagedJob?> DeleteAsync(ManagedJob obj, bool retainInCache = false);

    /// <summary>
    ///     Given the id of a job, this method returns the path of the spool file corresponding
    ///     to the id.
    /// </summary>
    /// <param name="id">The job id</param>
    /// <returns>The file path of the spool file as a string</returns>
    string GetSpoolFilePath(ManagedJobId id);

    /// <summary>
    ///     Given the id of a job, this method returns the path of the corresponding .json
    ///     attribute file that holds the metadata of the job. 
    /// </summary>
    /// <param name="id">The job id</param>
    /// <returns>The file path of the attribute file as a string</returns>
    string GetAttributeFilePath(ManagedJobId id);
}
