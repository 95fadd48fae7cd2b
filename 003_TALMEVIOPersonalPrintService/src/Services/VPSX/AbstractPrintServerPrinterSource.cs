/*
 * Fetches one printer's details from a print server over IPP and shapes them into a VpsxPrinter,
 * leaving the paged printer listing to subclasses. GetPrinterAsync sends a printer-attributes
 * request and a driver-info request through one borrowed IPP client. It maps the attributes and
 * the server's status string onto the model, and adds the PersonalQ flag and VPS id only when the
 * driver-info reply succeeds. IsPersonalQAsync sends only the driver-info request, built by the
 * same shared helper. Both turn failures inside their try blocks into a logged default result
 * rather than an exception.
 */
using TALMEVIO.IPP;
using TALMEVIO.IPP.VPSX;
using TALMEVIO.IPP.VPSX.DriverManagement;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Print.IPP;
using TALMEVIO.VPSX;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public abstract class AbstractPrintServerPrinterSource<TImpl>(IIPPClientProvider ippClientProvider, ILogger<TImpl> logger) : IPrintServerPrinterSource
        where TImpl : IPrintServerPrinterSource
    {
        /// <summary>
        /// Lookup is ordinal and case-sensitive, so a server status such as "idle" finds no entry.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, VpsxPrinterStatus> StatusMap = new Dictionary<string, VpsxPrinterStatus>
        {
            {  "Idle", VpsxPrinterStatus.Idle },
            {  "Selected", VpsxPrinterStatus.Selected },
            {  "Connecting", VpsxPrinterStatus.Connecting },
            {  "Converting", VpsxPrinterStatus.Converting },
            {  "Printing", VpsxPrinterStatus.Printing },
            {  "Stopped", VpsxPrinterStatus.Stopped },
            {  "Error", VpsxPrinterStatus.Error },
            {  "IntReq", VpsxPrinterStatus.IntReq },
            {  "Diverted", VpsxPrinterStatus.Diverted }
        };

        public abstract Task<VpsxPrinterPage> GetPrinterPageAsync(VpsxPrinterPagingMask mask);

        public virtual async Task<VpsxPrinter> GetPrinterAsync(string ippurl)
        {
            ippurl = ippurl.Replace("ipps://", "https://").Replace("ipp://", "http://");

            PrinterAttributesRequest ippReq = new(new Uri(ippurl));
            GetPrinterDriverInfoRequest ippReq2 = BuildDriverInfoRequest(ippurl);

            PrinterAttributesResponse attrsRsp = null;
            GetPrinterDriverInfoResponse driverInfoRsp = null;

            // Both requests run one after the other in the same client callback. An exception
            // thrown here, or by the Uri constructors above, is outside the try below and reaches
            // the caller.
            await ippClientProvider.UseIppClientAsync(async client =>
            {
                attrsRsp = await client.GetPrinterAttributes(ippReq);
                driverInfoRsp = await client.GetPrinterDriverInfo(ippReq2);
            });

            // Fallback returned from the catch: only Status is set, to Unknown.
            var resultPrinter = new VpsxPrinter { Status = VpsxPrinterStatus.Unknown };

            try
            {
                attrsRsp.ThrowIfFailed();
                VpsxPrinter result = new VpsxPrinter
                {
                    IppUrl = attrsRsp.Printer.Uri,
                    Printer = attrsRsp.Printer.Name,
                    Status = StatusMap.TryGetValue(attrsRsp.Printer.Status, out var rStatus) ? rStatus : (VpsxPrinterStatus)(-1),
                    StatusString = attrsRsp.Printer.Status,
                    StatusInfo = attrsRsp.Printer.StatusInfo,
                    QueuedJobs = attrsRsp.Printer.QueuedJobs,
                    RetainedJobs = attrsRsp.Printer.RetainedJobs,
                    LongName = attrsRsp.Printer.LongName,
                    Location = attrsRsp.Printer.Location,
                    Contact = attrsRsp.Printer.Contact,
                    Department = attrsRsp.Printer.Department,
                    IsColor = attrsRsp.Printer.Color,
                    IsDuplex = attrsRsp.Printer.Duplex,
                    IsStaple = attrsRsp.Printer.Staple,
                    Group = attrsRsp.Printer.Group
                }.CalculateID();

                // A failed driver-info reply does not fail the lookup: IsPersonalQ and VPSID keep
                // their defaults and only a warning is logged.
                if (driverInfoRsp.IsSuccess())
                {
                    PrinterDriverInfo driverInfo = driverInfoRsp.PrinterDriverInfo;
                    result.IsPersonalQ = "PERSONALQ".Equals(driverInfo?.PrinterType, StringComparison.OrdinalIgnoreCase);
                    result.VPSID = driverInfo?.VpsxID;
                }
                else
                {
                    logger.WithProperty("statusCode", driverInfoRsp.StatusCode)
                                .WithProperty("statusMessage", driverInfoRsp.StatusMessage)
                                .WithProperty("ippUrl", ippurl)
                                .LogWarning("Could not retrieve additional printer details (such as PersonalQ flag)");
                }

                return result;
            } 
            catch (Exception ex)
            {
                logger.WithProperty("ippUrl", ippurl)
                    .LogError(ex, "Failed to retrieve printer information via IPP URL");
                return resultPrinter;
            }
        }

        public async Task<bool> IsPersonalQAsync(string ippurl)
        {
            try
            {
                // The URL is passed as given, without the scheme rewrite that GetPrinterAsync
                // applies.
                GetPrinterDriverInfoRequest req = BuildDriverInfoRequest(ippurl);
                GetPrinterDriverInfoResponse rsp =
                    await ippClientProvider.UseIppClientAsync(client =>
                        client.GetPrinterDriverInfo(req));

                // A failed status, like any other exception here, lands in the catch and yields
                // false, so false means either not PersonalQ or not determined.
                rsp.ThrowIfFailed();

                return "PERSONALQ".Equals(rsp.PrinterDriverInfo?.PrinterType, StringComparison.OrdinalIgnoreCase);
            } 
            catch (Exception ex)
            {
                logger.WithProperty("ippUrl", ippurl)
                        .LogError(ex, "Failed to determine if printer is a PersonalQ");
                return false;
            }
        }

        /// <summary>
        /// Fills the driver-info request with fixed client-platform values plus the current user
        /// and machine name, so both lookups describe the same client to the server.
        /// </summary>
        private static GetPrinterDriverInfoRequest BuildDriverInfoRequest(string ippurl)
        {
            return new GetPrinterDriverInfoRequest(new Uri(ippurl))
            {
                PDMFixLevel = 70,
                InfoLevel = 1,
                Platform = "amd64",
                OSMajorVersion = 6,
                OSMinorVersion = 2,
                OSProductType = 1,
                OSProductSuite = 256,
                LCID = 1033,
                User = Environment.UserName,
                Host = Environment.MachineName
            };
        }
    }
}
