using Microsoft.Extensions.Logging;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Logging;

public static class JobLoggerExtensions
{
    /// <summary>
    /// Adds the identifying details of a print job to what is logged next.
    /// </summary>
    public static StructuredLogBuilder WithJobDetails(this ILogger logger, ManagedJob job)
    {
        return logger
            .WithProperty("jobId", job.Id?.JobId)
            .WithProperty("printerId", job.Id?.PrinterId)
            .WithProperty("ippJobId", job.IppId)
            .WithProperty("owner", job.Owner)
            .WithProperty("sessionId", job.SessionId)
            .WithProperty("status", job.Status)
            .WithProperty("origin", job.Origin)
            .WithProperty("pdl", job.PDLMetadata);
    }
}
