/*
 * Holds per-request state for IPP handling: the HTTP context, decoded IPP header, decoder,
 * operation, and the authenticated user if any.
 */
using TALMEVIO.IPP;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    public class IPPRequestContext
    {
        public HttpContext HttpContext { get; set; } = null!;
        public TALMEVIO.IPP.Header Header { get; set; } = null!;
        public Decoder Decoder { get; set; } = null!;
        public HttpRequest Request => HttpContext.Request;
        public Operation Operation { get; set; }
        public string? AuthenticatedUser { get; set; }
    }
}
