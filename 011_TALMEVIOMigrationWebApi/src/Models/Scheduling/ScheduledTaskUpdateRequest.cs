using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace TALMEVIO.Migration.WebApi.Models.Scheduling
{
    /// <summary>
    /// A request to update a scheduled task. This class can be used to deliver a request to the service to add a new
    /// task, update an existing task, or to delete one. The <see cref="ScheduledTaskRequest{TOptions}"/> class can also be used to update
    /// an existing task (like to suspend it), without providing any other information about the configured service task.
    /// </summary>
    /// <typeparam name="TOptions">The type of options class to serialize and sent to the server.</typeparam>
    public class ScheduledTaskUpdateRequest<TOptions>
    {
        /// <summary>
        /// Gets or sets the identifier of the scheduled task that is being updated.  If null or zero, a new ID will be generated for this
        /// task.  If a valid ID is specified, but neither active nor deleted are specified, the definition values will be updated but
        /// the state of the task will not change (active, suspended, or deleted).
        /// </summary>
        public long Id { get; set; }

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
        public DateTimeOffset? StartTime { get; set; }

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
        public bool? Active { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the scheduled task is marked deleted (if true), or is to be restored if it was deleted.  If this value
        /// is set to true and <see cref="Active"/> is also set to true, then the scheduled task will be restored, and it will also be activated.  You
        /// can also optionally provide the <see cref="TimeBetweenRuns"/> and <see cref="StartTime"/> aftefr undeleting the scheduled task will then
        /// allow the scheduled tasks to work immediately.
        /// </summary>
        public bool? Deleted { get; set; }
    }
}
