/*
 * Typed entry points for IPP operations on any IIPPClient. Each method either takes a ready
 * request or builds one from a URI, then passes it to the generic SendRequest<T>, which creates
 * the response object that the client decodes into. Standard and VPSX operations share names and
 * are told apart only by the request type passed, so the overload is chosen at compile time. No
 * method here keeps state or checks its arguments; request-id assignment and the choice of
 * transport happen inside the client's own SendRequest.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.IPP.Standard;
using TALMEVIO.IPP.VPSX;
using TALMEVIO.IPP.VPSX.Devices;
using TALMEVIO.IPP.VPSX.MFP;
using TALMEVIO.IPP.VPSX.PPQ;

namespace TALMEVIO.IPP
{
    public static class IIPPClientExtensions
    {
        /// <summary>
        /// The response is created before the call because the client fills an instance the caller
        /// supplies instead of returning one, so T needs a public parameterless constructor. If the
        /// client throws, the partly filled T is discarded and the exception reaches the caller.
        /// </summary>
        public static async Task<T> SendRequest<T>(this IIPPClient client, Request req,
            CancellationToken cancellationToken)
            where T : Response, new()
        {
            var response = new T();
            await client.SendRequest(req, response, cancellationToken);
            return response;
        }

        public static Task<GetPrinterAttributesResponse> GetPrinterAttributes(this IIPPClient client,
            GetPrinterAttributesRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<GetPrinterAttributesResponse>(request, cancellationToken);
        }

        public static Task<Standard.PrintJobResponse> PrintJob(this IIPPClient client,
            Standard.PrintJobRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<Standard.PrintJobResponse>(request, cancellationToken);
        }

        /// <summary>
        /// Gives back the base Response type rather than a dedicated subclass.
        /// </summary>
        public static Task<Response> ValidateJob(this IIPPClient client,
            ValidateJobRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<Response>(request, cancellationToken);
        }

        public static Task<GetJobsResponse> GetJobs(this IIPPClient client, GetJobsRequest request,
            CancellationToken cancellationToken = default)
        {
            return client.SendRequest<GetJobsResponse>(request, cancellationToken);
        }

        public static Task<GetJobAttributesResponse> GetJobAttributes(this IIPPClient client,
            GetJobAttributesRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<GetJobAttributesResponse>(request, cancellationToken);
        }

        /// <summary>
        /// Builds the request from the job URI alone, so this overload gives the caller no way to
        /// attach further attributes.
        /// </summary>
        public static Task<Response> HoldJob(this IIPPClient client, Uri uri,
            CancellationToken cancellationToken = default)
        {
            return client.SendRequest<Response>(new HoldJobRequest(uri), cancellationToken);
        }

        public static Task<Response> ReleaseJob(this IIPPClient client, Uri uri,
            CancellationToken cancellationToken = default)
        {
            // The two trailing constructor arguments are left null. Callers who need them must
            // build a ReleaseJobRequest and send it through SendRequest<Response> directly.
            return client.SendRequest<Response>(new ReleaseJobRequest(uri, null, null), cancellationToken);
        }

        public static Task<Response> CancelJob(this IIPPClient client, Uri uri,
            CancellationToken cancellationToken = default)
        {
            // Qualified as Standard because VPSX defines its own CancelJobRequest, which the
            // CancelVpsxJob overloads use instead.
            return client.SendRequest<Response>(new Standard.CancelJobRequest(uri, null, null), cancellationToken);
        }

        public static Task<Response> CancelVpsxJob(this IIPPClient client, Uri uri, string origin,
            CancellationToken cancellationToken = default)
        {
            // Origin is set in an initializer and the request goes to the overload below, so both
            // VPSX cancel paths reach the client through one send call.
            var request = new VPSX.CancelJobRequest(uri, null, null) { Origin = origin };
            return client.CancelVpsxJob(request, cancellationToken);
        }

        public static Task<Response> CancelVpsxJob(this IIPPClient client, VPSX.CancelJobRequest request,
            CancellationToken cancellationToken = default)
        {
            return client.SendRequest<Response>(request, cancellationToken);
        }

        public static Task<Response> PausePrinter(this IIPPClient client, Uri uri,
            CancellationToken cancellationToken = default)
        {
            // Pause, resume and purge take only the printer URI and likewise leave the request's
            // other constructor arguments null.
            return client.SendRequest<Response>(new PausePrinterRequest(uri, null, null), cancellationToken);
        }

        public static Task<Response> ResumePrinter(this IIPPClient client, Uri uri,
            CancellationToken cancellationToken = default)
        {
            return client.SendRequest<Response>(new ResumePrinterRequest(uri, null, null), cancellationToken);
        }

        public static Task<Response> PurgeJobs(this IIPPClient client, Uri uri,
            CancellationToken cancellationToken = default)
        {
            return client.SendRequest<Response>(new PurgeJobsRequest(uri, null, null), cancellationToken);
        }

        public static Task<GetNodeAttrResponse> GetNodeAttr(this IIPPClient client, GetNodeAttrRequest request,
            CancellationToken cancellationToken = default)
        {
            return client.SendRequest<GetNodeAttrResponse>(request, cancellationToken);
        }

        public static Task<PrinterListResponse> GetPrinterList(this IIPPClient client,
            PrinterListRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<PrinterListResponse>(request, cancellationToken);
        }

        /// <summary>
        /// Has the same name as the Standard PrintJob above; passing a VPSX.PrintJobRequest selects
        /// this overload, and a VPSX.PrintJobResponse comes back.
        /// </summary>
        public static Task<VPSX.PrintJobResponse> PrintJob(this IIPPClient client,
            VPSX.PrintJobRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<VPSX.PrintJobResponse>(request, cancellationToken);
        }

        public static Task<JobAttributesResponse> GetJob(this IIPPClient client,
            JobAttributesRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<JobAttributesResponse>(request, cancellationToken);
        }

        /// <summary>
        /// Overloads the Standard GetPrinterAttributes; the PrinterAttributesRequest type decides
        /// which response type the client decodes into.
        /// </summary>
        public static Task<PrinterAttributesResponse> GetPrinterAttributes(this IIPPClient client,
            PrinterAttributesRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<PrinterAttributesResponse>(request, cancellationToken);
        }

        public static Task<DeviceAttributesResponse> GetDeviceAttributes(this IIPPClient client,
            DeviceAttributesRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<DeviceAttributesResponse>(request, cancellationToken);
        }

        /// <summary>
        /// Counterpart to the GetJobs that takes a GetJobsRequest; the result here is a
        /// JobListResponse instead of a GetJobsResponse.
        /// </summary>
        public static Task<JobListResponse> GetJobs(this IIPPClient client, JobListRequest request,
            CancellationToken cancellationToken = default)
        {
            return client.SendRequest<JobListResponse>(request, cancellationToken);
        }

        public static Task<StartPPQResponse> StartPPQ(this IIPPClient client, StartPPQRequest request,
            CancellationToken cancellationToken = default)
        {
            return client.SendRequest<StartPPQResponse>(request, cancellationToken);
        }

        /// <summary>
        /// The fully qualified name spells out the MFP request type; the outcome is reported only
        /// through the base Response.
        /// </summary>
        public static Task<Response> SetPrinterMFPData(this IIPPClient client,
            TALMEVIO.IPP.VPSX.MFP.SetPrinterMFPDataRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<Response>(request, cancellationToken);
        }

        /// <summary>
        /// The audit calls follow the same pattern: the caller builds the request and the client
        /// decodes into a dedicated response type.
        /// </summary>
        public static Task<AuditDBAResponse> AuditDBA(this IIPPClient client,
            AuditDBARequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<AuditDBAResponse>(request, cancellationToken);
        }

        public static Task<AuditCopyResponse> AuditCopy(this IIPPClient client,
            AuditCopyRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<AuditCopyResponse>(request, cancellationToken);
        }
    }
}
