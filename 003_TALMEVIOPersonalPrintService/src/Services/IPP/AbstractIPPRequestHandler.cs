/*
 * Provides the shared pipeline for IPP operation handlers. ProcessRequestAsync builds a typed
 * request and response through the subclass factories, copies the already parsed header fields
 * into the request, and decodes the HTTP body into it. It then passes both to the subclass's own
 * ProcessRequestAsync and returns the response that call filled. Subclasses also share the logging
 * helpers and FindJobAsync, which resolves the job named by the decoded operation attributes
 * through a job repository.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    internal abstract class AbstractIPPRequestHandler<TRequest, TResponse> : IIPPRequestHandler
        where TRequest : Request
        where TResponse : Response
    {
        protected readonly ILogger Logger;

        protected AbstractIPPRequestHandler(ILogger logger)
        {
            Logger = logger;
        }

        public async Task<Response> ProcessRequestAsync(IPPRequestContext context)
        {
            // The request is built from the full encoded URL of the incoming HTTP request, so the
            // factory receives scheme, host, path and query.
            var uri = new Uri(context.Request.GetEncodedUrl());
            var request = await CreateRequestAsync(uri);
            // Cleared before decoding, so any URI the attributes hold afterwards was set while
            // decoding the body.
            request.OperationAttributes.Uri = null;
            request.MajorVersion = context.Header.MajorVersion;
            request.MinorVersion = context.Header.MinorVersion;
            request.OperationOrStatus = context.Header.OperationOrStatus;
            request.RequestId = context.Header.RequestId;
            var response = await CreateResponseAsync();
            await context.Decoder.Decode(context.Request.Body, request, true, true);
            Logger.WithIppMessage(request).LogTrace("Received IPP request");
            // The HTTP request's abort token is passed on, so subclass work can observe a client
            // disconnect.
            await ProcessRequestAsync(request, response, context.HttpContext, context.HttpContext.RequestAborted);
            return response;
        }

        protected abstract Task<TRequest> CreateRequestAsync(Uri uri);
        protected abstract Task<TResponse> CreateResponseAsync();
        protected abstract Task ProcessRequestAsync(TRequest request, TResponse response, Microsoft.AspNetCore.Http.HttpContext httpContext, CancellationToken cancellationToken = default);

        protected void LogInvalidURI(Uri uri)
        {
            Logger.WithProperty("uri", uri).LogWarning("Invalid URI");
        }

        protected void LogPrinterNotFound(ManagedPrinterId id)
        {
            Logger.WithProperty("printer", id.ToString()).LogWarning("No matching printer found");
        }

        protected void LogJobNotFound(ManagedJobId id)
        {
            Logger.WithProperty("job", id.ToString()).WithProperty("printer", id.PrinterId.ToString()).LogWarning("No matching job found");
        }

        protected void LogJobNotFound(string path)
        {
            Logger.WithProperty("path", path).LogWarning("No matching job found");
        }

        protected void LogMissingUserName()
        {
            Logger.LogWarning("Missing required requesting-user-name attribute");
        }

        /// <summary>
        /// A job-uri takes precedence; without one, a printer-uri and a non-zero job-id are both
        /// required. Returns null when well-formed addressing matches no stored job. Malformed or
        /// missing addressing throws an IPPException with ClientErrorBadRequest. If the attribute
        /// set is not a JobOperationAttributeSet, jobAttrs is null and the call fails at the
        /// printer-uri check.
        /// </summary>
        protected async Task<ManagedJob?> FindJobAsync(ISpoolerJobRepository jobRepository, OperationAttributeSet attrs)
        {
            var jobAttrs = attrs as TALMEVIO.IPP.Standard.JobOperationAttributeSet;
            if (jobAttrs?.Uri != null)
            {
                if (ManagedJobId.TryCreateFromLocalUri(jobAttrs.Uri, out var id))
                {
                    var job = await jobRepository.GetByIdAsync(id);
                    return job;
                }
                LogInvalidURI(jobAttrs.Uri);
                throw new IPPException(StatusCode.ClientErrorBadRequest, "Invalid job-uri in job operation attributes");
            }
            if (jobAttrs?.PrinterUri == null)
            {
                Logger.LogWarning("No printer-uri in IPP request");
                throw new IPPException(StatusCode.ClientErrorBadRequest, "No printer-uri or job-uri in job operation attributes");
            }
            // A job-id of 0 counts as absent, so printer-uri alone is rejected.
            if (jobAttrs.JobId == 0)
            {
                Logger.LogWarning("No job-uri or job-id in IPP request");
                throw new IPPException(StatusCode.ClientErrorBadRequest, "No job-uri or job-id in job operation attributes");
            }
            if (ManagedPrinterId.TryCreateFromLocalUri(jobAttrs.PrinterUri, out var printerId))
            {
                var job = await jobRepository.GetByIppIdAsync(printerId, jobAttrs.JobId);
                return job;
            }
            Logger.LogWarning("Invalid URI: {PrintUri}", jobAttrs.PrinterUri);
            throw new IPPException(StatusCode.ClientErrorBadRequest, "Invalid printer-uri in job operation attributes");
        }
    }
}
