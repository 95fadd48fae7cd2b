/*
 * Holds scan and config-update intervals in seconds, plus whether the agent runs between scans.
 * The properties are nullable, and the constants give default values.
 */
namespace TALMEVIO.Migration.WebApi.Models.Configuration
{
    public class AgentScanConfiguration
    {
        public const int DefaultSecondsBetweenScansSuccess = 24 * 60 * 60; // Seconds
        public const int DefaultSecondsBetweenScansFail = 1 * 60 * 60; // Seconds
        public const int DefaultSecondsBetweenConfigUpdatesSuccess = 1 * 60 * 60; // Seconds
        /// <summary>
        /// 15 * 60 = 900 seconds, 15 minutes, before a failed config update is retried.
        /// </summary>
        public const int DefaultSecondsBetweenConfigUpdatesFail = 15 * 60; // Seconds


        public int? SecondsBetweenScansSuccess { get; set; }

        public int? SecondsBetweenScansFail { get; set; }

        public int? SecondsBetweenConfigUpdatesSuccess { get; set; }

        public int? SecondsBetweenConfigUpdatesFail { get; set; }

        public bool? RunBetweenScans { get; set; }
    }
}
