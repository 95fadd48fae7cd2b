/*
 * Reports whether the service database exists and which updates are applied or pending.
 */
namespace TALMEVIO.Migration.WebApi.Models.Admin
{
    public class ServiceDatabaseDetails
    {
        public bool Exists { get; set; }

        public IEnumerable<string> AppliedUpdates { get; set; }

        public IEnumerable<string> PendingUpdates { get; set; }

        public bool IsUpToDate { get; set; }
    }
}
