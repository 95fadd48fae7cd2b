/*
 * Handles IPP requests that arrive as HTTP POST bodies. ProcessAsync reads the fixed 8-byte IPP
 * header and checks the version, operation and request id. It then asks the injected factory for a
 * handler matching the operation and passes it an IPPRequestContext that carries the shared
 * decoder, so the handler can read the remaining body. Every outcome, including rejections,
 * handler exceptions and unexpected errors, becomes an IPP Response. That response echoes the
 * request's version and request id, and is length-measured and encoded into the HTTP response.
 * There are two entry routes: a Windows-authenticated one and an anonymous "cups" one that only
 * works on non-Windows hosts.
 */
using TALMEVIO.IPP;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Services.IPP;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Operation = TALMEVIO.IPP.Operation;
using ValueConverters = TALMEVIO.IPP.ValueConverters;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

/// <summary>
/// HttpActionFilter looks for [AllowHttp] before letting plain-HTTP requests reach these actions;
/// the size limit is lifted because print job data follows the IPP header in the body.
/// </summary>
[Route("ipp")]
[AllowHttp]
[DisableRequestSizeLimit]
public class IPPController : Controller
{
    private readonly Encoder _encoder;
    private readonly ILogger<IPPController> _logger;
    private readonly Decoder _decoder;
    /// <summary>
    /// Maps an operation to its handler; a null result is reported to the client as an unsupported
    /// operation.
    /// </summary>
    private readonly Func<Operation, IIPPRequestHandler?> _ippHandlerFunc;


    public IPPController(ILogger<IPPController> logger,
                         IOptions<SystemServiceConfig> config,
                         Func<Operation, IIPPRequestHandler?> ippHandlerFunc)
    {
        _logger = logger;
        // A missing options value falls back to a default SystemServiceConfig, so the decoder
        // still gets a conformance setting.
        var cfg = (config?.Value ?? new SystemServiceConfig());
        _ippHandlerFunc = ippHandlerFunc;
        _encoder = new Encoder();
        // One decoder per controller instance, handed to handlers through the request context;
        // EnsureConformance comes from configuration.
        _decoder = new Decoder
        {
            EnsureConformance = cfg.EnsureIppConformance
        };
    }


    [HttpPost("{bucket}/{printer}")]
    [HttpPost("{bucket}/{printer}/{jobid}")]
    [Authorize("Windows")]
    public async Task IppPostAsync()
    {
        // An unauthenticated caller gets a bare 403 with no IPP body.
        if (User.Identity!.IsAuthenticated is false)
        {
            Response.StatusCode = StatusCodes.Status403Forbidden;
            return;
        }

        _logger.WithProperty("identity", User.Identity.Name)
               .WithProperty("type", User.Identity.AuthenticationType)
               .LogTrace("IPP Authentication successful");

       await ProcessAsync();
    }

    [HttpPost("cups/{bucket}/{printer}")]
    [HttpPost("cups/{bucket}/{printer}/{jobid}")]
    [AllowAnonymous]
    public async Task IppCupsPostAsync()
    {
        // On a Windows host the anonymous route is refused with 403, so there it can only be
        // reached through the authenticated route above.
        if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
        {
            Response.StatusCode = StatusCodes.Status403Forbidden;
            return;
        }

        await ProcessAsync();
    }

    private async Task ProcessAsync()
    {
        // IPP header layout: byte 0 is the major version, byte 1 the minor version, bytes 2–3 the
        // operation and bytes 4–7 the request id.
        byte[] hdrBytes = new byte[8];

        int bytesRead;
        // If one read returns fewer than 8 bytes, the request gets HTTP 400 and no IPP response is
        // written.
        if ((bytesRead = await Request.Body.ReadAsync(hdrBytes)) != hdrBytes.Length)
        {
            Response.StatusCode = StatusCodes.Status400BadRequest;
            return;
        }

        var hdr = new Header
        {
            MajorVersion = hdrBytes[0],
            MinorVersion = hdrBytes[1],
            OperationOrStatus = ValueConverters.Int16Converter.Decode(hdrBytes, 2),
            RequestId = ValueConverters.Int32Converter.Decode(hdrBytes, 4)
        };

        // Starts from an echo of the request header, so each early rejection below still returns
        // matching version and request id.
        var response = new TALMEVIO.IPP.Response
        {
            MajorVersion = hdr.MajorVersion,
            MinorVersion = hdr.MinorVersion,
            RequestId = hdr.RequestId
        };

        int versionOrOp = hdr.OperationOrStatus;

        // For example, a header with major version 2 gets version-not-supported even when its
        // operation is valid; the checks run in this order and only the first failure is reported.
        if (hdr.MajorVersion != 1)
        {
            response.StatusCode = TALMEVIO.IPP.StatusCode.ServerErrorVersionNotSupported;
            response.StatusMessage = "This IPP server only supports version 1.x.";
        }
        else if (Enum.IsDefined(typeof(Operation), versionOrOp) is false)
        {
            response.StatusCode = TALMEVIO.IPP.StatusCode.ServerErrorOperationNotSupported;
            response.StatusMessage = $"Unsupported operation specified: {hdr.OperationOrStatus}";
        }
        else if (hdr.RequestId == 0)
        {
            // IPP reserves request id 0, so it is rejected before any handler is looked up.
            response.StatusCode = TALMEVIO.IPP.StatusCode.ClientErrorBadRequest;
            response.StatusMessage = "Bad request-id value (0)";
        }
        else
        {
            var operation = (Operation)versionOrOp;
            var ippHandler = _ippHandlerFunc(operation);
            if (ippHandler is null)
            {
                response.StatusCode = TALMEVIO.IPP.StatusCode.ServerErrorOperationNotSupported;
                response.StatusMessage = $"Unsupported operation specified: {hdr.OperationOrStatus}";
            }
            else
            {
                try
                {
                    using var _ = _logger.WithProperty("ippOperation", operation).BeginScope();
                    _logger.LogTrace("Processing IPP request");

                    var ctx = new IPPRequestContext
                    {
                        HttpContext = HttpContext,
                        Header = hdr,
                        Decoder = _decoder,
                        Operation = operation,
                        AuthenticatedUser = User?.Identity?.Name
                    };

                    // The handler builds the entire response, which replaces the prefilled one.
                    response = await ippHandler.ProcessRequestAsync(ctx);
                }
                catch (IPPException ippEx)
                {
                    // An IPPException is turned into its own IPP status instead of a generic
                    // server error.
                    response = ippEx.ToResponse();
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Unhandled IPP server error");
                    // Any other failure is logged and sent as an internal-error IPP response, so
                    // the client always gets a decodable reply.
                    response = TALMEVIO.IPP.Response.Error(TALMEVIO.IPP.StatusCode.ServerErrorInternalError, "Unhandled IPP server error", ex.Message);
                }

                // The handler's or exception's response may not carry the request's identifiers,
                // so they are set again here for the client to match the reply.
                response.MajorVersion = hdr.MajorVersion;
                response.MinorVersion = hdr.MinorVersion;
                response.RequestId = hdr.RequestId;
            }
        }

        _logger.WithIppMessage(response).LogTrace("Sending IPP response");

        // Content-Length is set before encoding starts writing the body; IPP errors travel in the
        // body while the HTTP status stays at its default.
        Response.ContentLength = await _encoder.CalculateLength(response);
        await _encoder.Encode(Response.Body, response);
    }
}
