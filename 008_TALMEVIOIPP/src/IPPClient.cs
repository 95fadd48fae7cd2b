/*
 * Sends IPP requests either over HTTP, through a reusable HttpClient built on demand, or over a
 * raw TCP connection, depending on the request. Connection settings live behind one lock. Changing
 * a setting that is baked into the HttpClient flags a rebuild, and the next send disposes the old
 * client and creates a new one. Each send stamps the request with a fresh request-id from a shared
 * counter, rewrites ipp and ipps URIs to http and https, POSTs the encoded message and decodes the
 * reply into the caller's response object. A caller-supplied HttpClient bypasses this
 * configuration and is never disposed here.
 */
using System;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Http;
using TALMEVIO.IPP.ValueConverters;
using TALMEVIO.Net;

namespace TALMEVIO.IPP
{
    public class IPPClient : IDisposable, IIPPClient
    {
        public const string DEFAULT_USER_AGENT = "TALMEVIO.IPP";
        public const int DEFAULT_CHUNK_LENGTH = 16384; // 16k
        public const int DEFAULT_TIMEOUT = 60000; // 60s

        private readonly object _syncLock = new object();

        private HttpClient _client;
        /// <summary>
        /// Starts true so the first GetClient call builds the client; setters set it again whenever
        /// a value used at build time changes.
        /// </summary>
        private bool _rebuildClient = true;
        private string _userAgent = DEFAULT_USER_AGENT;
        private bool _expectContinue;
        private bool _connectionClose = true;
        private bool _validateCertificates = true;
        private int _chunkLength = DEFAULT_CHUNK_LENGTH;
        private int _timeout = DEFAULT_TIMEOUT;
        /// <summary>
        /// Shared request-id counter. Interlocked.Increment hands out the next value, so the first
        /// request sent gets 65537 and concurrent sends get distinct ids.
        /// </summary>
        private int _requestId = 65536;
        private AddressFamily _preferredAddressFamily;

        private bool _isDisposed;

        public Encoder Encoder { get; set; }
        public Decoder Decoder { get; set; }

        /// <summary>
        /// IPP Client as a wrapper of <see cref="HttpClient"/>
        /// </summary>
        public IPPClient()
        {
            Encoder = new Encoder(ConverterMap.DefaultInstance);
            Decoder = new Decoder(ConverterMap.DefaultInstance);
        }

        /// <summary>
        /// The supplied HttpClient is used as it is. UserAgent, ExpectContinue, ConnectionClose,
        /// ValidateCertificates, Timeout and ConfigureHandlerAction have no effect on HTTP sends
        /// through it, and Dispose leaves it to its owner.
        /// </summary>
        public IPPClient(HttpClient httpClient) : this()
        {
            _client = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            IsUsingExternalClient = true;
        }

        public bool IsUsingExternalClient { get; }

        public string UserAgent
        {
            get
            {
                lock (_syncLock)
                {
                    return _userAgent;
                }
            }
            set
            {
                lock (_syncLock)
                {
                    // Only a real change flags a rebuild, so assigning the current value keeps the
                    // existing HttpClient and its connections.
                    if (value != _userAgent)
                    {
                        _rebuildClient = true;
                        _userAgent = value;
                    }
                }
            }
        }

        public bool ExpectContinue
        {
            get
            {
                lock (_syncLock)
                {
                    return _expectContinue;
                }
            }
            set
            {
                lock (_syncLock)
                {
                    if (value != _expectContinue)
                    {
                        _rebuildClient = true;
                        _expectContinue = value;
                    }
                }
            }
        }

        public bool ConnectionClose
        {
            get
            {
                lock (_syncLock)
                {
                    return _connectionClose;
                }
            }
            set
            {
                lock (_syncLock)
                {
                    if (value != _connectionClose)
                    {
                        _rebuildClient = true;
                        _connectionClose = value;
                    }
                }
            }
        }

