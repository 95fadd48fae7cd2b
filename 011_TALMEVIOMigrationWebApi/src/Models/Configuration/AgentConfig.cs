/*
 * Holds agent settings as command-line options. Each property carries an Option attribute with a
 * short name, a long name and a usage description. Most values are nullable, so an omitted option
 * stays distinguishable from false or zero. Setting Workstation or PrintServer feeds
 * SuppressConfigUpdate through UpdateSuppressConfigUpdate. That makes the result of those setters
 * depend on the order in which the properties are assigned. The default interval constants are in
 * seconds; the file does not show where they are applied.
 */
using TALMEVIO.CommandLine;

namespace TALMEVIO.Migration.WebApi.Models.Configuration
{
    public class AgentConfig
    {
        /// <summary>
        /// 24 * 60 * 60 = 86400 seconds, one day between successful scans. A failed scan waits 3600
        /// seconds, one hour.
        /// </summary>
        public const int DefaultSecondsBetweenScansSuccess = 24 * 60 * 60; // Seconds
        public const int DefaultSecondsBetweenScansFail = 1 * 60 * 60; // Seconds
        /// <summary>
        /// Successful config updates repeat after 3600 seconds. Failed ones retry after 2 * 60 =
        /// 120 seconds.
        /// </summary>
        public const int DefaultSecondsBetweenConfigUpdatesSuccess = 1 * 60 * 60; // Seconds
        public const int DefaultSecondsBetweenConfigUpdatesFail = 2 * 60; // Seconds

        [Option(shortName: "active", LongName = "is-migration-active", Required = false, UsageValueType = "bool",
            Description = "If false, agent exits before trying to do anything.")]
        public bool? IsMigrationActive { get; set; }

        [Option(shortName: "acf", LongName = "agent-config-filename", Required = false, UsageValueType = "string",
            Description = "Location of configuration file")]
        public string AgentConfigFilename { get; set; }

        /// <summary>
        /// Backing field, so the setter can run UpdateSuppressConfigUpdate after storing the value.
        /// </summary>
        private bool? _workstation;

        [Option(shortName: "wsn", LongName = "workstation", Required = false, UsageValueType = "bool",
            Description = "Sets agent to client mode (default)")]
        public bool? Workstation
        {
            get { return _workstation; }
            set
            {
                // The value is stored before the update runs, because UpdateSuppressConfigUpdate
                // reads Workstation through its getter.
                _workstation = value;
                UpdateSuppressConfigUpdate();
            }
        }

        private bool? _printServer;

        [Option(shortName: "psv", LongName = "printserver", Required = false, UsageValueType = "bool",
            Description = "Sets agent to server mode")]
        public bool? PrintServer
        {
            get { return _printServer; }
            set
            {
                // Stored first for the same reason: UpdateSuppressConfigUpdate reads PrintServer
                // through its getter.
                _printServer = value;
                UpdateSuppressConfigUpdate();
            }
        }

        [Option(shortName: "st", LongName = "scan-target", Required = false, UsageValueType = "string",
            Description = "Which machine should be scanned? (Format: machineName.machineDomainName)")]
        public string ScanTarget { get; set; }

        [Option(shortName: "sbss", LongName = "seconds-between-scans-success", Required = false, UsageValueType = "int",
            Description = "How much time should elapse between starting one scan and the next if the scan was successful?")]
        public int? SecondsBetweenScansSuccess { get; set; }

        [Option(shortName: "sbsf", LongName = "seconds-between-scans-fail", Required = false, UsageValueType = "int",
            Description = "How much time should elapse between starting one scan and the next if the scan was unsuccessful?")]
        public int? SecondsBetweenScansFail { get; set; }

        [Option(shortName: "sbcus", LongName = "seconds-between-config-updates-success", Required = false, UsageValueType = "int",
            Description = "How much time should elapse between starting one config update and the next if the update was successful?")]
        public int? SecondsBetweenConfigUpdatesSuccess { get; set; }

        [Option(shortName: "sbcuf", LongName = "seconds-between-config-updates", Required = false, UsageValueType = "int",
            Description = "How much time should elapse between starting one config update and the next if the update was unsuccessful?")]
        public int? SecondsBetweenConfigUpdatesFail { get; set; }

        [Option(shortName: "ut", LongName = "upload-target", Required = false, UsageValueType = "string",
            Description = "Where should the output go? (console or server path)")]
        public string UploadTarget { get; set; }

        [Option(shortName: "utk", LongName = "upload-target-key", Required = false, UsageValueType = "string",
            Description = "The migration API key.")]
        public string UploadTargetKey { get; set; }

        [Option(shortName: "scu", LongName = "suppress-config-update", Required = false, UsageValueType = "bool?",
            Description = "If true, client will not request config updates from service")]
        public bool? SuppressConfigUpdate { get; set; }

        /// <summary>
        /// Derives SuppressConfigUpdate only while it is still null, so an explicit value assigned
        /// earlier is kept. The null check runs once, at the start, so within one call PrintServer
        /// == true overrides Workstation == true and the result is true. Across calls, the first
        /// mode set to true wins. For example, Workstation = true gives false, and a later
        /// PrintServer = true returns early and leaves false. Assigning false to either mode
        /// changes nothing. An explicit SuppressConfigUpdate assigned after the modes overwrites
        /// the derived value.
        /// </summary>
        private void UpdateSuppressConfigUpdate()
        {
            if (SuppressConfigUpdate != null)
            {
                return;
            }

            if (Workstation == true)
            {
                SuppressConfigUpdate = false;
            }

            if (PrintServer == true)
            {
                SuppressConfigUpdate = true;
            }
        }

        [Option(shortName: "tca", LongName = "test-client-action", Required = false, UsageValueType = "string", 
            Description = "What action should the console upload target request the scan to do?")]
        public string TestClientAction { get; set; }

        [Option(shortName: "hc", LongName = "hide-console", Required = false, UsageValueType = "bool?", 
            Description = "Hide the console window during execution?")]
        public bool? HideConsole { get; set; }

        [Option(shortName: "rbs", LongName = "run-between-scans", Required = false, UsageValueType = "bool",
            Description = "If true, agent will stay running between scans. Otherwise, agent will exit after the first scan, and run again when someone logs on")]
        public bool? RunBetweenScans { get; set; }

        [Option(shortName: "d", LongName = "debug", Required = false, UsageValueType = "bool",
            Description = "Enables debug logging.")]
        public bool? Debug { get; set; }

        [Option(shortName: "t", LongName = "trace", Required = false, UsageValueType = "bool",
            Description = "Enables trace logging.")]
        public bool? Trace { get; set; }

        [Option(shortName: "dbs", LongName = "delay-before-start", Required = false, UsageValueType = "bool",
            Description = "If many workstations log on at about the same time, enable this option to spread the initial agent/service comms out over a longer period of time.")]
        public bool? DelayBeforeStart { get; set; }

        [Option(shortName: "kd", LongName = "known-device", Required = false, UsageValueType = "string",
            Description = "A known printer name that should be ignored.  An asterisk (*) may be used at the end of the name for wildcard matching (Ex: 'Send To OneNote*').")]
        public List<string> KnownDevices { get; set; } = new List<string>();
    }
}
