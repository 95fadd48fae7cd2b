/*
 * Signs outgoing HTTP requests and checks signed responses with HMAC-SHA256, using a shared key
 * fetched on every call. For a request, it hashes the body with SHA-256, serializes a token object
 * to JSON and base64-encodes it. It then signs a four-line string of method, body hash, token and
 * service path, and adds token, signature and body-hash headers. For a response, it requires
 * token, signature and request-ID headers, then checks the decoded token's request ID and
 * timestamp. It rebuilds the same four-line string from the response body and the original request
 * and compares signatures, rewinding the content stream so later readers see the whole body.
 */
using TALMEVIO.Migration.WebApi.Http.Extensions;
using TALMEVIO.Migration.WebApi.Cryptography;
using Newtonsoft.Json;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TALMEVIO.Migration.WebApi.Client.Exception;
using TALMEVIO.Logging;

namespace TALMEVIO.Migration.WebApi.Client.Authentication
{
    public class HMACAuthenticationHeaderProvider : IHttpAuthenticationHeaderProvider
    {
        /// <summary>
        /// Awaited on every sign and validate. Its result must be base64 text, which is decoded
        /// into the HMAC key; Convert.FromBase64String throws FormatException otherwise.
        /// </summary>
        readonly Func<Task<string>> _apiKeyAccessor;
        /// <summary>
        /// Invoked once per outgoing request, and its result is serialized with default JsonConvert
        /// settings into the token.
        /// </summary>
        readonly Func<object> _tokenFactory;
        /// <summary>
        /// These header names apply to outgoing requests; response validation reads its own fixed
        /// header names.
        /// </summary>
        readonly string _tokenHeaderName;
        readonly string _signatureHeaderName;
        readonly ILogger _logger;

        public HMACAuthenticationHeaderProvider(Func<Task<string>> apiKeyAccessor, Func<object> tokenFactory, string tokenHeaderName, string signatureHeaderName, ILogger logger = null)
        {
            _apiKeyAccessor = apiKeyAccessor ?? throw new ArgumentNullException(nameof(apiKeyAccessor));
            _tokenFactory = tokenFactory ?? throw new ArgumentNullException(nameof(tokenFactory));
            _tokenHeaderName = tokenHeaderName ?? throw new ArgumentNullException(nameof(tokenHeaderName));
            _signatureHeaderName = signatureHeaderName ?? throw new ArgumentNullException(nameof(signatureHeaderName));
            _logger = logger;
        }

        public async Task<HttpResponseMessage> ValidateAuthenticationHeaders(HttpResponseMessage response)
        {
            // A missing token, signature or request-ID header throws at once, whereas the
            // content-hash header below is read just for tracing.
            var tokenHeader = response.Headers.TryGetFirstValue("X-TALMEVIO-Migration-Token") ?? throw new ServiceClientResponseValidationException("Header 'X-TALMEVIO-Migration-Token' not set");
            Trace($"Received X-TALMEVIO-Migration-Token: {tokenHeader}");

            var signatureHeader = response.Headers.TryGetFirstValue("X-TALMEVIO-Migration-Signature") ?? throw new ServiceClientResponseValidationException("Header 'X-TALMEVIO-Migration-Signature' not set");
            Trace($"Received X-TALMEVIO-Migration-Signature: {signatureHeader}");

            var contentHashHeader = response.Headers.TryGetFirstValue("Content-SHA256");
            Trace($"Received Content-SHA256: {contentHashHeader}");

            var requestIdHeader = response.Headers.TryGetFirstValue("X-Request-ID") ?? throw new ServiceClientResponseValidationException("Header 'X-Request-ID' not set");
            Trace($"Received X-Request-ID: {requestIdHeader}");

            // The token header is base64 of UTF-8 JSON. Invalid base64 makes
            // Convert.FromBase64String throw FormatException rather than the validation exception.
            var tokenJson = Encoding.UTF8.GetString(Convert.FromBase64String(tokenHeader));
            Trace($"Received token: {tokenJson}");

            var token = JsonConvert.DeserializeObject<ResponseToken>(tokenJson);

            if (string.IsNullOrEmpty(token.RequestId))
                throw new ServiceClientResponseValidationException("Request token value 'RequestId' not set");

            if (!token.Timestamp.HasValue)
                throw new ServiceClientResponseValidationException("Request token value 'Timestamp' not set");

            // Ties the signed token to the plain header, so a token whose request ID differs from
            // X-Request-ID fails here.
            if (requestIdHeader != token.RequestId)
                throw new ServiceClientResponseValidationException("Token request ID and header request ID do not match");

            // Accepts timestamps within one minute either side of the local UTC clock, bounds
            // included: with now at 10:00:00, both 09:59:00 and 10:01:00 pass, while 09:58:59
            // fails.
            var validationThreshold = TimeSpan.FromMinutes(1);
            var now = DateTimeOffset.UtcNow;

            if (token.Timestamp > now + validationThreshold || token.Timestamp < now - validationThreshold)
                throw new ServiceClientResponseValidationException($"Request timestamp validation failed (request: {token.Timestamp}, now: {now}, threshold: {validationThreshold})");

            var hashAlgorithm = SHA256.Create();
            var stream = await response.Content.ReadAsStreamAsync();
            // Rewinds before hashing so the hash covers the whole body, and again afterwards so
            // the caller's deserialization reads from the start; this requires a seekable stream.
            stream.Position = 0;
            var bodyLength = await stream.HashStream(hashAlgorithm);
            stream.Position = 0;
            // An empty body contributes an empty second line, as in
            // "GET\n\n<token>\n/api/v1/inventory/workstation".
            var bodyHash = bodyLength > 0 ? Convert.ToBase64String(hashAlgorithm.Hash) : "";
            // Method and path come from response.RequestMessage, so the signature binds this
            // response to the request that was sent.
            var stringToValidate = $"{response.RequestMessage.Method.Method.ToUpper()}\n{bodyHash}\n{tokenHeader}\n{GetServicePathAndQueryParams(response.RequestMessage.RequestUri)}";
            Trace($"String to validate: {stringToValidate.Replace("\n", "\\n").Replace("\r", "\\r")}");

            var hmacAlgorithm = new HMACSHA256(Convert.FromBase64String(await _apiKeyAccessor()));
            var computedSignature = hmacAlgorithm.ComputeHash(Encoding.ASCII.GetBytes(stringToValidate));
            Trace($"Computed signature: {Convert.ToBase64String(computedSignature)}   Received Signature: {signatureHeader}");

            // Compares the computed HMAC with the decoded header byte by byte.
            if (!computedSignature.SequenceEqual(Convert.FromBase64String(signatureHeader)))
                throw new ServiceClientResponseValidationException($"Response signature validation failed (computed signature: {Convert.ToBase64String(computedSignature)} != received signature: {signatureHeader})");

            return response;
        }

