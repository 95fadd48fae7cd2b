/*
 * Answers the IPP Get-Printer-Attributes operation for one managed printer. It parses the target
 * URI into a printer id, looks the printer up in the repository, and fills only the printer
 * attributes the client asked for; an empty request or the keyword "all" returns every one of
 * them. Name and location come from the stored printer record, up-time comes from the spooler and
 * current time from the injected TimeProvider. Every other attribute is a fixed value written the
 * same way for every printer.
 */
using TALMEVIO.IPP;
using TALMEVIO.IPP.Standard;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    /// <summary>
    /// Handler resolved per operation through the IPP dispatch factory; each attribute is set only
    /// when the selection computed in ProcessRequestAsync includes it.
    /// </summary>
    internal class GetPrinterAttributesHandler : AbstractIPPRequestHandler<GetPrinterAttributesRequest, GetPrinterAttributesResponse>
    {
        /// <summary>
        /// Repository used to look up the printer named by the request URI.
        /// </summary>
        private IPrinterRepository _printerRepository;
        /// <summary>
        /// Spooler consulted only for the printer-up-time attribute.
        /// </summary>
        private ISpooler _spooler;
        /// <summary>
        /// Clock source for printer-current-time; injecting it lets tests substitute a fixed time.
        /// </summary>
        private readonly TimeProvider _timeProvider;

        public GetPrinterAttributesHandler(IPrinterRepository printerRepository, ISpooler spooler, ILogger<GetPrinterAttributesHandler> logger, TimeProvider timeProvider) : base(logger)
        {
            _printerRepository = printerRepository;
            _spooler = spooler;
            _timeProvider = timeProvider;
        }

        protected override Task<GetPrinterAttributesRequest> CreateRequestAsync(Uri uri)
        {
            return Task.FromResult(new GetPrinterAttributesRequest(uri));
        }

        protected override Task<GetPrinterAttributesResponse> CreateResponseAsync()
        {
            return Task.FromResult(new GetPrinterAttributesResponse());
        }

        protected override async Task ProcessRequestAsync(
            GetPrinterAttributesRequest request,
            GetPrinterAttributesResponse response,
            HttpContext context,
            CancellationToken cancellationToken = default)
        {
            // The URI must map to a managed printer id before any lookup happens. If it does not,
            // the reply is a bad-request status that echoes the URI back to the client.
            if (!ManagedPrinterId.TryCreateFromLocalUri(request.OperationAttributes.Uri, out var printerId))
            {
                LogInvalidURI(request.OperationAttributes.Uri);

                response.StatusCode = TALMEVIO.IPP.StatusCode.ClientErrorBadRequest;
                response.StatusMessage = $"INVALID PRINTER URL - URI({request.OperationAttributes.Uri})";

                return;
            }

            // An id that parses but has no stored printer yields a not-found status; the message
            // names the bucket and printer name.
            if (await _printerRepository.GetByIdAsync(printerId) is not { } printer)
            {
                LogPrinterNotFound(printerId);

                response.StatusCode = TALMEVIO.IPP.StatusCode.ClientErrorNotFound;
                response.StatusMessage = $"NO MATCHING PRINTER FOUND - BUCKET({printerId.Bucket}) PRINTER({printerId.PrinterName})";

                return;
            }

            // Requested names are matched exactly and are case-sensitive, so "Printer-Name" would
            // not select printer-name.
            var qualitiesToReturn = new HashSet<string>(request.OperationAttributes.RequestedAttributes ?? []);
            // Make it easier to see when we want everything 
            var returnAllAvailableQualities = qualitiesToReturn.Count == 0 || qualitiesToReturn.Contains("all");

            // The reported URI is the request URI itself, with its scheme changed to ipp/ipps when
            // not running on Windows (see IppUtils.IppUri). It is computed once even if it is not
            // requested.
            var ippUri = IppUtils.IppUri(request.OperationAttributes.Uri);
            if (returnAllAvailableQualities || qualitiesToReturn.Contains("printer-uri-supported"))
            {
                response.Printer.PrinterUriSupported = new List<Uri>()
                {
                    ippUri
                };
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("uri-security-supported"))
            {
                response.Printer.UriSecuritySupported = new List<string>()
                {
                    "none"
                };
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("uri-authentication-supported"))
            {
                response.Printer.UriAuthenticationSupported = new List<string>()
                {
                    "none"
                };
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("printer-name"))
            {
                // The IPP printer-name is taken from the stored VPSX printer name, not from the
                // name segment of the URI.
                response.Printer.Name = printer.VpsxPrinterName;
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("printer-make-and-model"))
            {
                // Make-and-model is reported as an empty string rather than being left unset.
                response.Printer.MakeAndModel = string.Empty;
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("printer-location"))
            {
                response.Printer.Location = printer.VpsxLocation;
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("printer-state"))
            {
                // State is always reported as Idle and state reasons as "none"; neither is read
                // from the spooler.
                response.Printer.State = PrinterStateCode.Idle;
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("printer-state-reasons"))
            {
                response.Printer.StateReasons = new List<string>() { "none" };
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("ipp-versions-supported"))
            {
                // Only IPP versions 1.0 and 1.1 are advertised to clients.
                response.Printer.IppVersionsSupported = new List<string>() { "1.0", "1.1" };
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("operations-supported"))
            {
                // The list of operation codes the printer advertises to clients.
                response.Printer.OperationsSupported = new List<Operation>()
                {
                    Operation.GetPrinterAttributes,
                    Operation.PrintJob,
                    Operation.GetJobAttributes,
                    Operation.ValidateJob,
                    Operation.CancelJob,
                    Operation.GetJobs,
                    Operation.HoldJob,
                    Operation.ReleaseJob,
                    Operation.RestartJob,
                    Operation.PausePrinter,
                    Operation.ResumePrinter,
                    Operation.PurgeJobs
                };
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("charset-configured"))
            {
                response.Printer.CharsetConfigured = "utf-8";
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("charset-supported"))
            {
                response.Printer.CharsetSupported = new List<string>() { "utf-8", "us-ascii" };
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("natural-language-configured"))
            {
                response.Printer.NaturalLangConfigured = "en-us";
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("generated-natural-language-supported"))
            {
                response.Printer.GeneratedNaturalLangSupported = new List<string>() { "en-us" };
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("document-format-default"))
            {
                // The default document format is octet-stream, which declares no particular page
                // description language.
                response.Printer.DocumentFormatDefault = "application/octet-stream";
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("document-format-supported"))
            {
                // Formats a client may declare for submitted documents; the default above is
                // included in this list.
                response.Printer.DocumentFormatSupported = new List<string>() 
                { 
                    "application/octet-stream",
                    "text/plain",
                    "application/postscript",
                    "application/vnd.hp-PCL",
                };
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("printer-is-accepting-jobs"))
            {
                response.Printer.IsAcceptingJobs = true;
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("queued-job-count"))
            {
                // Queued-job-count is a constant 0 and is not counted from the spool.
                response.Printer.QueuedJobCount = 0;
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("pdl-override-supported"))
            {
                response.Printer.PdlOverrideSupported = "not-attempted";
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("compression-supported"))
            {
                response.Printer.CompressionSupported = new List<string>() { "none" };
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("job-priority-supported"))
            {
                response.Printer.JobPrioritySupported = 100;
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("job-priority-default"))
            {
                response.Printer.JobPriorityDefault = 10;
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("copies-supported"))
            {
                // Clients may request from 1 to 999 copies; the default below is 1.
                response.Printer.CopiesSupported = new IntegerRange(1, 999);
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("copies-default"))
            {
                response.Printer.CopiesDefault = 1;
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("page-ranges-supported"))
            {
                response.Printer.PageRangesSupported = true;
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("printer-up-time"))
            {
                // Up-time is relative to the spooler's own start point, as the IPP printer-up-time
                // attribute expects.
                response.Printer.UpTime = _spooler.GetRelativeUpTimeFromNow();
            }

            if (returnAllAvailableQualities || qualitiesToReturn.Contains("printer-current-time"))
            {
                // Local time is used, so the reported value carries the host's UTC offset.
                response.Printer.CurrentTime = _timeProvider.GetLocalNow();
            }

            // Success is set only after every selected attribute has been filled; the early
            // returns above keep their error status.
            response.StatusCode = TALMEVIO.IPP.StatusCode.Ok;
        }
    }
}
