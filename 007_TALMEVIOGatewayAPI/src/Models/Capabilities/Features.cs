using System.Linq;

namespace TALMEVIO.Gateway.API.Models.Capabilities
{
    /// <summary>
    /// Supported product features
    /// </summary>
    public static class SupportedFeature
    {
        /// <summary>
        /// The server supports reading jobs from all nodes
        /// </summary>
        /// <remarks>
        /// True when UseAllDsRelay=false
        /// </remarks>
        public const string JobsFromAllNodes = "jobsFromAllNodes";

        /// <summary>
        /// The server supports reading jobs from all printer instances
        /// </summary>
        /// <remarks>
        /// True when IsAllPrinterInstances=true
        /// </remarks>
        public const string JobsFromAllPrinters = "jobsFromAllPrinters";

        /// <summary>
        /// The server supports local job filtering / sorting.
        /// </summary>
        public const string SortJobs = "sortJobs";

        /// <summary>
        /// The server supports print point manager SOAP API.
        /// </summary>
        public const string PpmLocalDelivery = "ppmLocalDelivery";

        /// <summary>
        /// The server supports Direct Secure Release
        /// </summary>
        public const string GatewayDsr = "gatewayDsr";

        /// <summary>
        /// The server supports SignalR realtime notifications.
        /// </summary>
        public const string SignalRNotifications = "signalRNotifications";

        /// <summary>
        /// The server supports EOM Events realtime notifications
        /// </summary>
        public const string EomNotificationService = "eomNotificationService";

        /// <summary>
        /// Supports MFP "My Code" profile
        /// </summary>
        public const string MfpMyCode = "mfpMyCode";

        /// <summary>
        /// The server supports alternate languages.
        /// </summary>
        public const string AnyLang = "anyLang";

        /// <summary>
        /// The server supports application integrations.
        /// </summary>
        public const string AppIntegrations = "appIntegrations";
    }

    /// <summary>
    /// Products
    /// </summary>
    public static class LicensedProduct
    {
        /// <summary>
        /// The product MFP Secure Print
        /// </summary>
        public const string MfpSecurePrint = "mfpSecurePrint";

        /// <summary>
        /// The product MFP Secure Scan.
        /// </summary>
        public const string MfpSecureScan = "mfpSecureScan";

        /// <summary>
        /// The product PPM local delivery.
        /// </summary>
        public const string PpmLocalDelivery = "ppmLocalDelivery";
    }
}
