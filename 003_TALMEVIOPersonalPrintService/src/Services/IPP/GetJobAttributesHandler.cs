/*
 * Answers IPP Get-Job-Attributes. The handler finds the job through the shared FindJobAsync, works
 * out the printer URI and fills the response's job attribute group with PopulateIppJobAttributes.
 * That method is internal and static and takes everything it needs as arguments. The
 * requested-attributes list decides which attributes are written. Job state is derived from the
 * job's cancel, error, delivery and pause fields, and TryGetIppMedia maps the paper size name to
 * an IPP media keyword.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    internal class GetJobAttributesHandler : AbstractIPPRequestHandler<GetJobAttributesRequest, GetJobAttributesResponse>
    {
        private readonly ISpoolerJobRepository _jobRepository;
        private readonly ISpooler _spooler;

        public GetJobAttributesHandler(ISpoolerJobRepository jobRepository, ISpooler spooler, ILogger<GetJobAttributesHandler> logger)
            : base(logger)
        {
            _jobRepository = jobRepository;
            _spooler = spooler;
        }

        protected override Task<GetJobAttributesRequest> CreateRequestAsync(Uri uri)
        {
            return Task.FromResult(new GetJobAttributesRequest(uri, null, null));
        }

        protected override Task<GetJobAttributesResponse> CreateResponseAsync()
        {
            return Task.FromResult(new GetJobAttributesResponse());
        }

        protected override async Task ProcessRequestAsync(GetJobAttributesRequest request, GetJobAttributesResponse response, HttpContext httpContext, CancellationToken cancellationToken = default)
        {
            var job = await FindJobAsync(_jobRepository, request.OperationAttributes);
            if (job == null)
            {
                var path = httpContext.Request.Path;
                LogJobNotFound(path);
                response.StatusCode = StatusCode.ClientErrorNotFound;
                response.StatusMessage = $"No job found at path - Path({path})";
                return;
            }
            // The fallback runs only when printer-uri is absent. In that case FindJobAsync found
            // the job through its job-uri. Dropping the last path segment turns that job URI into
            // a printer URI, e.g. "a/b/17" becomes "a/b".
            var printerUri = (request.OperationAttributes as TALMEVIO.IPP.Standard.JobOperationAttributeSet)?.PrinterUri?.ToString();
            if (printerUri == null)
            {
                printerUri = request.OperationAttributes.Uri.ToString();
                printerUri = printerUri.Substring(0, printerUri.LastIndexOf('/'));
            }
            // An absent requested-attributes list is treated as "all".
            PopulateIppJobAttributes(printerUri, response.Job, job, request.OperationAttributes.RequestedAttributes ?? new[] {"all"}, _spooler);
        }

        internal static void PopulateIppJobAttributes(string printerUri, JobAttributes ippJob, ManagedJob job, IReadOnlyList<string> requestedAttributes, ISpooler spooler)
        {
            // A null list selects nothing, so no attribute is written. Duplicates collapse in the
            // set, and names match case-sensitively.
            var requestedAttributesSet = new HashSet<string>(requestedAttributes ?? Array.Empty<string>());
            // "all" or "job-description" selects every job status attribute below, and "all" or
            // "job-template" selects copies, sides and media. Any other name selects one
            // attribute, e.g. ["job-id","sides"] writes just those two.
            bool all = requestedAttributesSet.Contains("all") || requestedAttributesSet.Contains("job-description");
            bool allTemplate = requestedAttributesSet.Contains("all") || requestedAttributesSet.Contains("job-template");
            // The job URI joins the printer URI and the job's JobId, e.g. "a/b" and 17 give
            // "a/b/17".
            if (all || requestedAttributesSet.Contains("job-uri")) ippJob.JobUri = IppUtils.IppUri($"{printerUri}/{job.Id.JobId}");
            if (all || requestedAttributesSet.Contains("job-id")) ippJob.JobId = job.IppId;
            if (all || requestedAttributesSet.Contains("job-printer-uri")) ippJob.JobPrinterUri = IppUtils.IppUri(printerUri);
            if (all || requestedAttributesSet.Contains("job-name")) ippJob.JobName = job.Document;
            if (all || requestedAttributesSet.Contains("job-originating-user-name")) ippJob.JobOriginatingUserName = job.UserName;
            // State defaults to Processing with reason job-outgoing. The branches are checked in
            // order: a canceled job reports Canceled even if its status is Error, and Error
            // outranks delivery. A delivered or Paused job reports Completed with
            // queued-in-device. The message is the job's StatusMessage in every case.
            var jobState = JobStateCode.Processing;
            var JobStateReasons = new[] {"job-outgoing"};
            var JobStateMessage = job.StatusMessage;
            if (job.IsCanceled)
            {
                jobState = JobStateCode.Canceled;
                JobStateReasons = new[] {"job-canceled-by-user"};
                JobStateMessage = job.StatusMessage;
            }
            else if (job.Status == PrintJobStatus.Error)
            {
                jobState = JobStateCode.Aborted;
                JobStateReasons = new[] {"aborted-by-system"};
                JobStateMessage = job.StatusMessage;
            }
            else if (job.IsDelivered || job.Status == PrintJobStatus.Paused)
            {
                jobState = JobStateCode.Completed;
                JobStateReasons = new[] {"queued-in-device"};
                JobStateMessage = job.StatusMessage;
            }
            if (all || requestedAttributesSet.Contains("job-state")) ippJob.JobState = jobState;
            if (all || requestedAttributesSet.Contains("job-state-reasons")) ippJob.JobStateReasons = JobStateReasons;
            if (all || requestedAttributesSet.Contains("job-state-message")) ippJob.JobStateMessage = JobStateMessage;
            // Detailed status messages hold a single entry, the same text as job-state-message.
            if (all || requestedAttributesSet.Contains("job-detailed-status-messages")) ippJob.JobDetailedStatusMessages = new List<string>() {JobStateMessage};
            // Relative times are taken from the spooler's uptime. When TryGetRelativeUpTime fails,
            // the attribute is sent as an out-of-band no-value instead of being left out.
            if (all || requestedAttributesSet.Contains("time-at-creation"))
            {
                if (ISpoolerExtensions.TryGetRelativeUpTime(spooler, job.CreationTime, out int timeAtCreation))
                {
                    ippJob.TimeAtCreation = timeAtCreation;
                }
                else
                {
                    ippJob.Add(OutOfBandAttribute.NoValue("time-at-creation"));
                }
            }
            if (all || requestedAttributesSet.Contains("time-at-processing"))
            {
                if (ISpoolerExtensions.TryGetRelativeUpTime(spooler, job.ProcessingTime, out int timeAtProcessing))
                {
                    ippJob.TimeAtProcessing = timeAtProcessing;
                }
                else
                {
                    ippJob.Add(OutOfBandAttribute.NoValue("time-at-processing"));
                }
            }
            if (all || requestedAttributesSet.Contains("time-at-completed"))
            {
                if (ISpoolerExtensions.TryGetRelativeUpTime(spooler, job.CompletedTime, out int timeAtCompleted))
                {
                    ippJob.TimeAtCompleted = timeAtCompleted;
                }
                else
                {
                    ippJob.Add(OutOfBandAttribute.NoValue("time-at-completed"));
                }
            }
            // Creation time is written directly, while processing and completion times fall back
            // to no-value when they have not been set yet.
            if (all || requestedAttributesSet.Contains("date-time-at-creation")) ippJob.DateTimeAtCreation = job.CreationTime;
            if (all || requestedAttributesSet.Contains("date-time-at-processing"))
            {
                if (job.ProcessingTime.HasValue)
                {
                    ippJob.DateTimeAtProcessing = job.ProcessingTime.Value;
                }
                else
                {
                    ippJob.Add(OutOfBandAttribute.NoValue("date-time-at-processing"));
                }
            }
            if (all || requestedAttributesSet.Contains("date-time-at-completed"))
            {
                if (job.CompletedTime.HasValue)
                {
                    ippJob.DateTimeAtCompleted = job.CompletedTime.Value;
                }
                else
                {
                    ippJob.Add(OutOfBandAttribute.NoValue("date-time-at-completed"));
                }
            }
            if (all || requestedAttributesSet.Contains("job-printer-up-time")) ippJob.JobPrinterUpTime = ISpoolerExtensions.GetRelativeUpTimeFromNow(spooler);
            if (all || requestedAttributesSet.Contains("job-message-from-operator")) ippJob.JobMessageFromOperator = ippJob.JobStateMessage;
            // Byte counts become kilobytes by integer division, which truncates: 1500 bytes gives
            // 1 and 1023 gives 0.
            if (all || requestedAttributesSet.Contains("job-k-octets")) ippJob.JobKOctets = (int)(job.FileSize / 1024);
            if (all || requestedAttributesSet.Contains("job-impressions")) ippJob.JobImpressions = job.Pages;
            if (all || requestedAttributesSet.Contains("job-media-sheets")) ippJob.JobMediaSheets = job.TotalPages;
            if (all || requestedAttributesSet.Contains("job-k-octets-processed")) ippJob.JobKOctetsProcessed = (int)(job.BytesProcessed / 1024);
            if (all || requestedAttributesSet.Contains("job-impressions-completed")) ippJob.JobImpressionsCompleted = job.PagesCompleted;
            if (all || requestedAttributesSet.Contains("job-media-sheets-completed")) ippJob.JobMediaSheetsCompleted = job.TotalPagesCompleted;
            if (allTemplate || requestedAttributesSet.Contains("copies")) ippJob.Copies = job.Copies;
            // Duplex jobs always report two-sided-long-edge, so short-edge is never produced.
            if (allTemplate || requestedAttributesSet.Contains("sides")) ippJob.Sides = job.IsDuplex ? "two-sided-long-edge" : "one-sided";
            if (allTemplate || requestedAttributesSet.Contains("media"))
            {
                // An unknown paper size leaves media unset rather than sending the empty string.
                if (TryGetIppMedia(job, out var media))
                {
                    ippJob.Media = media;
                }
            }
        }

        /// <summary>
        /// Uppercases the paper size name with the invariant culture, so "a4" matches "A4" and
        /// "Letter" gives "na-letter-white". A null or unlisted size returns false with an empty
        /// string. The plain and _JIS spellings of B4 and B5 give the same keyword.
        /// </summary>
        private static bool TryGetIppMedia(ManagedJob job, out string media)
        {
            switch (job.PaperSize?.ToUpperInvariant())
            {
                case "EXECUTIVE":
                    media = "executive-white";
                    return true;
                case "LETTER":
                    media = "na-letter-white";
                    return true;
                case "LEGAL":
                    media = "na-legal-white";
                    return true;
                case "LEDGER":
                    media = "ledger-white";
                    return true;
                case "A6":
                    media = "iso-a6-white";
                    return true;
                case "A5":
                    media = "iso-a5-white";
                    return true;
                case "A4":
                    media = "iso-a4-white";
                    return true;
                case "A3":
                    media = "iso-a3-white";
                    return true;
                case "B5_JIS":
                case "B5":
                    media = "jis-b5-white";
                    return true;
                case "B4_JIS":
                case "B4":
                    media = "jis-b4-white";
                    return true;
                case "ENV_MONARCH":
                    media = "monarch-envelope";
                    return true;
                case "ENV_10":
                    media = "na-number-10-envelope";
                    return true;
                case "ENV_9":
                    media = "na-number-9-envelope";
                    return true;
                case "ENV_DL":
                    media = "iso-designated-long-envelope";
                    return true;
                case "ENV_C5":
                    media = "iso-c5-envelope";
                    return true;
                case "ENV_B5":
                    media = "iso-b5-envelope";
                    return true;
                case "B6_JIS":
                    media = "jis-b6-white";
                    return true;
                default:
                    media = "";
                    return false;
            }
        }
    }
}
