/*
 * Runs a short-lived local HTTP server that receives the browser redirect ending an OIDC login and
 * passes its query string or form body to a waiting task. RunBrowserLoopback creates a
 * TaskCompletionSource, builds the listener (which starts listening on a background task), calls a
 * readiness callback, then waits for the result or a timeout before disposing. The accept loop
 * treats a request to exactly the configured URL as the redirect. Any other path is handled as a
 * possible static file from the optional web root, filtered by extension.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace TALMEVIO.OIDC
{
    public class LoopbackHttpListener : IDisposable
    {
        private readonly ILogger<LoopbackHttpListener> _logger;
        private readonly HttpListener _listener;
        /// <summary>
        /// Shared with RunBrowserLoopback; only the first TrySetResult takes effect, so later
        /// redirects still get a page but don't change the result.
        /// </summary>
        private readonly TaskCompletionSource<string> _source;
        /// <summary>
        /// Writes the page body for a status code: the generator from options if one was given,
        /// otherwise DefaultStreamResponseAsync.
        /// </summary>
        private readonly Func<Stream, int, Task> _streamResponse;
        /// <summary>
        /// Serves both as the listener prefix and as the exact URL, with trailing slash, that marks
        /// a request as the redirect.
        /// </summary>
        private readonly string _url;
        /// <summary>
        /// Absolute form of WebRoot; when null, every static file request gets 404.
        /// </summary>
        private readonly string? _contentPath;
        /// <summary>
        /// Set only after HttpListener.Start succeeds and cleared by Stop; it keeps the accept loop
        /// going and decides whether listener exceptions are rethrown.
        /// </summary>
        private bool _isRunning;

        private const string DefaultSuccessText = "<h1>You can now return to the application.</h1>";
        private const string DefaultFailText = "<h1>Invalid request.</h1>";

        /// <summary>
        /// Throws before creating the listener if HttpListener is unsupported or no port has been
        /// chosen, so callers must fill Port first. Start returns at once, and a failure to start
        /// listening is only logged, never thrown from here.
        /// </summary>
        private LoopbackHttpListener(TaskCompletionSource<string> tcs, LoopbackHttpOptions options, ILoggerFactory? loggerFactory = null)
        {
            _logger = (loggerFactory ?? new LoggerFactory()).CreateLogger<LoopbackHttpListener>();

            if (!HttpListener.IsSupported)
                throw new PlatformNotSupportedException("HttpListener is required to use the TALMEVIO.OIDC library.");
            if (options.Port == null)
                throw new InvalidOperationException("Cannot run LoopbackHttpListener until a port has been determined");

            _source = tcs;
            _streamResponse = options.ResponseGenerator ?? DefaultStreamResponseAsync;

            _contentPath = options.WebRoot == null ? null : Path.GetFullPath(options.WebRoot);

            _url = options.GetUri();

            _listener = new HttpListener();
            _listener.Prefixes.Add(_url);

            Start();
        }

        private static string PathWithTrailingSlash(string path)
        {
            if (!path.EndsWith("/"))
            {
                path += "/";
            }
            return path;
        }

        /// <summary>
        /// Disposing only stops the listener; it doesn't complete or cancel the result task.
        /// </summary>
        public void Dispose() => Stop();

        private void Start()
        {
            Task.Run(async () =>
            {
                try
                {
                    _logger.LogTrace("Starting OIDC loopback HTTP listener");
                    _listener.Start();
                    _isRunning = true;
                    _logger.LogTrace("OIDC loopback HTTP listener started");
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Failed to start OIDC loopback HTTP listener");
                }

                // If starting failed, no request is ever handled and the result task stays pending
                // until RunBrowserLoopback times out.
                if (_isRunning)
                {
                    await HandleClientConnection();
                }
            });
        }

        private void Stop()
        {
            // Returns early if the listener never started or was already stopped, so Dispose can
            // be called more than once.
            if (!_isRunning)
                return;

            try
            {
                _logger.LogTrace("Stopping OIDC loopback HTTP listener");
                _listener.Stop();
                _isRunning = false;
                _logger.LogTrace("OIDC loopback HTTP listener stopped");
            }
            catch (ObjectDisposedException)
            { }
        }

        /// <summary>
        /// Handles requests one at a time, finishing each before accepting the next, and keeps
        /// looping until _isRunning is cleared.
        /// </summary>
        private async Task HandleClientConnection()
        {
            do
            {
                // https://stackoverflow.com/questions/7598111/how-to-open-a-port-and-accept-incoming-connections-with-httplistener
                try
                {
                    // any exception in GetContextAsync will cause us to drop out of the handler before fulfilling the login - that is intentional, as it means authentication has failed
                    var context = await _listener.GetContextAsync();

                    var request = context.Request;
                    var response = context.Response;
                    if (request.Url == null)
                    {
                        // A request without a URL is skipped without writing any response.
                        continue;
                    }

                    var requestPath = PathWithTrailingSlash(request.Url.GetLeftPart(UriPartial.Path));
                    if (requestPath != _url)
                    {
                        await ProcessStaticFileRequest(requestPath, response);
                        continue;
                    }

                    switch (request.HttpMethod)
                    {
                        // Uri.Query keeps its leading question mark, so a GET result looks like
                        // ?code=abc&state=xyz.
                        case "GET":
                            {
                                // for the GET query block, we pass in the request.Url query - GET transactions should include the results in the query string
                                await SetResultAsync(request.Url.Query, response);
                                break;
                            }
                        case "POST":
                            {
                                // for the POST query block, we need to explicitly grab the input stream from the request via a reader and use that
                                if (request.ContentType == null || !request.ContentType.Equals("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                                {
                                    // The content type must equal
                                    // application/x-www-form-urlencoded, ignoring case. Any added
                                    // parameter such as a charset makes it unequal, so the request
                                    // gets 415 and the result stays unset.
                                    response.StatusCode = (int)HttpStatusCode.UnsupportedMediaType;
                                    await StreamResponse(response, (int)HttpStatusCode.UnsupportedMediaType);
                                    break;
                                }

                                // The raw body, e.g. code=abc&state=xyz, is passed on unparsed and
                                // without a leading question mark.
                                using (var sr = new StreamReader(request.InputStream, Encoding.UTF8))
                                {
                                    var capture = sr.ReadToEndAsync().Result;
                                    await SetResultAsync(capture, response);
                                }
                                break;
                            }
                        default:
                            {
                                // Any method other than GET or POST gets 405 and leaves the result
                                // unset.
                                response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
                                await StreamResponse(response, (int)HttpStatusCode.MethodNotAllowed);
                                break;
                            }
                    }
                }
                catch (HttpListenerException)
                {
                    // Once Stop has cleared _isRunning, listener exceptions are swallowed and the
                    // do-while exits. While the listener is still running they are rethrown, which
                    // ends the loop and its background task.
                    if (_isRunning)
                    {
                        throw;
                    }
                }
            }
            while (_isRunning);
        }

        /// <summary>
        /// Serves a file only when its extension is allowed and its path resolves to an existing
        /// file under the web root. A failure opening or copying the file gives 500, and every
        /// other case gives 404. Closing the output stream on each path ends the response.
        /// </summary>
        private async Task ProcessStaticFileRequest(string requestPath, HttpListenerResponse response) 
        {
            if (TryGetAllowedMimeType(requestPath, out var mimeType) && TryGetAllowedStaticFilePath(requestPath, out var pathToTry))
            {
                if (pathToTry != null)
                {
                    try
                    {
                        using var fs = new FileStream(pathToTry, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true);
                        response.ContentType = mimeType!;
                        response.StatusCode = (int)HttpStatusCode.OK;
                        await WriteAsync(response, fs);
                        
                        return;
                    }
                    catch (Exception)
                    { 
                        response.StatusCode = (int)HttpStatusCode.InternalServerError;
                        response.OutputStream.Close();
                        return;
                    }
                }
            }

            // not a static asset request, or something bad happened while processing it. return not found.
            response.StatusCode = (int)HttpStatusCode.NotFound;
            response.OutputStream.Close();
            return;    
        }
        private static bool TryGetAllowedMimeType(string path, out string? mimeType)
        {
            // this is the set of mime types we will allow in case we stumble on a request we should be serving.
            // there will definitely be something to debug here if we find new files we should be serving
            mimeType = null;

            path = path.TrimEnd('/');
            var ext = path.LastIndexOf('.');
            if (ext == -1)
            {
                return false;
            }

            var suffix = path.Substring(ext);

            mimeType = suffix switch
            { 
                // stuff we might legitimately want to serve
                ".png" => "image/png",
                ".svg" => "image/svg+xml",
                ".jpeg" => "image/jpeg",
                ".jpg" => "image/jpeg",
                ".gif" => "image/gif",
                ".bmp" => "image/bmp",
                ".css" => "text/css",
                ".woff" => "font/woff",
                ".woff2" => "font/woff2",
                ".js" => "text/javascript",
                ".mjs" => "text/javascript",
                ".map" => "text/javascript",
                ".ico" => "image/x-icon",
                // filetypes we should not even consider serving
                ".cs" => null,
                ".html" => null,
                ".csproj" => null,
                ".pfx" => null,
                ".env" => null,
                ".tfvars" => null,
                ".tf" => null,
                ".tfhcl" => null,
                ".pl" => null,
                // this next bit needs to be last. DANGER DANGER DANGER!
                _ => null // unknown asset type - just return false in the out parameter so we 404 and move on
            };
                
            return mimeType != null;
        }
        private bool TryGetAllowedStaticFilePath(string requestPath, out string? filePath)
        {
            filePath = null;
            if (string.IsNullOrEmpty(_contentPath))
                return false;

            requestPath = requestPath.TrimEnd('/');
            if (!requestPath.StartsWith(_url))
                return false;

            requestPath = requestPath.Substring(_url.Length);
            if (requestPath.Contains(".."))
                return false;

            filePath = Path.GetFullPath(Path.Combine(_contentPath!, requestPath));
            if (filePath.StartsWith(_contentPath!) && File.Exists(filePath))
            {
                return true;
            }

            filePath = null;
            return false;
        }

        /// <summary>
        /// Does nothing, not even close the stream, when it can't be written; otherwise it writes
        /// the generated body, flushes and closes it. Callers set the status code first, since
        /// headers go out with the first body write.
        /// </summary>
        private async Task StreamResponse(HttpListenerResponse response, int status)
        {
            if (!response.OutputStream.CanWrite)
                return;

            await _streamResponse.Invoke(response.OutputStream, status);
            await response.OutputStream.FlushAsync();
            response.OutputStream.Close();
        }

        private static async Task DefaultStreamResponseAsync(Stream stream, int statusCode)
        {
            // Only status 200 gets the success text; 400, 405 and 415 all get the same failure
            // text.
            var html = statusCode == 200 ? DefaultSuccessText : DefaultFailText;
            var bytes = Encoding.UTF8.GetBytes(html);
            await stream.WriteAsync(bytes);
        }

        private static async Task WriteAsync(HttpListenerResponse response, Stream content)
        {
            // Content-Length comes from the file stream's length before copying, so the response
            // is sent with a fixed length rather than chunked.
            response.ContentLength64 = content.Length;
            await content.CopyToAsync(response.OutputStream);
            await response.OutputStream.FlushAsync();
            response.OutputStream.Close();
        }

        /// <summary>
        /// Writes the 200 success page first and completes the shared task only after that write
        /// succeeds. If writing throws, the catch answers 400 and the result stays unset.
        /// </summary>
        private async Task SetResultAsync(string? value, HttpListenerResponse response)
        {
            try
            {
                response.StatusCode = (int)HttpStatusCode.OK;
                response.ContentType = "text/html";
                await StreamResponse(response, (int)HttpStatusCode.OK);
                _source.TrySetResult(value!);
            }
            catch
            {
                response.StatusCode = (int)HttpStatusCode.BadRequest;
                response.ContentType = "text/html";
                await StreamResponse(response, (int)HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Used when RunBrowserLoopback is given no timeout.
        /// </summary>
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Returns the task at once and does the work on the thread pool. A failure in the
        /// constructor or in onReadyForRequests faults the task. On timeout it awaits onTimedOut
        /// and then cancels the task, so awaiting callers see a TaskCanceledException. Once
        /// construction succeeds, the using block disposes the listener however the block is left.
        /// </summary>
        public static Task<string> RunBrowserLoopback(LoopbackHttpOptions options, TimeSpan? timeout = null, Func<Task>? onReadyForRequests = null, ILoggerFactory? loggerFactory = null, Func<string, Task>? onRedirectReceived = null, Func<Task>? onTimedOut = null)
        {
            timeout = timeout ?? DefaultTimeout;
            var tcs = new TaskCompletionSource<string>();

            Task.Run(async () =>
            {
                LoopbackHttpListener loopback;
                try
                {
                    loopback = new LoopbackHttpListener(tcs, options, loggerFactory);
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                    return;
                }

                using (loopback)
                {
                    if (onReadyForRequests != null)
                    {
                        try
                        {
                            await onReadyForRequests();
                        }
                        catch (Exception ex)
                        {
                            tcs.TrySetException(ex);
                            return;
                        }
                    }

                    // WhenAny returns whichever task finishes first, so comparing with tcs.Task
                    // tells a redirect apart from the delay; with the default, the delay wins only
                    // if no redirect arrives within five minutes.
                    if (await Task.WhenAny(tcs.Task, Task.Delay(timeout.Value)) == tcs.Task)
                    {
                        if (onRedirectReceived != null)
                        {
                            // Result doesn't block here, because tcs.Task has already completed
                            // with the redirect value.
                            await onRedirectReceived(tcs.Task.Result);
                        }

                        // Keeps the listener running five more seconds before disposal, so
                        // follow-up requests, such as static files for the success page, can still
                        // be served.
                        await Task.Delay(TimeSpan.FromSeconds(5));

                        return;
                    }

                    if (onTimedOut != null)
                    {
                        await onTimedOut();
                    }

                    // TrySetCanceled has no effect if a redirect completed the task while
                    // onTimedOut was running.
                    tcs.TrySetCanceled();
                }
            });

            return tcs.Task;
        }
    }
}
