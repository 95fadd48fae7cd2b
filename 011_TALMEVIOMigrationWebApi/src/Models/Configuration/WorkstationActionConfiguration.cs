/*
 * Sets how workstation scans and deployments are covered and scheduled, and how the migration
 * throttle is configured. Each coverage and schedule enum is serialized by member name through
 * StringEnumConverter, so JSON holds text such as names rather than numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TALMEVIO.Migration.WebApi.Models.Configuration
{
    public class WorkstationActionConfiguration
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public WorkstationActionCoverage ScanCoverage { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public WorkstationActionSchedule ScanSchedule { get; set; }

        public int ScanDelay { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public WorkstationActionCoverage DeploymentCoverage { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public WorkstationActionSchedule DeploymentSchedule { get; set; }

        public int DeploymentDelay { get; set; }

        /// <summary>
        /// UseMigrationThrottle switches the throttle on. MigrationThrottleRefillPerSecond is its
        /// per-second refill value.
        /// </summary>
        public bool UseMigrationThrottle { get; set; }

        public int MigrationThrottleRefillPerSecond { get; set; }
    }
}
