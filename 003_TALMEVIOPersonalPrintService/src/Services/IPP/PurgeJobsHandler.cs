using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Standard;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    /// <summary>
    /// Purge-Jobs: cancels every job the requesting user has on the printer, the way Cancel-Job
    /// cancels one.
    /// </summary>
    internal class PurgeJobsHandler : AbstractIPPRequestHandler<PurgeJobsRequest, Response>
    {
        private readonly ISpoolerJobRepository _jobRepository;

        public PurgeJobsHandler(ISpoolerJobRepository jobRepository, ILogger<PurgeJobsHandler> logger)
            : base(logger)
        {
            _jobRepository = jobRepository;
        }

        protected override Task<PurgeJobsRequest> CreateRequestAsync(System.Uri uri)
        {
            return Task.FromResult(new PurgeJobsRequest(uri));
        }

        protected override Task<Response> CreateResponseAsync()
        {
            return Task.FromResult(new Response());
        }

        protected override async Task ProcessRequestAsync(PurgeJobsRequest request, Response response, HttpContext httpContext, CancellationToken cancellationToken = default)
        {
            if (!ManagedPrinterId.TryCreateFromLocalUri(request.OperationAttributes.Uri, out var printerId))
            {
                LogInvalidURI(request.OperationAttributes.Uri);
                response.StatusCode = StatusCode.ClientErrorBadRequest;
                response.StatusMessage = $"INVALID PRINTER URL - URI({request.OperationAttributes.Uri})";
                return;
            }

            if (string.IsNullOrEmpty(request.RequestingUserName))
            {
                LogMissingUserName();
                response.StatusCode = StatusCode.ClientErrorBadRequest;
                response.StatusMessage = "Missing required requesting-user-name in Purge-Jobs request";
                return;
            }

            using (Logger.WithProperty("printer", printerId.ToString()).WithProperty("requestingUserName", request.RequestingUserName).BeginScope())
            {
                Logger.LogInformation("Attempting to cancel jobs due to IPP Purge-Jobs request");
                foreach (var job in await _jobRepository.GetAllForPrinterAsync(printerId))
                {
                    if (!request.RequestingUserName.Equals(job.UserName, System.StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    job.IsCanceled = true;
                    job.Status = PrintJobStatus.Deleted;
                    job.StatusMessage = "Canceled by user";
                    await _jobRepository.AddOrUpdateAsync(job);
                    await _jobRepository.DeleteAsync(job, true);
                    Logger.WithProperty("job", job.Id.ToString()).LogInformation("Canceled job");
                }

                response.StatusCode = StatusCode.Ok;
            }
        }
    }
}
