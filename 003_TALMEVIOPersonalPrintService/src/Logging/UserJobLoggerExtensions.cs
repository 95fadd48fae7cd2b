using Microsoft.Extensions.Logging;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Logging;

public static class UserJobLoggerExtensions
{
    /// <summary>
    /// The job details of <see cref="JobLoggerExtensions.WithJobDetails"/> plus what the user
    /// side knows of the job: its user, document and local printer.
    /// </summary>
    public static StructuredLogBuilder WithUserJobDetails(this ILogger logger, ManagedJob job)
    {
        return logger.WithJobDetails(job)
            .WithProperty("userName", job.UserName)
            .WithProperty("document", job.Document)
            .WithProperty("localPrinterName", job.OSPrinterName);
    }
}
