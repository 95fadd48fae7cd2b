namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    /// <summary>
    /// Defines information that is used to scan a print environment looking for network printers, Windows queues and SNMP information.
    /// </summary>
    public class PrintEnvironmentScanOptions : IServiceTaskOptions
    {
        /// <summary>
        /// Gets or sets the scan options for detecting Windows queues.
        /// </summary>
        public ScanWindowsServerOptions ScanWindowsServerOptions { get; set; } = new ScanWindowsServerOptions();

        /// <summary>
        /// Gets or sets the IP range scan options to perform for the print environment scan.
        /// </summary>
        public IpRangeScanOptions IpRangeScanOptions { get; set; } = new IpRangeScanOptions();
    }
}
