/*
 * Extension methods that turn print-server and local-delivery operations into Gateway HTTP calls
 * on IGatewayClient. Each method checks its arguments and builds a list of query-string key/value
 * pairs, often from a masking or options object's ToQueryParams. It then hands a fixed API path to
 * one of the client's generic helpers: GetObjectAsync, GetObjectsAsync, GetBytesAsync,
 * DownloadAsync, PostObjectAsync or SendRequestAsync. Several overloads are thin wrappers that
 * wrap a bare value into a model and forward to a fuller overload. The local-delivery download is
 * the only method that reads the raw HTTP response itself.
 */
using TALMEVIO.Gateway.API.Models.Generic;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.IO.Extensions;
using TALMEVIO.Http;
using TALMEVIO.VPSX;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Gateway.API.Client.PrintServer
{
    public static class GatewayClientPrintServerExtensions
    {
        /// <summary>
        /// Lists printers page by page. When no mask is given, null is passed as the query
        /// parameters, so the request carries only what the client adds by default.
        /// </summary>
        public static Task<Page<PrinterBasicInfo>> GetBasicPrintersAsync(this IGatewayClient client, PrinterMasking? mask = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var paramz = mask?.ToQueryParams();
            return client.GetObjectAsync<Page<PrinterBasicInfo>>("/api/printServer/printer/basic", paramz, cancellationToken);
        }

        /// <summary>
        /// This extension targets the concrete GatewayClient rather than IGatewayClient. It builds
        /// a one-element array, so the IEnumerable&lt;string&gt; overload below is chosen, which
        /// makes a "specific" request. The result is then filtered to the entry whose name matches
        /// case-insensitively, so "printer1" finds a returned "PRINTER1". It returns null when the
        /// response is null or nothing matches.
        /// </summary>
        public static async Task<PrinterBasicInfo?> GetBasicPrinterAsync(this GatewayClient client, string name, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Must specify a printer name");
            }

            var rsp = await GetBasicPrintersAsync(client, new[] { name }, cancellationToken);
            return rsp?.FirstOrDefault(p => name.Equals(p.Name, StringComparison.OrdinalIgnoreCase));
        }

        public static Task<IEnumerable<PrinterBasicInfo>?> GetBasicPrintersAsync(this IGatewayClient client, IEnumerable<string> names, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Null and empty names are dropped before the count check. For example, ["A", "", "B"]
            // becomes ["A", "B"], while ["", null] leaves nothing and throws.
            var nch = names?.Where(x => !string.IsNullOrEmpty(x)).ToList();
            if ((nch == null) || (nch.Count == 0))
            {
                throw new ArgumentException("Must specify one or more print names");
            }

            // All names travel in a single "names" parameter joined with commas. For example,
            // ["A", "B"] is sent as names=A,B.
            var paramz = new KeyValuePair<string, string>[]
            {
                new KeyValuePair<string, string>("names", string.Join(",", nch))
            };

            return client.GetObjectsAsync< PrinterBasicInfo>("/api/printServer/printer/specific", paramz, cancellationToken);
        }

        /// <summary>
        /// A mask is always built here, even when location is null. So ToQueryParams decides what
        /// an unset location sends. The result is read as a list of Location.
        /// </summary>
        public static Task<IEnumerable<Location>?> GetLocationsAsync(this IGatewayClient client, string? location = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var paramz = (new LocationMasking{ Location = location }).ToQueryParams();
            return client.GetObjectsAsync<Location>("/api/printServer/location", paramz, cancellationToken);
        }
        /// <summary>
        /// This calls the same path as GetLocationsAsync, but reads the response as a single
        /// LocationDetails object instead of a list.
        /// </summary>
        public static Task<LocationDetails?> GetLocationDetailsAsync(this IGatewayClient client, string? location = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var paramz = (new LocationMasking { Location = location }).ToQueryParams();
            return client.GetObjectAsync<LocationDetails>("/api/printServer/location", paramz, cancellationToken);
        }

        public static Task<LocationDetails?> GetLocationDetailsAsync(this IGatewayClient client, LocationMasking? mask = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Unlike the string overload, a null mask sends null parameters rather than an empty
            // mask's parameters.
            var paramz = mask?.ToQueryParams();
            return client.GetObjectAsync<LocationDetails>("/api/printServer/location", paramz, cancellationToken);
        }

        /// <summary>
        /// Wraps the filename in a LocationDetails so that the overload below builds the request.
        /// </summary>
        public static Task<byte[]> GetLocationMapAsync(this IGatewayClient client, string? floorPlanFilename, CancellationToken cancellationToken = default(CancellationToken))
        {
            var locationDetails = new LocationDetails { FloorPlanFilename = floorPlanFilename };
            return client.GetLocationMapAsync(locationDetails, cancellationToken);
        }

        public static async Task<byte[]> GetLocationMapAsync(this IGatewayClient client, LocationDetails? locationDetails, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only the details object is checked. FloorPlanFilename is not checked here, and the
            // null-forgiving operator passes it on as it is.
            if (locationDetails == null)
            {
                throw new ArgumentNullException(nameof(locationDetails));
            }

            var paramz = new KeyValuePair<string, string>[]
            {
                new KeyValuePair<string, string>("filename", locationDetails.FloorPlanFilename!),
            };

            // The whole map is buffered into one byte array. DownloadLocationMapAsync streams the
            // same endpoint instead.
            return await client.GetBytesAsync("/api/printServer/location/map", paramz, cancellationToken);
        }

        /// <summary>
        /// This overload has no headers callback. Callers who need the response headers must use
        /// the LocationDetails overload.
        /// </summary>
        public static Task DownloadLocationMapAsync(this IGatewayClient client, string? floorPlanFilename, Stream outputStream, CancellationToken cancellationToken = default(CancellationToken))
        {
            var locationDetails = new LocationDetails { FloorPlanFilename = floorPlanFilename };
            return client.DownloadLocationMapAsync(locationDetails, outputStream, cancellationToken);
        }

        public static async Task DownloadLocationMapAsync(this IGatewayClient client, LocationDetails? locationDetails, Stream outputStream, CancellationToken cancellationToken = default(CancellationToken), Func<HttpResponseHeaders?, HttpContentHeaders?, Task>? onHeadersReceived = null)
        {
            // The stream is checked before the details, so when both are null the reported
            // argument is outputStream.
            if (outputStream == null)
            {
                throw new ArgumentNullException(nameof(outputStream));
            }
            if (locationDetails == null)
            {
                throw new ArgumentNullException(nameof(locationDetails));
            }

            var paramz = new KeyValuePair<string, string>[]
            {
                new KeyValuePair<string, string>("filename", locationDetails.FloorPlanFilename!),
            };

            // onHeadersReceived is handed to DownloadAsync, which gets the response headers to the
            // caller.
            await client.DownloadAsync("/api/printServer/location/map", outputStream, paramz, cancellationToken, onHeadersReceived);
        }

        public static async Task<PrinterWindowsInstallInfo?> GetPrinterWindowsInstallInfoAsync(this IGatewayClient client, string printer, WindowsPrinterInstallOptions? opts = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The printer name is placed verbatim into the URL path as its own segment, not as a
            // query parameter.
            if (string.IsNullOrEmpty(printer))
            {
                throw new ArgumentException("Must specify a printer");
            }

            // A default options object is used when none is given, so ToQueryParams always runs on
            // a non-null instance.
            if (opts == null)
            {
                opts = new WindowsPrinterInstallOptions();
            }

            // ToList materializes the options' parameters into a list.
            var paramz = opts.ToQueryParams().ToList();

            var info = await client.GetObjectAsync<PrinterWindowsInstallInfo>($"/api/printServer/printer/install/windows/{printer}", paramz, cancellationToken);
            return info;
        }

        public static async Task<PrinterCupsInstallInfo?> GetPrinterCupsInstallInfoAsync(this IGatewayClient client, string printer, CupsPrinterInstallOptions? opts = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrEmpty(printer))
            {
                throw new ArgumentException("Must specify a printer");
            }

            // The same defaulting pattern as the Windows variant applies, using CUPS options and
            // the cups install path.
            if (opts == null)
            {
                opts = new CupsPrinterInstallOptions();
            }

            var paramz = opts.ToQueryParams().ToList();

            var info = await client.GetObjectAsync<PrinterCupsInstallInfo>($"/api/printServer/printer/install/cups/{printer}", paramz, cancellationToken);
            return info;
        }


        public static async Task DownloadWindowsDriverAsync(this IGatewayClient client, string driverName, string optionsName, Stream outputStream, WindowsDriverDownloadOptions? opts = null, CancellationToken cancellationToken = default(CancellationToken), Func<HttpResponseHeaders?, HttpContentHeaders?, Task>? onHeadersReceived = null)
        {
            // All three required arguments are checked before any options are built or any request
            // is sent.
            if (string.IsNullOrEmpty(driverName))
            {
                throw new ArgumentException("Must specify a driver name");
            }

            if (string.IsNullOrEmpty(optionsName))
            {
                throw new ArgumentException("Must specify a driver options name");
            }
            if (outputStream == null)
            {
                throw new ArgumentNullException(nameof(outputStream));
            }

            if (opts == null)
            {
                opts = new WindowsDriverDownloadOptions();
            }

            // The options' parameters come first, and driverName and optionsName are appended
            // after them in that order.
            var paramz = opts.ToQueryParams().ToList();
            paramz.Add(new KeyValuePair<string, string>("driverName", driverName));
            paramz.Add(new KeyValuePair<string, string>("optionsName", optionsName));

            await client.DownloadAsync("/api/printServer/driver/download/windows", outputStream, paramz, cancellationToken, onHeadersReceived);
        }

        public static async Task DownloadDriverFileAsync(this IGatewayClient client, string filename, string fileType, Stream outputStream, DriverFileDownloadOptions? opts = null, CancellationToken cancellationToken = default(CancellationToken), Func<HttpResponseHeaders?, HttpContentHeaders?, Task>? onHeadersReceived = null)
        {
            // The filename and file type are both required, and both are sent as query parameters
            // next to any option parameters.
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentException("Must specify a driver filename");
            }

            if (string.IsNullOrEmpty(fileType))
            {
                throw new ArgumentException("Must specify a driver file type");
            }
            if (outputStream == null)
            {
                throw new ArgumentNullException(nameof(outputStream));
            }

            if (opts == null)
            {
                opts = new DriverFileDownloadOptions();
            }

            var paramz = opts.ToQueryParams().ToList();
            paramz.Add(new KeyValuePair<string, string>("filename", filename));
            paramz.Add(new KeyValuePair<string, string>("fileType", fileType));

            await client.DownloadAsync("/api/printServer/driver/download/file", outputStream, paramz, cancellationToken, onHeadersReceived);
        }

        /// <summary>
        /// A null mask sends no filter parameters. The result is returned as a list, or null when
        /// the client yields none.
        /// </summary>
        public static async Task<IEnumerable<PrintJob>?> GetPrintJobsAsync(this IGatewayClient client, PrintJobMasking? mask = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var paramz = mask?.ToQueryParams();

            var jobs = await client.GetObjectsAsync<PrintJob>("/api/printServer/job", paramz, cancellationToken);
            return jobs;
        }

        /// <summary>
        /// Both the printer and the job id are required because they form the two path segments
        /// after /job/. For example, printer "P1" and job "42" give /api/printServer/job/P1/42.
        /// </summary>
        public static async Task<PrintJob?> GetPrintJobAsync(this IGatewayClient client, string printer, string jobId, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (string.IsNullOrEmpty(printer))
            {
                throw new ArgumentException("Must specify a printer name");
            }

            if (string.IsNullOrEmpty(jobId))
            {
                throw new ArgumentException("Must specify a job id");
            }

            var jobs = await client.GetObjectAsync<PrintJob>($"/api/printServer/job/{printer}/{jobId}", null, cancellationToken);
            return jobs;
        }


        /// <summary>
        /// The job must have a Uri, but the request goes to the fixed job path, and the Uri only
        /// travels inside the posted body.
        /// </summary>
        public static async Task<PrintJob?> HoldJobAsync(this IGatewayClient client, PrintJob? job, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (job == null)
            {
                throw new ArgumentNullException(nameof(job));
            }
            if (job.Uri == null)
            {
                throw new ArgumentException("Invalid job URI");
            }

            // The caller's job object is changed in place before the post. It stays Held even if
            // the request then fails.
            job.Hold = VpsxHoldState.Held;

            // Returns the job object from the response, not the mutated input.
            var rsp = await client.PostObjectAsync<PrintJob>("/api/printServer/job", job, null, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Posts the same shape as HoldJobAsync. The only difference is that Hold is set to
        /// Released.
        /// </summary>
        public static async Task<PrintJob?> ReleaseJobAsync(this IGatewayClient client, PrintJob? job, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (job == null)
            {
                throw new ArgumentNullException(nameof(job));
            }
            if (job.Uri == null)
            {
                throw new ArgumentException("Invalid job URI");
            }

            job.Hold = VpsxHoldState.Released;

            var rsp = await client.PostObjectAsync<PrintJob>("/api/printServer/job", job, null, cancellationToken);
            return rsp;
        }

        /// <summary>
        /// Posts the same shape as HoldJobAsync, but cancels by setting Status to the literal
        /// "Canceled" and leaves Hold as it is.
        /// </summary>
        public static async Task<PrintJob?> CancelJobAsync(this IGatewayClient client, PrintJob? job, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (job == null)
            {
                throw new ArgumentNullException(nameof(job));
            }
            if (job.Uri == null)
            {
                throw new ArgumentException("Invalid job URI");
            }

            // As with hold and release, the caller's object keeps this status whatever the request
            // does.
            job.Status = "Canceled";

            var rsp = await client.PostObjectAsync<PrintJob>("/api/printServer/job", job, null, cancellationToken);
            return rsp;
        }

        public static async Task<IEnumerable<PrintServerCustomPrinterProperty>?> GetCustomPrinterPropertiesAsync(this IGatewayClient client, CancellationToken cancellationToken = default(CancellationToken))
        {
            // No query parameters are sent. This lists every custom printer property the server
            // returns.
            var props = await client.GetObjectsAsync<PrintServerCustomPrinterProperty>("/api/printServer/customization/printerProperty", null, cancellationToken);
            return props;
        }

        public static async Task DownloadCustomPrinterPropertyIconAsync(this IGatewayClient client, string key, Stream outputStream, CancellationToken cancellationToken = default(CancellationToken), Func<HttpResponseHeaders?, HttpContentHeaders?, Task>? onHeadersReceived = null)
        {
            // The key is placed in the path by plain string replacement. This method checks
            // neither key nor outputStream before the call.
            await client.DownloadAsync("/api/printServer/customization/printerProperty/icon/{key}".Replace("{key}", key), outputStream, null, cancellationToken, onHeadersReceived);
        }

        // ------------------------------------------------------------------
        // Local Delivery
        // ------------------------------------------------------------------

        public static async Task<LocalDeliveryDownloadResponse?> DownloadLocalDeliveryJobAsync(this IGatewayClient client, string printer, string id, string format, Stream outputStream, CancellationToken cancellationToken = default(CancellationToken), Func<HttpResponseHeaders?, HttpContentHeaders?, Task>? onHeadersReceived = null, IProgress<TALMEVIO.IO.StreamProgress>? progress = null)
        {
            // Format is the only query parameter. Printer and id are placed into the path by
            // string replacement, giving, for example, /api/localDelivery/P1/7/download.
            var paramz = new KeyValuePair<string, string>[]
            {
                new KeyValuePair<string, string>("format", format)
            };
            var path = "/api/localDelivery/{printer}/{id}/download".Replace("{printer}", printer).Replace("{id}", id);

            // ResponseHeadersRead returns as soon as the headers arrive, so the body can be
            // streamed instead of buffered. The using disposes the response when the method
            // returns, on every branch.
            using var rsp = await client.SendRequestAsync(HttpMethod.Get, path, paramz, null, cancellationToken, HttpCompletionOption.ResponseHeadersRead);
            // The headers callback runs before the status is checked, so it also sees the headers
            // of error responses.
            if (onHeadersReceived != null)
            {
                await onHeadersReceived(rsp.Headers, rsp.Content?.Headers);
            }

            var contentLen = rsp.Content?.Headers?.ContentLength;
            // An initial (total, 0) progress report is sent only when Content-Length is known. It
            // is sent before the status check, so an error response can trigger it too.
            if ((progress != null) && contentLen.HasValue)
            {
                progress.Report(new TALMEVIO.IO.StreamProgress(contentLen.Value, 0));
            }

            // Only 200 OK counts as success. Any other status, including other 2xx codes, goes to
            // the error-body handling below.
            if (rsp.StatusCode == HttpStatusCode.OK)
            {
                using var rspStream = await rsp.Content?.ReadAsStreamAsync();
                if (rspStream == null)
                {
                    // Errors come back as a LocalDeliveryDownloadResponse value rather than as
                    // exceptions, so callers must check Error.
                    return new LocalDeliveryDownloadResponse { Error = "unknownError", ErrorCode = rsp.ReasonPhrase, ErrorDescription = "No response content" };
                }

                // Detailed progress needs both a listener and a known length, because each report
                // carries the total. With an 81920-byte buffer, a 200000-byte body gives reads
                // that reach 81920, 163840 and then 200000.
                if ((progress != null) && contentLen.HasValue)
                {
                    await rspStream.CopyWithProgressAsync(outputStream, 81920, new Progress<long>(read =>
                    {
                        progress.Report(new TALMEVIO.IO.StreamProgress(contentLen.Value, read));
                    }), cancellationToken);
                }
                else
                {
                    // Without progress reporting, the body is copied with a plain CopyToAsync
                    // call.
                    await rspStream.CopyToAsync(outputStream);
                }

                // Success is shown by a response whose Error field is unset.
                return new LocalDeliveryDownloadResponse();
            }
            else
            {
                var rspContent = await rsp.Content?.ReadAsStringAsync();
                // An error status with an empty body keeps the HTTP reason phrase as ErrorCode.
                if (string.IsNullOrEmpty(rspContent))
                {
                    return new LocalDeliveryDownloadResponse { Error = "unknownError", ErrorCode = rsp.ReasonPhrase, ErrorDescription = "No response content" };
                }

                try
                {
                    // The server's JSON error body is kept as it is. Error falls back to
                    // "serverError" only when the server left it unset.
                    var ldrsp = client.JsonObjectSerializer.DeserializeJson<LocalDeliveryDownloadResponse>(rspContent);
                    ldrsp.Error ??= "serverError";
                    return ldrsp;
                }
                catch (Exception)
                {
                    // If deserialization throws, or returns null so that the assignment above
                    // throws, the raw body is returned as the description.
                    return new LocalDeliveryDownloadResponse { Error = "unknownError", ErrorCode = rsp.ReasonPhrase, ErrorDescription = rspContent };
                }
            }
        }

        /// <summary>
        /// Sends a "delivered" result. DeliveredTo is optional and passed through as given, even
        /// when null.
        /// </summary>
        public static async Task ReportLocalDeliverySuccessAsync(this IGatewayClient client, string printer, string id, string? deliveredTo = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var request = new ReportLocalDeliveryResultRequest
            {
                ResultType = "delivered",
                DeliveredTo = deliveredTo
            };

            await client.ReportLocalDeliveryResultAsync(printer, id, request, cancellationToken);
        }

        /// <summary>
        /// Sends a "canceled" result. When no reason is given, the fixed text "Canceled by user" is
        /// used.
        /// </summary>
        public static async Task ReportLocalDeliveryCanceledAsync(this IGatewayClient client, string printer, string id, string? reason = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var request = new ReportLocalDeliveryResultRequest
            {
                ResultType = "canceled",
                Reason = reason ?? "Canceled by user"
            };

            await client.ReportLocalDeliveryResultAsync(printer, id, request, cancellationToken);
        }

        public static async Task ReportLocalDeliveryResultAsync(this IGatewayClient client, string printer, string id, ReportLocalDeliveryResultRequest? request, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The request is posted to the job's own path (no /download suffix). Any response
            // object PostObjectAsync returns is discarded, so this method only signals completion
            // or failure.
            await client.PostObjectAsync<ReportLocalDeliveryResultRequest>("/api/localDelivery/{printer}/{id}".Replace("{printer}", printer).Replace("{id}", id), request, null, cancellationToken);
        }

    }
}
