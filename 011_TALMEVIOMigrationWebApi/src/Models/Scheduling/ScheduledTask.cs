using TALMEVIO.Migration.WebApi.Models.ServiceTasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Migration.WebApi.Models.Scheduling
{ 
    /// <summary>
    /// Represents a scheduled backend run of the service tasks.
    /// </summary>
    /// <typeparam name="TOptions"></typeparam>
    public class ScheduledTask<TOptions>
    {
        /// <summary>
        /// Gets or sets the unique task identifier.  This value is automatically assigned.
        /// </summary>
        [Key]
        [Required]
        public virtual long Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the service task this schedule applies to.
        /// </summary>
        public string ServiceTaskDefinitionName { get; set; }

        /// <summary>
        /// Gets or sets the options to use when running this task.
        /// </summary>
        public TOptions Options { get; set; }

        /// <summary>
        /// Gets or sets the creator who created the Scheduled Task.  This value is automatically assigned.
        /// </summary>
        [Required]
        public string Creator { get; set; }

        /// <summary>
        /// Gets or sets the start time for the first run of this scheduled task.
        /// </summary>
        [Required]
        public DateTimeOffset? StartTime { get; set;}

        /// <summary>
        /// Gets or sets the amount of time to wait between abckground runs of this scheduled task.  If the <see cref="SchedulingType"/> value is
        /// <see cref="Models.Scheduling.SchedulingType.OneTime"/>, then this value is ignored.
        /// </summary>
        public TimeSpan? TimeBetweenRuns { get; set; }

        /// <summary>
        /// Gets or sets the type of scheduling (once vs recurring) that is to be used for this scheduled task.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public SchedulingType SchedulingType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if this task is to run on the schedule (true), or if it is suspended (false).
        /// </summary>
        [Required]
        public bool? Active { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this task has been deleted.  Schedules are never completely removed from the database.
        /// </summary>
        [Required]
        public bool? Deleted { get; set; }

        /// <summary>
        /// Gets or sets the task associated with the last time this service task was executed.
        /// </summary>
        public virtual ServiceTask<TOptions> LastRun { get; set; }

        /// <summary>
        /// Gets the list of runs of the task.
        /// </summary>
        public virtual ICollection<ServiceTask<TOptions>> Runs { get; set; } = new List<ServiceTask<TOptions>>();
    }
}
