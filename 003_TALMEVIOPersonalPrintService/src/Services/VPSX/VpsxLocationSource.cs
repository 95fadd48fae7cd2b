/*
 * Supplies print-server locations and floor-plan images from a VPSX server. Location lists come
 * from one SOAP call made with the caller's login, and failures there are logged and rethrown. A
 * floor plan needs a product logon on the SOAP client, whose SessionId is split into a session id
 * and a last segment. Those build a CSRF token, a query suffix and a cookie that go with two form
 * POSTs over the shared HttpClient: one asks for the image filename, the other for its bytes. The
 * session is then logged off, and any failure yields null rather than an exception.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.VPSX;
using TALMEVIO.VPSX.Exceptions;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Models.VPSX.JSON;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.VPSX.SOAP;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public class VpsxLocationSource : IPrintServerLocationSource
    {
        private readonly ILogger<VpsxLocationSource> _logger;
        /// <summary>
        /// Holds per-logon state: GetFloorPlanAsync reads its SessionId only after
        /// ProductLogonAsync has run on it.
        /// </summary>
        private readonly ISoapClient _soapClient;
        private readonly IVpsxUriProvider _vpsxUriProvider;
        private readonly ICSRFTokenGenerator _csrfTokenGenerator;
        private readonly IProductIDEncoder _productIdEncoder;
        private readonly HttpClient _httpClient;
        private readonly IConfiguration _configuration;
        private readonly ILoginIdProvider _loginProvider;

        public VpsxLocationSource(ISoapClient soapClient,
            IVpsxUriProvider vpsxUriProvider,
            ICSRFTokenGenerator csrfTokenGenerator,
            IProductIDEncoder productIdEncoder,
            HttpClient httpClient,
            IConfiguration configuration,
            ILoginIdProvider loginProvider,
            ILogger<VpsxLocationSource> logger)
        {
            _soapClient = soapClient ?? throw new ArgumentNullException(nameof(soapClient));
            _vpsxUriProvider = vpsxUriProvider ?? throw new ArgumentNullException(nameof(vpsxUriProvider));
            _csrfTokenGenerator = csrfTokenGenerator;
            _productIdEncoder = productIdEncoder;
            _httpClient = httpClient;
            _configuration = configuration;
            _loginProvider = loginProvider ?? throw new ArgumentNullException(nameof(loginProvider));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Lists the child locations under parent, or top-level ones when parent is null; a missing
        /// server uri gives an empty sequence, not an error.
        /// </summary>
        public async Task<IEnumerable<VpsxLocation>> GetLocationsAsync(string? parent)
        {
            // The login is fetched before the uri check, so it is requested even when the call
            // then returns empty.
            var login = await _loginProvider.GetLoginIdAsync(ActionRequiringRemoteAuth.ServerXQuery);

            Uri? uri = await _vpsxUriProvider.GetUriAsync();

            if (uri is null)
            {
                _logger.LogError("Failed to retrieve locations due to ServerX uri not being specified correctly.");
                return Array.Empty<VpsxLocation>();
            }

            _logger.WithProperty("user", login)
                   .WithProperty("location", parent)
                   .LogTrace("Retrieving locations");

            try
            {
                // A null parent is sent as an empty string, so the server always receives a
                // location argument.
                var locations = await _soapClient.GetLocationsAsync(uri,
                                                                    parent ?? string.Empty,
                                                                    login);
                // ToList runs inside the try, so a failure while enumerating the SOAP results is
                // also logged and rethrown.
                return locations.Select(loc => new VpsxLocation(loc.Name, loc.Child))
                                .ToList();
            }
            catch (Exception ex)
            {
                _logger.WithProperty("user", login)
                       .WithProperty("location", parent)
                       .LogError(ex, "Failed to retrieve locations");
                throw;
            }
        }

        /// <summary>
        /// Returns the first floor-plan image for location loc, or null when the uri is missing, a
        /// request fails, no filename comes back, or any exception is thrown.
        /// </summary>
        public async Task<VpsxFloorPlan?> GetFloorPlanAsync(string loc)
        {
            // Generate uri
            //  Need check for null uri before session retrieved due to uri needed in finally
            var uri = await _vpsxUriProvider.GetUriAsync();
            // The uri scope wraps the whole method, so the null-uri error below is logged with it
            // too.
            using var _ = _logger.WithProperty("uri", uri).BeginScope();
            // Stays empty until logon yields an id; the finally block uses this to decide whether
            // to log off.
            string sessionId = string.Empty;
            VpsxFloorPlan? result = null;

            if (uri is null)
            {
                _logger.LogError("Failed to obtain floor plans due to the ServerX uri not being specified properly.");
                return default;
            }

            try
            {
                // Login product
                await _soapClient.ProductLogonAsync(uri, _productIdEncoder.EncodeProductIDString("11999"), 1);

                // Logon that leaves no session id throws here, before sessionId is assigned, so no
                // logoff is attempted for it.
                if (string.IsNullOrEmpty(_soapClient.SessionId))
                {
                    throw new InvalidSessionException($"No session ID generated after PROD_Logon");
                }

                // With "abc;q7" the session id is "abc" and the queue part "q7"; with "abc" and no
                // semicolon both parts are "abc".
                var parseID = _soapClient.SessionId.Split(';');
                sessionId = parseID.FirstOrDefault()!;
                string printQueueID = parseID.LastOrDefault()!;

                // The token comes from the session id alone, so it must be made after the split.
                var csrfToken = _csrfTokenGenerator.GenerateToken(sessionId);
                var vmcfxQuery = $"&sid={sessionId}&stok={csrfToken}";
                // When the IsHPAdvance key is absent it reads as false, and no suffix is added to
                // either request.
                string hpAdvanceSuffix = _configuration.GetValue<bool>("IsHPAdvance") ? "&tridsfx=hp" : string.Empty;
                // The cookie name joins the last segment of the session id and the session id
                // itself. For "abc;q7" the header is "VMCFX_q7.SID=abc". The header is set on each
                // request rather than on the shared client's defaults.
                var cookieHeader = $"VMCFX_{printQueueID}.SID={sessionId}";

                // Request floor plan image from server
                var content = new StringContent($"trid=vxajax{hpAdvanceSuffix}&method=MAPS_GetImageList{vmcfxQuery}&location={Uri.EscapeDataString(loc)}");
                using var response = await PostWithCookieAsync(uri, content, cookieHeader);

                if (response.IsSuccessStatusCode)
                {
                    // Deserialize response from above http request
                    var apiResponse = await response.DeserializeAsync<VpsxResponse<VpsxMaps>>();
                    // Only the first map's filename is used; a null at any level of the response
                    // gives a null filename.
                    string? imageFilename = apiResponse.DeserializedContent?.response?.maps?.FirstOrDefault()?.filename;

                    // Request specific image file
                    if (imageFilename is not null)
                    {
                        // The content variable is replaced here because the first request's
                        // content belonged to the request that has already been sent.
                        content = new StringContent($"trid=vxmbrw{hpAdvanceSuffix}{vmcfxQuery}&filename={Uri.EscapeDataString(imageFilename)}");
                        using var imgResponse = await PostWithCookieAsync(uri, content, cookieHeader);
                        if (imgResponse.IsSuccessStatusCode)
                        {
                            var imgBytes = await imgResponse.Content.ReadAsByteArrayAsync();
                            result = new VpsxFloorPlan(new VpsxLocation(loc, parent: false), imgBytes);
                        }
                        else
                        {
                            _logger.LogError("Request for floor plan image unsuccessful");
                        }
                    }
                    else
                    {
                        _logger.LogError("Invalid filename for requested location");
                    }
                }
                else
                {
                    _logger.LogError("Request for floor plan filename unsuccessful");
                }
            }
            catch (HttpRequestException ex)
            {
                _logger.LogError(ex, "Http request for floor plan failed");
            }
            catch (JsonException ex)
            {
                _logger.LogError(ex, "Floor plan response invalid");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to load floor plan");
            }
            finally
            {
                // Logoff session requested if logon succeeded
                if (!string.IsNullOrEmpty(sessionId))
                {
                    // A logoff failure is only logged, so it never replaces an image already set
                    // in result.
                    try
                    {
                        await _soapClient.LogoffAsync(uri, sessionId);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Failed to log off floor plan session");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sends one POST carrying the given cookie. The request is disposed once the send
        /// completes, and the caller owns and must dispose the returned response.
        /// </summary>
        private async Task<HttpResponseMessage> PostWithCookieAsync(Uri uri, HttpContent content, string cookie)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = content };
            request.Headers.Add("Cookie", cookie);
            return await _httpClient.SendAsync(request);
        }
    }
}
