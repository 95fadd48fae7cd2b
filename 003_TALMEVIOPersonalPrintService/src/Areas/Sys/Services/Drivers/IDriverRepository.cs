using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Drivers;
/// <summary>
/// Store of managed drivers and their download locations.
/// </summary>
public interface IDriverRepository {
    /// <summary>
    /// Gets a driver by its ID.
    /// </summary>
    /// <param name="id">Driver ID</param>
    /// <returns>Driver</returns>
    Task<ManagedDriver?> GetByIdAsync(string id);

    /// <summary>
    /// Gets all drivers.
    /// </summary>
    /// <returns>List of drivers</returns>
    Task<IEnumerable<ManagedDriver>> GetAllAsync();

    /// <summary>
    /// Add or update a driver.
    /// </summary>
    /// <param name="driver">Driver</param>
    /// <returns>Added or updated driver</returns>
    Task<ManagedDriver?> AddOrUpdateAsync(ManagedDriver driver);

    /// <summary>
    /// Delete a driver.
    /// </summary>
    /// <param name="driver">Driver</param>
    /// <param name="retainInCache">
    ///     Whether to retain the writeFilter, driverUri, uploadCompletedUri, inf, checksum, lastModified, checksumMsec,
    ///     missing, created at and updated at properties.
    /// </param>
    /// <returns>Deleted driver</returns>
    Task<ManagedDriver?> DeleteAsync(ManagedDriver driver, bool retainInCache = false);

    /// <summary>
    /// Local path a driver with this id is downloaded to.
    /// </summary>
    string GetDriverDownloadPath(string id);
}
