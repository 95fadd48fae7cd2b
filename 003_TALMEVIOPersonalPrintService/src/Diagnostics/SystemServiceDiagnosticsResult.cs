/*
 * Carries the outcome of each diagnostics step. String fields hold either a result or error text,
 * and StatusCode keeps its default 0 when no status reply was received.
 */
using TALMEVIO.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using System.Net;

namespace TALMEVIO.PersonalPrint.Service.Diagnostics
{
    public class SystemServiceDiagnosticsResult
    {
        public string? ServiceState { get; set; }
        public string? PortScanResult { get; set; }
        public string? StatusErrorMsg { get; set; }
        public SystemServiceStatus? StatusResult { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string? StatusReasonPhrase { get; set; }
    }
}