        /// <summary>
        /// Mirrors ValidateAuthenticationHeaders by building the same four lines the receiver is
        /// expected to rebuild, and returns the same request instance with headers added.
        /// </summary>
        public async Task<HttpRequestMessage> AddAuthenticationHeaders(HttpRequestMessage request)
        {
            var hashAlgorithm = SHA256.Create();
            var bodyHash = "";

            // Requests without content, such as those from GetAsync, sign an empty body hash and
            // get no Content-SHA256 header.
            if (request.Content != null)
            {
                var stream = await request.Content.ReadAsStreamAsync();
                stream.Position = 0;
                var bodyLength = await stream.HashStream(hashAlgorithm);
                stream.Position = 0;

                if (bodyLength > 0)
                {
                    bodyHash = Convert.ToBase64String(hashAlgorithm.Hash);
                }
            }

            var tokenJson = JsonConvert.SerializeObject(_tokenFactory.Invoke());
            Trace($"Token JSON: {tokenJson}");

            // The same base64 text goes into the signed string and into the token header, so the
            // receiver can verify the header value exactly as sent.
            var token = Convert.ToBase64String(Encoding.UTF8.GetBytes(tokenJson));

            var stringToSign = $"{request.Method.Method.ToUpper()}\n{bodyHash}\n{token}\n{GetServicePathAndQueryParams(request.RequestUri)}";
            Trace($"String to sign: {stringToSign.Replace("\n", "\\n").Replace("\r", "\\r")}");

            var hmacAlgorithm = new HMACSHA256
            {
                Key = Convert.FromBase64String(await _apiKeyAccessor())
            };
            var signature = Convert.ToBase64String(hmacAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(stringToSign)));

            request.Headers.Add(_tokenHeaderName, token);
            Trace($"Adding header '{_tokenHeaderName}': {token}");

            request.Headers.Add(_signatureHeaderName, signature);
            Trace($"Adding header '{_signatureHeaderName}': {signature}");

            // Added just when the body was non-empty, matching the non-empty second line of the
            // signed string.
            if (!string.IsNullOrEmpty(bodyHash))
            {
                request.Headers.Add("Content-SHA256", bodyHash);
                Trace($"Adding header 'Content-SHA256': {bodyHash}");
            }

            return request;
        }

        /// <summary>
        /// Cuts the path at the first case-insensitive "api/v1" and prefixes "/", so
        /// "/app/api/v1/inventory?x=1" becomes "/api/v1/inventory?x=1". Without "api/v1", the full
        /// path and query are used.
        /// </summary>
        static string GetServicePathAndQueryParams(Uri uri)
        {
            var servicePathIndex = uri.PathAndQuery.IndexOf("api/v1", StringComparison.OrdinalIgnoreCase);
            var servicePathAndQuery = servicePathIndex == -1 ? uri.PathAndQuery : "/" + uri.PathAndQuery.Substring(servicePathIndex);
            return servicePathAndQuery;
        }

        /// <summary>
        /// Does nothing when there is no logger or trace level is off.
        /// </summary>
        void Trace(string msg)
        {
            if (_logger?.IsEnabled(Level.Trace) == true)
                _logger.Trace(msg);
        }

        /// <summary>
        /// Holds the fields read from the response token JSON; both must be present for validation
        /// to pass.
        /// </summary>
        class ResponseToken
        {
            public string RequestId { get; set; }
            public DateTimeOffset? Timestamp { get; set; }
        }
    }
}
