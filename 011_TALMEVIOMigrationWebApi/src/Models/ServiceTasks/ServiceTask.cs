using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks
{
    /// <summary>
    /// Represents the definition and running state of a service task.
    /// </summary>
    /// <typeparam name="TOptions">The type of class that defines the options used to configur the service task.</typeparam>
    public class ServiceTask<TOptions>
    {
        /// <summary>
        /// Gets or sets the unique identifier for this service task or service task history item.
        /// </summary>
        public virtual long Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the service task that is running.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the category describing the type of item in general that is being executed.
        /// </summary>
        public ServiceTaskCategory Category { get; set; }

        /// <summary>
        /// The name or identifier of the user or system that initiated the task.
        /// </summary>
        public string Initiator { get; set; }

        /// <summary>
        /// Gets or sets the class containing the configuration options for the service task that is running.
        /// </summary>
        public TOptions Options { get; set; }

        /// <summary>
        /// Gets or sets the time that the task was started, or null if the task is currently queued but not yet started.
        /// </summary>
        public DateTimeOffset? StartTime { get; set; }

        /// <summary>
        /// Gets or sets the time that the task stopped, or null if the task is either currently queued or currently running.
        /// </summary>
        public DateTimeOffset? StopTime { get; set; }

        /// <summary>
        /// Gets or sets the status of the task that is running or previously ran.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ServiceTaskStatus Status { get; set; }

        /// <summary>
        /// Gets or sets a status message that indicates either the status of the running service task, or the
        /// status of the service task when it was last run, if it is no longer running.  This status message
        /// can be polled by a client to provide status updates to the user interface.
        /// </summary>
        public string StatusMessage { get; set; }

        /// <summary>
        /// Gets or sets the identifier for the scheduled task that caused this run of the service task, if it was executed
        /// on schedule, or null if the task was run on demand.
        /// </summary>
        public long? ScheduledTaskId { get; set; }

        /// <summary>
        /// Gets or sets the log category to associate log messages with for this service task.
        /// </summary>
        [NotMapped]
        public string LogCategory { get; set; }
    }
}
