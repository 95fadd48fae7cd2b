using TALMEVIO.Migration.WebApi.Models.Net;

namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    /// <summary>
    /// Base scan settings; every timeout is in milliseconds.
    /// </summary>
    public class NetworkPrinterScanOptions
    {
        /// <summary>
        /// Gets or sets the SNMP profile identifier or link to use when performing SNMP discovery.  If this value is null, the
        /// system default settings will be used.
        /// </summary>
        public SnmpProfile SnmpProfile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not port scanning is enabled.
        /// </summary>
        public bool PortScanningEnabled { get; set; }

        /// <summary>
        /// Gets or sets the port scanning timeout in milliseconds.  The default value is 5 seconds.
        /// </summary>
        public int PortScanTimeout { get; set; } = 5000;

        /// <summary>
        /// Gets or sets a value indicating whether or not SNMP scanning is enabled.
        /// </summary>
        public bool SnmpEnabled { get; set; }

        /// <summary>
        /// Gets or sets the SNMP scan timeout in milliseconds.  The default value is 30 seconds.
        /// </summary>
        public int SnmpTimeout { get; set; } = 30000;

        /// <summary>
        /// Gets or sets a value indicating whether or not IPP scanning is enabled.  If port scanning is not enabled, but this is enabled, then this IPP
        /// scanning will be enabled on well known IPP ports.
        /// </summary>
        public bool IppEnabled { get; set; }

        /// <summary>
        /// Gets or sets the IPP scan timeout in milliseconds.  The default value is 30 seconds.
        /// </summary>
        public int IppTimeout { get; set; } = 30000;

        /// <summary>
        /// Gets or sets a value indicating whether or not reverse DNS lookups are enabled.
        /// </summary>
        public bool ReverseDnsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the reverse DNS timeout in milliseconds.  The default value is 5 seconds.
        /// </summary>
        public int ReverseDnsTimeout { get; set; } = 5000;

        /// <summary>
        /// Gets or sets a value indicating whether or not port 515 should be scanned for LPD printers.
        /// </summary>
        public bool LpdPortScanEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not port 631 should be scanned for IPP printers.
        /// </summary>
        public bool IppPortScanEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not port 9100 should be scanned for RAW/TCP printers.
        /// </summary>
        public bool RawTcpPortScanEnabled { get; set; }
    }
}
