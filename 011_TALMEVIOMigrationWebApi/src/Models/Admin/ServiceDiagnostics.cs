/*
 * Groups database, task scheduler and process details into one diagnostics result.
 */
namespace TALMEVIO.Migration.WebApi.Models.Admin
{
    public class ServiceDiagnostics
    {
        public ServiceDatabaseDetails Database { get; set; }

        public ServiceTaskSchedulerDetails ServiceTaskScheduler { get; set; }

        public ProcessDetails Process { get; set; }
    }
}
