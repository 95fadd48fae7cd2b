using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;

/// <summary>
///     Defines a resolver of the session a print job belongs to
/// </summary>
public interface ISessionIDResolver
{
    /// <summary>
    ///     Resolves the session id for the specified job
    /// </summary>
    /// <param name="job">The job to resolve the session for</param>
    /// <returns>The session id</returns>
    string ResolveSessionId(ManagedJob job);
}
