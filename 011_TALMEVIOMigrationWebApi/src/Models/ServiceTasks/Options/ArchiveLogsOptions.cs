using System;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    /// <summary>
    /// Options for archiving logs.  If no options are specified, the service will use what the defaults that were in place at the time of the request, rather
    /// than when the service was initially installed.
    /// </summary>
    public class ArchiveLogsOptions : IServiceTaskOptions
    {
        /// <summary>
        /// Gets or sets the amount of time that needs to pass before log entries are removed from the database.
        /// </summary>
        public TimeSpan? ExpireTime { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of entries that are allowed before they are archived and deleted from the database.
        /// </summary>
        public int? MaxToKeep { get; set; }

        /// <summary>
        /// Gets or sets the number of entries that are removed from the database each iteration until the max to keep -or- 
        /// rows with expired dates are removed.
        /// </summary>
        public int? ChunkSize { get; set; }

        /// <summary>
        /// Gets or sets the required pause between sucessive chunks being removed from the databse.  This is to reduce contention on the log tables.
        /// </summary>
        public TimeSpan? TimeBetweenChunks { get; set; }
    }
}
