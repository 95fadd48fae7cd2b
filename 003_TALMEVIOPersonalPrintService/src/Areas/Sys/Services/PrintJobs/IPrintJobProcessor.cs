using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;

/// <summary>
///     Defines a processor for spooled print jobs
/// </summary>
public interface IPrintJobProcessor
{
    /// <summary>
    ///     Processes the specified job
    /// </summary>
    /// <param name="job">The job to process</param>
    Task ProcessJobAsync(ManagedJob job);
}
