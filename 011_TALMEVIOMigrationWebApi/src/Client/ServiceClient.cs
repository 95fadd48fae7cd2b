/*
 * Sends JSON requests to one service base URI and turns replies into typed API responses. GET and
 * POST helpers build a URI from the base address through a caller callback and funnel into
 * SendAsync. SendAsync limits concurrency with a semaphore, signs the request through the optional
 * auth provider, sends it and rejects non-success status. It then validates the response
 * signature, deserializes the body as a CommonApiResponse, and throws when that body carries an
 * error code or message. The exception types here carry the request, response or service error
 * details for callers.
 */
using TALMEVIO.Migration.WebApi.Models;
using TALMEVIO.Migration.WebApi.Http.Extensions;
using System.Diagnostics;
using System.Net.Http.Headers;
using System.Reflection;
using TALMEVIO.Migration.WebApi.Client.Authentication;
using TALMEVIO.Migration.WebApi.Serialization;
using Newtonsoft.Json;
using TALMEVIO.Logging;
using TALMEVIO.Migration.WebApi.Extensions;
using TALMEVIO.Migration.WebApi.Client.Exception;
using TALMEVIO.Migration.WebApi.Client.Models;

namespace TALMEVIO.Migration.WebApi.Client
{
    /// <summary>
    /// The constructor is protected, so instances come from derived classes; static extension
    /// classes add endpoint calls.
    /// </summary>
    public class ServiceClient
    {
        readonly IHttpAuthenticationHeaderProvider _authProvider;
        readonly ILogger _log;
        /// <summary>
        /// Caps simultaneous SendAsync calls per instance, and extra callers wait for a free slot.
        /// </summary>
        readonly SemaphoreSlim _requestSemaphore;
        /// <summary>
        /// Counts calls currently inside SendAsync; it is changed with Interlocked and read just
        /// for logging.
        /// </summary>
        int _concurrentRequests;

        /// <summary>
        /// A null HttpClient or serializer gets a default. A null auth provider turns off both
        /// signing and response validation, and a null log silences events.
        /// </summary>
        protected ServiceClient(Uri serviceUri, IHttpAuthenticationHeaderProvider authProvider, HttpClient httpClient = null, JsonSerializer serializer = null, ILogger log = null)
        {
            HttpClient = httpClient ?? new HttpClient().WithAssemblyAgentString(Assembly.GetEntryAssembly());
            Serializer = serializer ?? JsonSerializer.Create(new JsonSerializerSettings().ApplyServiceJsonSerializerSettings());
            _authProvider = authProvider;
            ServiceUri = serviceUri ?? throw new ArgumentNullException(nameof(serviceUri));
            _log = log;

            // Allows two slots per logical processor, so an 8-processor machine runs 16 requests
            // at once.
            var concurrencyLevel = Environment.ProcessorCount * 2;
            _requestSemaphore = new SemaphoreSlim(concurrencyLevel, concurrencyLevel);
        }

        public Uri ServiceUri { get; }
        public HttpClient HttpClient { get; }
        public JsonSerializer Serializer { get; }

        /// <summary>
        /// Starts from ServiceUri and lets the callback change path or query; a null callback
        /// yields the base URI unchanged.
        /// </summary>
        protected Uri GenerateRequestUri(Action<UriBuilder> routeSetup)
        {
            var builder = new UriBuilder(ServiceUri);
            routeSetup?.Invoke(builder);
            return builder.Uri;
        }

        public async Task<DeserializedResponseMessage<TResult>> GetAsync<TResult>(Action<UriBuilder> routeSetup, CancellationToken cancellationToken = default) where TResult : class
        {
            var request = new HttpRequestMessage(HttpMethod.Get, GenerateRequestUri(routeSetup));
            return await SendAsync<TResult>(request, cancellationToken);
        }

        /// <summary>
        /// Reads the response as the payload type.
        /// </summary>
        public async Task<DeserializedResponseMessage<TPayload>> PostAsync<TPayload>(Action<UriBuilder> routeSetup, TPayload payload, CancellationToken cancellationToken = default) where TPayload : class
           => await PostAsync<TPayload, TPayload>(routeSetup, payload, cancellationToken);

        public async Task<DeserializedResponseMessage<TResult>> PostAsync<TPayload, TResult>(Action<UriBuilder> routeSetup, TPayload payload, CancellationToken cancellationToken = default) where TPayload : class where TResult : class
            => await PostContentAsync<TResult>(routeSetup, new JsonContent(payload, Serializer, 1024), cancellationToken);

        public async Task<DeserializedResponseMessage<TResult>> PostContentAsync<TResult>(Action<UriBuilder> routeSetup, HttpContent content, CancellationToken cancellationToken = default) where TResult : class
        {
            var request = new HttpRequestMessage(HttpMethod.Post, GenerateRequestUri(routeSetup)) { Content = content };
            return await SendAsync<TResult>(request, cancellationToken);
        }

