/*
 * Sends typed SOAP requests and keeps the session identifier that a logon returns. Before each
 * send it fetches options, fills in a missing session identifier and checks the page size of
 * scrollable requests. After the reply it either turns a fault into a typed exception or records
 * the effect of a logon or logoff on SessionId. Request, response and fault events from the
 * options are awaited at the matching points, and the built HTTP message is disposed when the call
 * ends.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.VPSX.Exceptions;
using TALMEVIO.VPSX.SOAP.Operations;

namespace TALMEVIO.VPSX.SOAP
{
    public class SoapClient : ISoapClient
    {
        private readonly HttpClient _httpClient;
        private readonly ISoapSerializer _serializer;
        private readonly ISoapClientOptionsProvider _optionsProvider;
        /// <summary>
        /// The upper bound accepted for a request's ArrayMax.
        /// </summary>
        private const int DefaultArrayMax = 500;

        public SoapClient(HttpClient httpClient,
            ISoapSerializer serializer,
            ISoapClientOptionsProvider optionsProvider)
        {
            _httpClient = httpClient;
            // A null serializer or options provider falls back to a default, while httpClient is
            // stored as given.
            _serializer = serializer ?? new XmlSerializerSoapSerializer();
            _optionsProvider = optionsProvider ?? new SoapClientOptionsProvider();
        }

        /// <summary>
        /// Set from a logon response's SessID and cleared by a logoff that used it.
        /// EnsureSessionIdSet reads it.
        /// </summary>
        public string SessionId { get; private set; }

        /// <summary>
        /// Returns true only when it wrote the client's SessionId into the request. A request that
        /// is not session-based, already carries a SessID, or declares itself session-less is left
        /// untouched. The returned flag later tells HandleResponseAsync whether a logoff ended the
        /// client's own session.
        /// </summary>
        protected virtual bool EnsureSessionIdSet<TRequest>(TRequest request)
        {
            if (request is not ISessionBasedRequest forRequest)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(forRequest.SessID))
            {
                return false;
            }
            if (request is IOptionalSessionBasedRequest optional
                && optional.IsSessionLessRequest())
            {
                return false;
            }
            // Reached only when the request needs the client's session, so having none is an
            // error.
            if (string.IsNullOrEmpty(SessionId))
            {
                throw new NotLoggedOnException("Client is not logged in");
            }
            forRequest.SessID = SessionId;

            return true;
        }
        
        protected virtual void EnsureArrayMaxValid(object request, SoapClientOptions options)
        {
            if (request is not IScrollableArrayRequest forArrayRequest)
            {
                return;
            }

            // Zero means "use the configured page size". With RequestPageSize 500 it becomes 500,
            // while a configured 600 fails the range check below.
            if (forArrayRequest.ArrayMax == 0)
            {
                forArrayRequest.ArrayMax = options.RequestPageSize;
            }
            // The accepted range is 1 to 500 inclusive.
            if (forArrayRequest.ArrayMax <= 0 || forArrayRequest.ArrayMax > DefaultArrayMax)
            {
                throw new ArgumentException($"Invalid request page size ({forArrayRequest.ArrayMax}), must be between 0 and 500");
            }
        }

        /// <summary>
        /// Never returns normally: after the fault event runs, the fault is mapped to an exception
        /// and thrown. The switch arms are tried in order, and the text tests run on a lower-cased
        /// copy, so "Invalid Session ..." matches the session arm.
        /// </summary>
        protected virtual async Task HandleFaultsAsync(SoapClientOptions options, SoapFaultContext context)
        {
            if (options.Events != null)
            {
                await options.Events.ProcessSoapFaultAsync(context);
            }

            var faultStringLower = context.FaultString.ToLowerInvariant();
            Exception ex = context.Request switch
            {
                Logon => new LogonException(context.FaultString),
                PROD_Logon prodRequest => faultStringLower.Contains("parameter invalid")
                    ? new ProductLogonInvalidIdException(context.FaultString)
                    : faultStringLower.Contains("request expired")
                        ? new ProductLogonExpiredException(context.FaultString)
                        : new LogonException(context.FaultString),
                ISessionBasedRequest when faultStringLower.StartsWith("invalid session")
                    => new InvalidSessionException(context.FaultString),
                IPrinterRequest when faultStringLower.EndsWith("not defined")
                    => new PrinterNotDefinedException(context.FaultString),
                _ => new SoapFaultException(context.FaultCode, context.FaultString)
            };
            throw ex;
        }
        
        /// <summary>
        /// The event runs first, then session bookkeeping. A logon response without a SessID
        /// throws. A logoff clears SessionId only when UsedClientSessionId is set, so logging off a
        /// session passed explicitly in the request keeps the client's own session.
        /// </summary>
        protected virtual async Task HandleResponseAsync(SoapClientOptions options, SoapResponseContext context)
        {
            if (options.Events != null)
            {
                await options.Events.ProcessSoapResponseAsync(context);
            }
            switch (context.Response)
            {
                case ILogonResponse logonResponse:
                    if (string.IsNullOrEmpty(logonResponse.SessID))
                    {
                        throw new SoapException("No SessID received in logon response", null);
                    }
                    SessionId = logonResponse.SessID;
                    break;
                case LogoffResponse:
                {
                    if (context.UsedClientSessionId)
                    {
                        SessionId = null;
                    }

                    break;
                }
            }
        }

        public async Task<TResponse> SendRequestAsync<TRequest, TResponse>(Uri uri, TRequest request,
            CancellationToken cancellationToken = default)
            where TRequest : class
            where TResponse : class
        {
            // Options are fetched on every call, so provider changes take effect on the next
            // request. A null result falls back to defaults.
            var opts = await _optionsProvider.GetSoapOptionsAsync() ?? new SoapClientOptions();

            if (uri == null)
            {
                uri = opts.DefaultUri
                    ?? throw new ArgumentNullException(nameof(uri));
            }
            // The session and page-size steps change the request, so they run before the HTTP
            // message is built from it.
            var usingClientSessionId = EnsureSessionIdSet(request);

            EnsureArrayMaxValid(request, opts);
            
            var httpRequestMessage = _serializer.CreateHttpRequestMessage(uri, request);
            try
            {
                if (opts.Events != null)
                {
                    // The request event receives the built message and runs before it is sent.
                    await opts.Events.ProcessSoapRequestAsync(new SoapRequestContext(this, uri, request, httpRequestMessage));
                }
                var response = await _httpClient.SendSoapMessageAsync<TResponse>(httpRequestMessage, _serializer, cancellationToken);
                if (!string.IsNullOrEmpty(response.FaultCode)
                    || !string.IsNullOrEmpty(response.FaultString))
                {
                    var faultContext =
                        new SoapFaultContext(this, uri, request, response.FaultCode, response.FaultString);
                    // A fault is present when either field is non-empty. The base
                    // HandleFaultsAsync always throws, so the lines after it run only for a normal
                    // response.
                    await HandleFaultsAsync(opts, faultContext);
                }

                var responseObj = response.Response!;
                
                var context = new SoapResponseContext(this, uri, request, responseObj, usingClientSessionId);
                await HandleResponseAsync(opts, context);

                return responseObj;
            }
            finally
            {
                // Disposes the message whether the call returns or throws.
                httpRequestMessage.Dispose();
            }
        }
    }
}
