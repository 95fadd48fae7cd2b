using System;
using System.IO;
using System.Threading.Tasks;
using System.Threading;

using TALMEVIO.IPP.AuditX;
using TALMEVIO.IPP.VPSX.PPQ;
using TALMEVIO.IPP.VPSX.PPM;
using TALMEVIO.IPP.VPSX.DriverManagement;

namespace TALMEVIO.IPP
{
    /// <summary>
    /// Client extension for LPD/IPP VPM Special Purpose (Internal) Server Requests and Responses
    /// </summary>
    public static class IIPPInternalClientExtensions
    {
        /// <summary>
        /// Get driver from server
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static Task<GetDriverResponse> GetDriver(this IIPPClient client, GetDriverRequest request, CancellationToken cancellationToken = default)
        {
            // The typed overload lets the client construct the response itself, which suits
            // replies that carry only attributes; the download methods below instead pass an
            // instance they built, because that instance must know where to write the content.
            return client.SendRequest<GetDriverResponse>(request, cancellationToken);
        }

        /// <summary>
        /// Get the driver index from the server
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static Task<GetDriverIndexResponse> GetDriverIndex(this IIPPClient client, GetDriverIndexRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<GetDriverIndexResponse>(request, cancellationToken);
        }

        /// <summary>
        /// Get the driver usage from the server
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static Task<GetDriverUsageResponse> GetDriverUsage(this IIPPClient client, GetDriverUsageRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<GetDriverUsageResponse>(request, cancellationToken);
        }

        /// <summary>
        /// Upload a particular driver to the server
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static Task<UploadDriverResponse> UploadDriver(this IIPPClient client, UploadDriverRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<UploadDriverResponse>(request, cancellationToken);
        }

        /// <summary>
        /// Upload a driver option to the server
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static Task<Response> UploadDriverOption(this IIPPClient client, UploadDriverOptionRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<Response>(request, cancellationToken);
        }

        /// <summary>
        /// Get the driver information for the requested driver on the server
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static Task<GetPrinterDriverInfoResponse> GetPrinterDriverInfo(this IIPPClient client, GetPrinterDriverInfoRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<GetPrinterDriverInfoResponse>(request, cancellationToken);
        }

