using TALMEVIO.Gateway.API.Models.Client;

namespace TALMEVIO.PersonalPrint.Service.Models.PrinterManagement
{
    /// <summary>
    /// An MFP waiting to be deployed by hand, as shown in the dashboard.
    /// </summary>
    public class PendingManualDeployment
    {
        public PendingManualDeployment(MfpCodeRequest request)
        {
            ArgumentNullException.ThrowIfNull(request);

            DeviceUniqueId = request.DeviceUniqueId;
            PrinterName = request.PrinterName;
            Server = request.Server;
        }

        public string DeviceUniqueId { get; }

        public string PrinterName { get; }

        public string Server { get; }

        /// <summary>
        /// The printer qualified by its server, e.g. "server/printer".
        /// </summary>
        public string FullPrinterName => string.IsNullOrEmpty(Server) ? PrinterName : $"{Server}/{PrinterName}";
    }
}
