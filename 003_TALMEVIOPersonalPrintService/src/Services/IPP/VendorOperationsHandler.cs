using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.IPP;
using TALMEVIO.Logging.Structured;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    /// <summary>
    /// Vendor operations sent to a local queue: the local IPP server implements none, so each is
    /// answered with server-error-operation-not-supported.
    /// </summary>
    internal class VendorOperationsHandler : AbstractIPPRequestHandler<EmptyRequest, Response>
    {
        public VendorOperationsHandler(ILogger<VendorOperationsHandler> logger)
            : base(logger)
        {
        }

        protected override Task<EmptyRequest> CreateRequestAsync(System.Uri uri)
        {
            return Task.FromResult(new EmptyRequest());
        }

        protected override Task<Response> CreateResponseAsync()
        {
            return Task.FromResult(new Response());
        }

        protected override Task ProcessRequestAsync(EmptyRequest request, Response response, HttpContext httpContext, CancellationToken cancellationToken = default)
        {
            Logger.WithProperty("operation", request.OperationOrStatus).LogWarning("Unsupported IPP vendor operation");
            response.StatusCode = StatusCode.ServerErrorOperationNotSupported;
            response.StatusMessage = "Vendor operations are not supported";
            return Task.CompletedTask;
        }
    }
}