        /// <summary>
        /// Downloads and write a driver entry from the IPP server to a specified directory path
        /// </summary>
        /// <param name="request"></param>
        /// <param name="downloadPath"></param>
        /// <returns></returns>
        public async static Task<DownloadDriverResponse> DownloadDriver(this IIPPClient client, DownloadDriverRequest request, string downloadPath, CancellationToken cancellationToken = default)
        {
            // The response is built before the request is sent so that it already holds the target
            // path when the reply body arrives; the constructor throws ArgumentNullException on a
            // null or empty path, before anything goes to the server.
            DownloadDriverResponse rsp = new DownloadDriverResponse(downloadPath);
            // The same rsp instance is filled in by SendRequest and then returned, so its
            // attributes and written content reflect this one exchange.
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Downloads and write a driver entry from the IPP server to a specified stream
        /// </summary>
        /// <param name="request">The request</param>
        /// <param name="stream">The stream to write to</param>
        /// <returns></returns>
        public async static Task<DownloadDriverResponse> DownloadDriver(this IIPPClient client, DownloadDriverRequest request, Stream stream, CancellationToken cancellationToken = default)
        {
            // The stream constructor rejects null before the request is sent; whoever passed the
            // stream keeps ownership of it, and this method never disposes it.
            DownloadDriverResponse rsp = new DownloadDriverResponse(stream);
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Downloads and writes a driver option file from the IPP server to a specified directory path
        /// </summary>
        /// <param name="request">The request</param>
        /// <param name="downloadPath">The directory path to write to</param>
        /// <returns></returns>
        public async static Task<DownloadDriverOptionFileResponse> DownloadDriverOptionFile(this IIPPClient client, DownloadDriverOptionFileRequest request, string downloadPath, CancellationToken cancellationToken = default)
        {
            // Same pattern as DownloadDriver: the response owns the destination, so it has to
            // exist before SendRequest reads the reply into it.
            DownloadDriverOptionFileResponse rsp = new DownloadDriverOptionFileResponse(downloadPath);
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Downloads and writes a driver option file from the IPP server to a specified stream
        /// </summary>
        /// <param name="request">The request</param>
        /// <param name="stream">The stream to write to</param>
        /// <returns></returns>
        public async static Task<DownloadDriverOptionFileResponse> DownloadDriverOptionFile(this IIPPClient client, DownloadDriverOptionFileRequest request, Stream stream, CancellationToken cancellationToken = default)
        {
            DownloadDriverOptionFileResponse rsp = new DownloadDriverOptionFileResponse(stream);
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Reports printer installation to the server
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static Task<Response> ReportPrinterInstall(this IIPPClient client, ReportPrinterInstallRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<Response>(request, cancellationToken);
        }

        /// <summary>
        /// Gets the driver information from the CUPS server
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static Task<GetCupsDriverInfoResponse> GetCupsDriverInfo(this IIPPClient client, GetCupsDriverInfoRequest request, CancellationToken cancellationToken = default)
        {
            return client.SendRequest<GetCupsDriverInfoResponse>(request, cancellationToken);
        }

        /// <summary>
        /// Downloads a personal queue job to a local path
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="downloadPath"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async static Task<StartPPQDownloadResponse> DownloadPersonalQJob(this IIPPClient client, StartPPQDownloadRequest request, string downloadPath, CancellationToken cancellationToken = default)
        {
            // StartPPQDownloadResponse throws ArgumentNullException here for a null or empty path,
            // so an invalid target fails locally and no download is started on the server.
            StartPPQDownloadResponse rsp = new StartPPQDownloadResponse(downloadPath);
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }
        
        /// <summary>
        /// Downloads a personal queue job to a stream
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="stream"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async static Task<StartPPQDownloadResponse> DownloadPersonalQJob(this IIPPClient client, StartPPQDownloadRequest request, Stream stream, CancellationToken cancellationToken = default)
        {
            // A null stream throws before anything is sent; the caller's stream receives the job
            // content and stays open for the caller to manage.
            StartPPQDownloadResponse rsp = new StartPPQDownloadResponse(stream);
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Sends notification that the personal queue job was printed
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async static Task<Response> DownloadedPersonalQJobPrinted(this IIPPClient client, StartPPQDownloadPrintedRequest request, CancellationToken cancellationToken = default)
        {
            // Only the status and attributes of the reply matter for this notification, so a plain
            // Response is filled in.
            Response rsp = new Response();
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Sends notification that the personal queue job was cancelled
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async static Task<Response> DownloadedPersonalQJobCancelled(this IIPPClient client, StartPPQDownloadCancelledRequest request, CancellationToken cancellationToken = default)
        {
            Response rsp = new Response();
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Downloads the content of a job for local printing to the path specified
        /// </summary>
        /// <param name="request"></param>
        /// <param name="downloadPath"></param>
        /// <returns></returns>
        public async static Task<PPMDownloadResponse> DownloadJobForLocalPrinting(this IIPPClient client, PPMDownloadRequest request, string downloadPath, CancellationToken cancellationToken = default)
        {
            PPMDownloadResponse rsp = new PPMDownloadResponse(downloadPath);
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Downloads and stream the content of a context of a job for local printing
        /// </summary>
        /// <param name="request"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public async static Task<PPMDownloadResponse> DownloadJobForLocalPrinting(this IIPPClient client, PPMDownloadRequest request, Stream stream, CancellationToken cancellationToken = default)
        {
            PPMDownloadResponse rsp = new PPMDownloadResponse(stream);
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Send notification that the job was sent to the printer
        /// </summary>
        /// <param name="client"></param>
        /// <param name="initialRequest"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async static Task<Response> DownloadJobForLocalPrintingPrinted(this IIPPClient client, PPMDownloadRequest initialRequest, CancellationToken cancellationToken = default)
        {
            // The printed notice is derived from the original download request so that it
            // identifies the same job; the caller only has to keep the request it used for the
            // download.
            PPMDownloadPrintedRequest request = new PPMDownloadPrintedRequest(initialRequest);
            var rsp = new Response();
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Send notification that the job was sent to the printer using a request object
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async static Task<Response> DownloadJobForLocalPrintingPrinted(this IIPPClient client, PPMDownloadPrintedRequest request, CancellationToken cancellationToken = default)
        {
            var rsp = new Response();
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Cancels a downloaded job that was previously sent to the printer
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async static Task<Response> DownloadJobForLocalPrintingCancel(this IIPPClient client, PPMDownloadCancelRequest request, CancellationToken cancellationToken = default)
        {
            Response rsp = new Response();
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Convenience overload that builds the cancel request from the original download request
        /// and a reason, mirroring the printed overload above.
        /// </summary>
        public async static Task<Response> DownloadJobForLocalPrintingCancel(this IIPPClient client, PPMDownloadRequest initialRequest, string cancelReason, CancellationToken cancellationToken = default)
        {
            // The cancel request is built from the original download request so that it refers to
            // the same job, with cancelReason added.
            var request = new PPMDownloadCancelRequest(initialRequest, cancelReason);
            Response rsp = new Response();
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Notifies the server that the printer is online and the client software is ready for release
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async static Task<Response> NotifyLocalRelease(this IIPPClient client, PPMLocalReleaseRequest request, CancellationToken cancellationToken = default)
        {
            Response rsp = new Response();
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Uploads audit records to server
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async static Task<Response> TransferAuditRecords(this IIPPClient client, AuditRecordRequest request, CancellationToken cancellationToken = default)
        {
            Response rsp = new Response();
            await client.SendRequest(request, rsp, cancellationToken);
            return rsp;
        }

    }
}
