using System.ComponentModel.DataAnnotations.Schema;
using TALMEVIO.Gateway.API.Models.Limits;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents a user's print profile
    /// </summary>
    public class UserPrintProfile
    {
        /// <summary>
        /// Defaults for the UserPrintProfile object
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Default setting for release on authentication.
            /// </summary>
            public const bool AutoReleaseJobsOnAuth = false;

            /// <summary>
            /// Users can set release on auth.
            /// </summary>
            public const bool AutoReleaseJobsOnAuthEditable = true;

            /// <summary>
            /// Default maximum number of jobs allowed to be auto-released.
            /// </summary>
            public const int AutoReleaseMaxJobs = 10;

            /// <summary>
            /// Users can set max autorelease jobs.
            /// </summary>
            public const bool AutoReleaseMaxJobsEditable = true;

            /// <summary>
            /// Minimum number of addressable auto-release jobs.
            /// </summary>
            public const int MinAutoReleaseMaxJobs = 1;

            /// <summary>
            /// Maximum number of addressable auto-release jobs.
            /// </summary>
            public const int MaxAutoReleaseMaxJobs = 100;

            /// <summary>
            /// Default hold time for the queue.
            /// </summary>
            public const int QueueTime = 0;

            /// <summary>
            /// Users can set queue time.
            /// </summary>
            public const bool QueueTimeEditable = true;

            /// <summary>
            /// Minimum queue time.
            /// </summary>
            public const int MinQueueTime = -1;

            /// <summary>
            /// Maximum queue time.
            /// </summary>
            public const int MaxQueueTime = 720;

            /// <summary>
            /// Default number of hours to retain completed jobs.
            /// </summary>
            public const int RetainTime = 0;

            /// <summary>
            /// Users can modify their retain time.
            /// </summary>
            public const bool RetainTimeEditable = true;

            /// <summary>
            /// Minimum number of hours to retain completed jobs.
            /// </summary>
            public const int MinRetainTime = -1;

            /// <summary>
            /// Maximum number of hours to retain completed jobs.
            /// </summary>
            public const int MaxRetainTime = 168;
        }

        /// <summary>
        /// Setting to specify that jobs should be automatically released when
        /// the user authenticates at a device.
        /// </summary>
        public bool AutoReleaseJobsOnAuth { get; set; }

        /// <summary>
        /// Specifies the maximum number of secure print jobs to automatically release at once
        /// when a user authenticates with the printer.
        /// </summary>
        public int AutoReleaseMaxJobs { get; set; } = 10;

        /// <summary>
        /// Specifies hold status for jobs that are incoming for this user
        /// </summary>
        public int QueueTime { get; set; }

        /// <summary>
        /// Specifies the number of hours to retain the completed jobs in this user's queue
        /// </summary>
        public int RetainTime { get; set; }

        /// <summary>
        /// Specifies that jobs will be released by MyQ users to this printer
        /// </summary>
        public bool NoReleaseOnReroute { get; set; }

        /// <summary>
        /// Specifies printing behaviors for MyQ users releasing their jobs to this printer
        /// </summary>
        public bool NoReleaseOnCopy { get; set; }

        /// <summary>
        /// Limit information on the autorelease profile parameters that the user can edit
        /// </summary>
        [NotMapped]
        public BooleanValueLimits AutoReleaseJobsOnAuthLimits { get; set; } = new()
        {
            DefaultValue = Defaults.AutoReleaseJobsOnAuth,
            IsEditable = Defaults.AutoReleaseJobsOnAuthEditable,
        };

        /// <summary>
        /// Limit information on the autorelease profile parameters that the user can edit
        /// </summary>
        [NotMapped]
        public IntegerValueLimits AutoReleaseMaxLimits { get; set; } = new()
        {
            DefaultValue = Defaults.AutoReleaseMaxJobs,
            IsEditable = Defaults.AutoReleaseMaxJobsEditable,
            MinValue = Defaults.MinAutoReleaseMaxJobs,
            MaxValue = Defaults.MaxAutoReleaseMaxJobs,
        };

        /// <summary>
        /// Limit information on the queue hold time that the user can set
        /// </summary>
        [NotMapped]
        public IntegerValueLimits QueueTimeLimits { get; set; } = new()
        {
            DefaultValue = Defaults.QueueTime,
            IsEditable = Defaults.QueueTimeEditable,
            MinValue = Defaults.MinQueueTime,
            MaxValue = Defaults.MaxQueueTime,
        };

        /// <summary>
        /// Limit information on the retained hold time that the user can set
        /// </summary>
        [NotMapped]
        public IntegerValueLimits RetainTimeLimits { get; set; } = new()
        {
            DefaultValue = Defaults.RetainTime,
            IsEditable = Defaults.RetainTimeEditable,
            MinValue = Defaults.MinRetainTime,
            MaxValue = Defaults.MaxRetainTime,
        };
    }
}
