using TALMEVIO.Util.Validation;
namespace TALMEVIO.Gateway.API.Models.PrintServer
{
    public class PrintServerInfo
    {
        /// <summary>
        /// The server access point (e.g. hostname or IP address) that specifies the VPSX 
        /// servers address. This could be the winprint entry, which resolves to the
        /// single or the active cluster node server address, or a direct access to a specific
        /// cluster node server which is not elected as active node at that time. This works in
        /// WAN environments also. In Windows environments this parameter allows to specify
        /// the server just by its hostname, while the domain where the server is located is
        /// determined automatically.
        /// </summary>
        [Unrestricted("AccessPoint can contain multiple kinds of data. The key question is if it works, which is checked by application logic.")]
        public string? AccessPoint { get; set; }

        /// <summary>
        /// Nodes is optional and may be null even when AccessPoint names a cluster.
        /// </summary>
        public List<string>? Nodes { get; set; }

        /// <summary>
        /// The IPP port on which the IPP server is running on the print server. This is used for IPP
        /// response, but also for gateway-handled email sending. If the port isn't explicitly
        /// specified the default IPP port (631) is used.
        /// </summary>
        public int IppPort { get; set; } = Defaults.IppPort;
        /// <summary>
        /// No default is set, so null means no IPPS port is configured, unlike IppPort, which falls
        /// back to 631.
        /// </summary>
        public int? IppsPort { get; set; }

        /// <summary>
        /// The timespan after that the client abandons a connection
        /// while waiting for an IPP response. In case the timespan elapses and the connection
        /// is still existing, an OperationCancelledException is thrown. The minimum acceptable
        /// timespan is 5 seconds. The maximum acceptable timespan is 30 minutes.
        /// </summary>
        public TimeSpan IppTimeout { get; set; } = Defaults.IppTimeout;
        private Uri? _webConnectUri;
        public Uri? WebConnectUri { get => _webConnectUri ?? (string.IsNullOrEmpty(AccessPoint) ? null : new Uri("https://" + AccessPoint + "/talmevio/nlrswc2.exe/vpsx")); set => _webConnectUri = value; }

        public List<Uri>? WebConnectNodeUris { get; set; }

        public static class Defaults
        {
            public const int IppPort = 631;
            /// <summary>
            /// This is a mutable static field rather than a constant, so an assignment to it
            /// changes the default for every instance created afterwards.
            /// </summary>
            public static TimeSpan IppTimeout = TimeSpan.FromSeconds(300);
        }
    }
}