        /// <summary>
        /// Waits for a slot, signs, sends, checks status, validates the signature, deserializes and
        /// checks for a service error, in that order. Any failure still releases the slot in
        /// finally.
        /// </summary>
        public async Task<DeserializedResponseMessage<TResult>> SendAsync<TResult>(HttpRequestMessage request, CancellationToken cancellationToken = default) where TResult : class
        {
            // Acquired before the try, so finally releases a slot only when this call holds one.
            await _requestSemaphore.WaitAsync();
            // Uses the value after the increment, so the first of several parallel calls logs 1.
            var requestsRunning = Interlocked.Increment(ref _concurrentRequests);
            _log?.LogEvent(LogEvents.Instance.ServiceClientSendingRequest, request.Method.ToString(), request.RequestUri.ToString(), requestsRunning);

            var sw = new Stopwatch();
            sw.Start();

            try
            {
                // Signing reads and rewinds the content stream, so the content must be seekable.
                if (_authProvider != null)
                    await _authProvider.AddAuthenticationHeaders(request);

                HttpResponseMessage response;
                try
                {
                    response = await HttpClient.SendAsync(request, cancellationToken);
                }
                catch (System.Exception e)
                {
                    // Transport failures, cancellation included, surface as ServiceClientException
                    // with the URI in the message.
                    throw new ServiceClientException($"Failed to send request to {request.RequestUri}: {e.Message}", e.InnerException);
                }

                // A non-success status throws before any signature check or body read, with
                // StatusCode set so callers can branch on it.
                if (!response.IsSuccessStatusCode)
                    throw new ServiceClientException(response.ReasonPhrase) { StatusCode = response.StatusCode };

                // Throws ServiceClientResponseValidationException on any header, token, timestamp
                // or signature mismatch, and leaves the stream rewound.
                if (_authProvider != null)
                    await _authProvider.ValidateAuthenticationHeaders(response);

                var stream = await response.Content.ReadAsStreamAsync();
                // Ensures reading starts at the beginning of the body, whatever read the stream
                // before.
                stream.Position = 0;

                WebApi.Models.CommonApiResponse<TResult> deserializedContent;

                try
                {
                    using (var reader = new StreamReader(stream))
                    using (var jsonTextReader = new JsonTextReader(reader))
                        deserializedContent = Serializer.Deserialize<WebApi.Models.CommonApiResponse<TResult>>(jsonTextReader);
                }
                catch (System.Exception e)
                {
                    // Parse failures carry the request, the response and the original exception.
                    throw new ServiceClientSerializationException($"Failed to read and serialize the response body: {e.Message}", request, response, e);
                }


                // A 2xx reply can still hold a service error; either field being non-empty turns
                // it into an exception carrying code, message and version.
                if (!string.IsNullOrEmpty(deserializedContent.ErrorMessage) || !string.IsNullOrEmpty(deserializedContent.ErrorCode))
                    throw new ServiceClientResponseErrorMessageException(deserializedContent.ErrorCode, deserializedContent.ErrorMessage, deserializedContent.Version, request, response);

                // Stopped on success; on failure paths the finally block reads elapsed time from
                // the still-running watch.
                sw.Stop();

                return new DeserializedResponseMessage<TResult>
                {
                    RequestMessage = request,
                    ResponseMessage = response,
                    Content = deserializedContent,
                    ProcessingTime = sw.ElapsedMilliseconds
                };
            }
            finally
            {
                // Runs after success and after every exception, so a failed request never keeps a
                // slot.
                Interlocked.Decrement(ref _concurrentRequests);
                _requestSemaphore.Release();
                _log?.LogEvent(LogEvents.Instance.ServiceClientRequestComplete, request.Method.ToString(), request.RequestUri.ToString(), sw.ElapsedMilliseconds);
            }
        }
    }

    namespace Models
    {
        /// <summary>
        /// Returned by SendAsync; the setters are internal, so the assembly fills it.
        /// </summary>
        public class DeserializedResponseMessage<TContent>
        {
            public HttpRequestMessage RequestMessage { get; internal set; }
            public HttpResponseMessage ResponseMessage { get; internal set; }
            public WebApi.Models.CommonApiResponse<TContent> Content { get; internal set; }
            /// <summary>
            /// Milliseconds from just after the slot was acquired to the end of deserialization.
            /// </summary>
            public long ProcessingTime { get; internal set; }
        }
    }

    namespace Exception
    {
        /// <summary>
        /// The message reads like "Error code: E42   Error msg: Not found"; the constructor is
        /// internal, so SendAsync raises it.
        /// </summary>
        public class ServiceClientResponseErrorMessageException : ServiceClientException, IServiceClientPostRequestException, IServiceErrorException
        {
            internal ServiceClientResponseErrorMessageException(string errorCode, string errorMessage, string version, HttpRequestMessage request, HttpResponseMessage response) : base($"Error code: {errorCode}   Error msg: {errorMessage}")
            {
                ErrorCode = errorCode;
                ErrorMessage = errorMessage;
                Version = version;
                Request = request;
                Response = response;
            }

            public string ErrorCode { get; }

            public string ErrorMessage { get; }

            public string Version { get; }

            public HttpRequestMessage Request { get; }

            public HttpResponseMessage Response { get; }
        }

        /// <summary>
        /// Raised by the HMAC provider for missing headers, bad token fields, out-of-window
        /// timestamps and signature mismatch.
        /// </summary>
        public class ServiceClientResponseValidationException : ServiceClientException
        {
            public ServiceClientResponseValidationException(string msg) : base(msg)
            {
            }
        }

        /// <summary>
        /// Keeps the deserializer's exception as the inner exception, together with the request and
        /// response.
        /// </summary>
        public class ServiceClientSerializationException : ServiceClientException, IServiceClientPostRequestException
        {
            public ServiceClientSerializationException(string message, HttpRequestMessage request, HttpResponseMessage response, System.Exception innerException) : base(message, innerException)
            {
                Request = request;
                Response = response;
            }

            public HttpRequestMessage Request { get; }

            public HttpResponseMessage Response { get; }
        }
    }
}
