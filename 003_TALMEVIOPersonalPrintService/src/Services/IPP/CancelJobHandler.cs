/*
 * Handles an IPP Cancel-Job operation. It finds the job through the shared FindJobAsync and
 * requires a requesting-user-name that exactly matches the job's owner. It then marks the job
 * canceled and deleted, saves that state and deletes it through the repository. Lookup errors from
 * FindJobAsync propagate as IPPException, while the other failures set a status code and message
 * on the response and return.
 */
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
    internal class CancelJobHandler : AbstractIPPRequestHandler<CancelJobRequest, Response>
    {
        private readonly ISpoolerJobRepository _jobRepository;

        public CancelJobHandler(ISpoolerJobRepository jobRepository, ILogger<CancelJobHandler> logger)
            : base(logger)
        {
            _jobRepository = jobRepository;
        }

        protected override Task<CancelJobRequest> CreateRequestAsync(System.Uri uri)
        {
            return Task.FromResult(new CancelJobRequest(uri, null, null));
        }

        protected override Task<Response> CreateResponseAsync()
        {
            return Task.FromResult(new Response());
        }

        protected override async Task ProcessRequestAsync(CancelJobRequest request, Response response, HttpContext httpContext, CancellationToken cancellationToken = default)
        {
            var job = await FindJobAsync(_jobRepository, request.OperationAttributes);
            // A null job means the addressing was valid but matched nothing, so the reply is
            // ClientErrorNotFound and names the request path.
            if (job == null)
            {
                var path = httpContext.Request.Path;
                LogJobNotFound(path);
                response.StatusCode = TALMEVIO.IPP.StatusCode.ClientErrorNotFound;
                response.StatusMessage = $"No job found at path - Path({path})";
                return;
            }
            // The job is looked up first, so an unknown job yields not-found even when the user
            // name is also missing.
            if (string.IsNullOrEmpty(request.RequestingUserName))
            {
                LogMissingUserName();
                response.StatusCode = StatusCode.ClientErrorBadRequest;
                response.StatusMessage = "Missing required requesting-user-name in Cancel-Job request";
                return;
            }
            // The scope attaches the job id and requesting user to every log entry written inside
            // it.
            using (Logger.WithProperty("job", job.Id.ToString()).WithProperty("requestingUserName", request.RequestingUserName).BeginScope())
            {
                // String inequality is ordinal and case-sensitive, so a name differing only in
                // letter case is rejected with ClientErrorNotAuthorized.
                if (request.RequestingUserName != job.UserName)
                {
                    Logger.WithProperty("jobOwner", job.UserName).LogWarning("Requesting user does not match job owner for IPP Cancel-Job request");
                    response.StatusCode = StatusCode.ClientErrorNotAuthorized;
                    response.StatusMessage = "Invalid requesting-user-name in Cancel-Job request";
                    return;
                }
                Logger.LogInformation("Attempting to cancel job due to IPP Cancel-Job request");
                job.IsCanceled = true;
                job.Status = PrintJobStatus.Deleted;
                job.StatusMessage = "Canceled by user";
                // The canceled state is saved before the delete call, so the stored record carries
                // the Deleted status and message when DeleteAsync runs.
                await _jobRepository.AddOrUpdateAsync(job);
                await _jobRepository.DeleteAsync(job, true);
                Logger.LogInformation("Canceled job");
                response.StatusCode = TALMEVIO.IPP.StatusCode.Ok;
            }
        }
    }
}