        public bool ValidateCertificates
        {
            get
            {
                lock (_syncLock)
                {
                    return _validateCertificates;
                }
            }
            set
            {
                lock (_syncLock)
                {
                    if (value != _validateCertificates)
                    {
                        _rebuildClient = true;
                        _validateCertificates = value;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other connection settings, changing the chunk length needs no rebuild: it is
        /// read on each send when the MessageContent is created.
        /// </summary>
        public int ChunkLength
        {
            get
            {
                lock (_syncLock)
                {
                    return _chunkLength;
                }
            }
            set
            {
                lock (_syncLock)
                {
                    _chunkLength = value;
                }
            }
        }

        /// <summary>
        /// Used both as the HttpClient timeout, in milliseconds, and as the timeout handed to each
        /// raw TCP client.
        /// </summary>
        public int Timeout
        {
            get
            {
                lock (_syncLock)
                {
                    return _timeout;
                }
            }
            set
            {
                lock (_syncLock)
                {
                    if (value != _timeout)
                    {
                        _rebuildClient = true;
                        _timeout = value;
                    }
                }
            }
        }

        /// <summary>
        /// A delegate action to configure HttpMessageHandler
        /// </summary>
        public Action<HttpMessageHandler> ConfigureHandlerAction { get; set; }

        /// <summary>
        /// Read on each send by AdjustUri, so no rebuild is needed. Unknown, the default, means no
        /// address lookup is done.
        /// </summary>
        public AddressFamily PreferredAddressFamily
        {
            get
            {
                lock (_syncLock)
                {
                    return _preferredAddressFamily;
                }
            }
            set
            {
                lock (_syncLock)
                {
                    _preferredAddressFamily = value;
                }
            }
        }

        /// <summary>
        /// Returns the client for an HTTP send, rebuilding it under the lock when a setting has
        /// changed. The new HttpClient is given its handler with disposeHandler set to true, so
        /// disposing the client also releases the handler.
        /// </summary>
        private HttpClient GetClient()
        {
            if (IsUsingExternalClient)
            {
                return _client;
            }

            lock (_syncLock)
            {
                if (_rebuildClient && _client != null)
                {
                    _client.Dispose();
                    _client = null;
                }

                if (_client == null)
                {
                    var handler = new SocketsHttpHandler();
                    // Runs on every rebuild against a fresh SocketsHttpHandler. Assigning a new
                    // action does not flag a rebuild, so it reaches the handler only at the first
                    // build or when some other setting changes.
                    ConfigureHandlerAction?.Invoke(handler);

                    if (!_validateCertificates)
                    {
                        handler.SslOptions.RemoteCertificateValidationCallback =
                            delegate { return true; };
                    }

                    _client = new HttpClient(handler, true);
                    _client.DefaultRequestHeaders.ConnectionClose = _connectionClose;
                    _client.DefaultRequestHeaders.ExpectContinue = _expectContinue;
                    _client.DefaultRequestHeaders.Add("Pragma", "no-cache");

                    // An empty or null UserAgent means no User-Agent header is added at all.
                    if (!string.IsNullOrEmpty(_userAgent))
                    {
                        _client.DefaultRequestHeaders.Add("User-Agent", _userAgent);
                    }

                    _client.Timeout = TimeSpan.FromMilliseconds(_timeout);
                    _rebuildClient = false;
                }
            }

            return _client;
        }

        /// <summary>
        /// Produces the URI the HTTP request is actually sent to; the argument itself is not
        /// modified, because every change goes through a UriBuilder copy.
        /// </summary>
        private async Task<Uri> AdjustUri(Uri uri)
        {
            var bldr = new UriBuilder(uri);

            // Maps ipp and ipps to http and https so HttpClient can send; other schemes pass
            // through. An ipp or ipps URI without a port keeps IPP's port 631 (as CUPS announces
            // its queues, ipp://localhost/printers/NAME), not the http default.
            if (uri.Port == -1 && uri.Scheme.StartsWith("ipp", StringComparison.OrdinalIgnoreCase))
            {
                bldr.Port = 631;
            }
            if (string.IsNullOrEmpty(bldr.Scheme))
            {
                bldr.Scheme = "http"; // default to http
            }
            else if (bldr.Scheme.Equals("ipp", StringComparison.OrdinalIgnoreCase))
            {
                bldr.Scheme = "http"; // convert ipp:// to http
            }
            else if (bldr.Scheme.Equals("ipps", StringComparison.OrdinalIgnoreCase))
            {
                bldr.Scheme = "https"; // convert ipps:// to https
            }

            // With a preferred address family set, the host is replaced by the first resolved
            // address of that family. For example, a name that resolves to both an IPv6 and an
            // IPv4 address becomes the IPv4 literal when InterNetwork is preferred. If no address
            // matches, the name stays.
            var addrFamily = PreferredAddressFamily;
            if (addrFamily != AddressFamily.Unknown)
            {
                var ipHostEntry = await NetUtils.DnsGetHostEntryIfNotIPAddressAsync(bldr.Host);
                foreach (var addr in ipHostEntry.AddressList)
                {
                    if (addr.AddressFamily == addrFamily)
                    {
                        bldr.Host = addr.ToString();
                        break;
                    }
                }
            }

            return bldr.Uri;
        }

        public async Task SendRequest(Request req, Response rsp, CancellationToken cancellationToken)
        {
            // Guards both transports; after Dispose, every send throws ObjectDisposedException.
            ObjectDisposedException.ThrowIf(_isDisposed, this);

            if (req.UseRawTcp)
            {
                await SendUsingRawTcp(req, rsp, cancellationToken);
            }
            else
            {
                await SendUsingHttpClient(req, rsp, cancellationToken);
            }
        }

        private async Task SendUsingHttpClient(Request req, Response rsp, CancellationToken cancellationToken)
        {
            // The host is captured before AdjustUri because AdjustUri may swap the name for an
            // address literal; the Host header set below restores the name.
            var host = req.OperationAttributes.Uri.Host;
            var uri = await AdjustUri(req.OperationAttributes.Uri);
            
            // atomic increment of request-id
            req.RequestId = Interlocked.Increment(ref _requestId);
            
            var client = GetClient();
            // The request and response messages are disposed when the method ends. The body is
            // encoded by MessageContent only when SendAsync writes it, using the chunk length read
            // here.
            using var httpRequest = new HttpRequestMessage
            {
                RequestUri = uri,
                Method = HttpMethod.Post,
                Content = new MessageContent(req, Encoder, ChunkLength)
            };

            httpRequest.SetHttpRequestExtendedOptions(req.RequestExtendedOptions);
            httpRequest.Headers.Host = uri.IsDefaultPort ? host : $"{host}:{uri.Port}";

            // ResponseHeadersRead returns as soon as the headers arrive, so the decoder reads the
            // body as a stream instead of waiting for it to be buffered.
            using var httpResponse = await client.SendAsync(httpRequest,
                HttpCompletionOption.ResponseHeadersRead, cancellationToken);

            // The headers callback runs before the status check, so it also sees responses that
            // EnsureSuccessStatusCode then rejects with an HttpRequestException.
            if (rsp.ResponseHeadersReceived != null)
            {
                await rsp.ResponseHeadersReceived(httpResponse.Headers, httpResponse.Content.Headers);
            }

            httpResponse.EnsureSuccessStatusCode();
            await using var rspStream = await httpResponse.Content.ReadAsStreamAsync(cancellationToken);
            await Decoder.Decode(rspStream, rsp, false, false);
        }

        /// <summary>
        /// Takes its request-id from the same counter but builds a new RawTcpIppClient for each
        /// send, so of the connection settings only Timeout applies here.
        /// </summary>
        private async Task SendUsingRawTcp(Request req, Response rsp, CancellationToken cancellationToken)
        {
            // atomic increment of request-id
            req.RequestId = Interlocked.Increment(ref _requestId);
            
            var client = new RawTcpIppClient(Encoder, Decoder, Timeout);
            await client.SendRequest(req, rsp, cancellationToken);
        }

        /// <summary>
        /// Default server certificate validator for HttpMessageHandler
        /// </summary>
        /// <param name="request"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        public static bool PerRequestServerCertificateValidationCallback(HttpRequestMessage request,
            System.Security.Cryptography.X509Certificates.X509Certificate2 certificate,
            System.Security.Cryptography.X509Certificates.X509Chain chain,
            SslPolicyErrors errors)
        {
            // check Message.DisableCertificateValidation
            if (request.Content is MessageContent {Message.DisableCertificateValidation: true})
            {
                return true;
            }

            // Without the per-request opt-out, a certificate is accepted only when the TLS
            // handshake reported no policy errors at all.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Managed cleanup runs only when disposing, and an external client is left open. The flag
        /// makes repeated Dispose calls harmless.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // dispose managed objects
                    if (_client != null && !IsUsingExternalClient)
                    {
                        _client.Dispose();
                    }
                }

                // set large fields to null
                _client = null;
                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
