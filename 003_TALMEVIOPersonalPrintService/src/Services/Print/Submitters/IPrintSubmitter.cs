/*
 * Submits a job's data stream under one PrintProtocol, which each implementation reports through
 * Protocol, and yields a JobSubmitResult.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.IO;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters
{
    public interface IPrintSubmitter
    {
        PrintProtocol Protocol { get; }
        Task<JobSubmitResult> SubmitAsync(Stream source, ManagedJob job, CancellationToken cancellationToken = default);
    }
}
