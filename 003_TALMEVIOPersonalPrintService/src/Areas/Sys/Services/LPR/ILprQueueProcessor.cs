using TALMEVIO.Gateway.API.Models.Audit;
using Microsoft.Extensions.Options;
using TALMEVIO.LPR;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.LPR;
/// <summary>
/// Backs the LPR server: allocating, filling, queuing or aborting jobs received on a queue.
/// </summary>
public interface ILprQueueProcessor
{
    /// <summary>
    ///     Allocates a job
    /// </summary>
    /// <param name="queueName">The LPR queue we received the job on</param>
    /// <returns>A task to track the completion of the operation</returns>
    Task<LPRJob> AllocateJobAsync(string queueName);

    /// <summary>
    ///     Retrieves any local job data - e.g. for Local Release Service or Direct
    ///     Secure Release jobs, we already cache the print stream from the server to disk
    /// </summary>
    /// <param name="job">The job to retrieve</param>
    /// <returns>A task to track the completion of the operation</returns>
    Task<bool> RetrieveLocalJobDataAsync(LPRJob job);

    /// <summary>
    /// Hands a fully received job on for processing. The result reports whether it was accepted.
    /// </summary>
    Task<bool> EnqueueJobAsync(LPRJob job);

    /// <summary>
    /// Drops a job whose receipt did not complete.
    /// </summary>
    Task AbortJobAsync(LPRJob job);
}
