using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace TALMEVIO.Migration.WebApi.Models.Scheduling
{
    /// <summary>
    /// A request to add or update a scheduled task. This class can be used to deliver a request to the service to suspend a task.  To add a new
    /// task use the <see cref="ScheduledTaskUpdateRequest{TOptions}"/> class.
    /// </summary>
    /// <typeparam name="TOptions">The type of options class to serialize and sent to the server.</typeparam>
    public class ScheduledTaskRequest<TOptions>
    {
        /// <summary>
        /// Gets or sets the name of the service task that is being configured.
        /// </summary>
        public string ServiceTaskDefinitionName { get; set; }

        /// <summary>
        /// Gets or sets the specific configuration options for this service task, when the service task is configured to run on the schedule.
        /// These options will be serialized in and written to the database.
        /// </summary>
        public TOptions Options { get; set; }

        /// <summary>
        /// Gets or sets the time that the service task will run.  This is required whether the service task is to run once, or periodically.  For
        /// periodic tasks, the client should provide the time that the first run is to occur, then the time between subsequent runs as the
        /// <see cref="TimeBetweenRuns"/> value.
        /// The client should also provide the appropriate <see cref="SchedulingType"/> value to inform the service.
        /// </summary>
        public DateTimeOffset StartTime { get; set; }

        /// <summary>
        /// Gets or sets the amount of time to wait between running this service task. This value is only used when the <see cref="SchedulingType"/> is
        /// set to <see cref="Models.Scheduling.SchedulingType.Recurring"/>.  
        /// </summary>
        public TimeSpan? TimeBetweenRuns { get; set; }

        /// <summary>
        /// Gets or sets the type of scheduling executio (when to run and to run just once, or to run periodically).  This value is ignored unless this
        /// service task is set to run on the schedule (<see cref="Models.Scheduling.ScheduledTask{TOptions}.Active"/> is true).  
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public SchedulingType? SchedulingType { get; set; }

        /// <summary>
        /// Gets or sets the flag that determines if the scheduled task will not (false), or will (true), run on the schedule.
        /// </summary>
        public bool Active { get; set; }
    }
}
