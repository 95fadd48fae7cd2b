using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Standard;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    /// <summary>
    /// Validate-Job: accepts what Print-Job would accept, without a document.
    /// </summary>
    internal class ValidateJobHandler : AbstractIPPRequestHandler<ValidateJobRequest, Response>
    {
        private readonly IPrinterRepository _printerRepository;

        public ValidateJobHandler(IPrinterRepository printerRepository, ILogger<ValidateJobHandler> logger)
            : base(logger)
        {
            _printerRepository = printerRepository;
        }

        protected override Task<ValidateJobRequest> CreateRequestAsync(System.Uri uri)
        {
            return Task.FromResult(new ValidateJobRequest(uri));
        }

        protected override Task<Response> CreateResponseAsync()
        {
            return Task.FromResult(new Response());
        }

        protected override async Task ProcessRequestAsync(ValidateJobRequest request, Response response, HttpContext httpContext, CancellationToken cancellationToken = default)
        {
            if (!ManagedPrinterId.TryCreateFromLocalUri(request.OperationAttributes.Uri, out var printerId))
            {
                LogInvalidURI(request.OperationAttributes.Uri);
                response.StatusCode = StatusCode.ClientErrorBadRequest;
                response.StatusMessage = $"INVALID PRINTER URL - URI({request.OperationAttributes.Uri})";
                return;
            }

            if (await _printerRepository.GetByIdAsync(printerId) is null)
            {
                LogPrinterNotFound(printerId);
                response.StatusCode = StatusCode.ClientErrorNotFound;
                response.StatusMessage = $"NO MATCHING PRINTER FOUND - BUCKET({printerId.Bucket}) PRINTER({printerId.PrinterName})";
                return;
            }

            if (string.IsNullOrEmpty(request.RequestingUserName))
            {
                LogMissingUserName();
                response.StatusCode = StatusCode.ClientErrorBadRequest;
                response.StatusMessage = "Missing required requesting-user-name in Validate-Job request";
                return;
            }

            response.StatusCode = StatusCode.Ok;
        }
    }
}
