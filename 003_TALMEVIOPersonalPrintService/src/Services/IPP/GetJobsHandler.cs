/*
 * Answers the IPP Get-Jobs operation for one managed printer by returning the attributes of that
 * printer's spooled jobs. It turns the request's printer URI into a printer id and loads every
 * stored job for that printer. It then narrows the list by owner when my-jobs is set, by
 * completion state from which-jobs, and by the request's limit. Each remaining job's attributes
 * are filled in by GetJobAttributesHandler.PopulateIppJobAttributes, so both operations report
 * jobs the same way.
 */
using TALMEVIO.IPP.Standard;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    internal class GetJobsHandler(
        ISpoolerJobRepository jobRepository,
        ISpooler spooler,
        ILogger<GetJobsHandler> logger) : AbstractIPPRequestHandler<GetJobsRequest, GetJobsResponse>(logger)
    {
        private readonly ISpoolerJobRepository _jobRepository = jobRepository;
        private readonly ISpooler _spooler = spooler;

        protected override Task<GetJobsRequest> CreateRequestAsync(Uri uri)
        {
            return Task.FromResult(new GetJobsRequest(uri));
        }

        protected override Task<GetJobsResponse> CreateResponseAsync()
        {
            return Task.FromResult(new GetJobsResponse());
        }

        protected override async Task ProcessRequestAsync(
            GetJobsRequest request,
            GetJobsResponse response,
            HttpContext httpContext,
            CancellationToken cancellationToken = default)
        {
            var localUri = request.OperationAttributes.Uri;
            // If the URI cannot be parsed into a printer id, the handler replies with a
            // bad-request status and loads no jobs.
            if (!ManagedPrinterId.TryCreateFromLocalUri(request.OperationAttributes.Uri, out var printerId))
            {
                LogInvalidURI(localUri);

                response.StatusCode = TALMEVIO.IPP.StatusCode.ClientErrorBadRequest;
                response.StatusMessage = $"Invalid URI in Get-Jobs request";

                return;
            }

            // The job list is materialized once here; the filters below only stack lazy LINQ
            // operators on top of it.
            var allManagedJobs = (await _jobRepository.GetAllForPrinterAsync(printerId)).ToList();
            var jobsQuery = allManagedJobs.AsEnumerable();

            // MyJobs is compared with true, so a value that is null or false applies no owner
            // filter.
            if (request.MyJobs == true)
            {
                if (string.IsNullOrEmpty(request.RequestingUserName))
                {
                    LogMissingUserName();

                    response.StatusCode = TALMEVIO.IPP.StatusCode.ClientErrorBadRequest;
                    response.StatusMessage = $"No requesting-user-name in Get-Jobs request";

                    return;
                }

                // The requesting name is the receiver of Equals, so a job with a null UserName
                // does not match rather than throwing. The match ignores case, so "Alice" also
                // matches "alice".
                jobsQuery = jobsQuery.Where(j => request.RequestingUserName.Equals(j.UserName, StringComparison.OrdinalIgnoreCase));
            }

            switch (request.WhichJobs)
            {
                case "completed":
                    // A job counts as completed when it was either canceled or delivered.
                    jobsQuery = jobsQuery.Where(j => j.IsCanceled || j.IsDelivered);
                    break;
                case "not-completed":
                // A which-jobs value that is missing or empty is treated the same as
                // "not-completed".
                case "":
                case null:
                    jobsQuery = jobsQuery.Where(j => !j.IsCanceled && !j.IsDelivered);
                    break;
                default:
                    // For any other which-jobs value, the raw attribute is echoed back in the
                    // unsupported list and no completion filter is applied.
                    response.UnsupportedAttributes.Add(request.OperationAttributes["which-jobs"]);
                    response.StatusCode = TALMEVIO.IPP.StatusCode.ClientErrorAttrsOrValuesNotSupported;
                    break;
            }

            // A limit of 0 means no cap. Take is applied after both filters, so a limit of 5
            // returns the first 5 matching jobs.
            if (request.Limit != 0)
            {
                jobsQuery = jobsQuery.Take(request.Limit);
            }

            // The HashSet removes duplicate requested names, and lookups in it are case-sensitive.
            var qualitiesToReturn = new HashSet<string>(request.OperationAttributes.RequestedAttributes ?? []);
            if (qualitiesToReturn.Count == 0)
            {
                // if nothing is specified, then just return the job id and URL
                qualitiesToReturn.Add("job-uri");
                qualitiesToReturn.Add("job-id");
            }

            // The filters and Take actually run here, while the jobs are enumerated.
            foreach (var job in jobsQuery)
            {
                var jobResponse = new JobAttributes();
                GetJobAttributesHandler.PopulateIppJobAttributes(localUri.ToString(), jobResponse, job, qualitiesToReturn.ToList().AsReadOnly(), _spooler);
                response.Jobs.Add(jobResponse);
            }

            response.StatusCode = TALMEVIO.IPP.StatusCode.Ok;
        }
    }
}
