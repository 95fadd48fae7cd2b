using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;

/// <summary>
///     Defines a provider that retrieves the metadata of a print job
/// </summary>
public interface IJobMetadataProvider
{
    /// <summary>
    ///     Retrieves the metadata for the specified job
    /// </summary>
    /// <param name="job">The job to retrieve metadata for</param>
    Task RetrieveMetadataAsync(ManagedJob job);
}
