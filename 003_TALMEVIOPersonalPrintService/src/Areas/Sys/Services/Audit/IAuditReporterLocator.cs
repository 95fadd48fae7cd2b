/*
 * Declares one way for callers to obtain the audit data reporter to use.
 */
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit;

public interface IAuditReporterLocator
{
    IAuditDataReporter GetReporter();
}
