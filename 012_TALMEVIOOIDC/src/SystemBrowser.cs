/*
 * Implements IdentityModel's IBrowser by opening the OS default browser at the authorize URL and
 * capturing the redirect with LoopbackHttpListener. The constructor fixes the loopback port,
 * picking a free one if none was given, before anything reads the redirect URI. InvokeAsync runs
 * the loopback and opens the browser from the readiness callback. It forwards the login events and
 * turns the outcome into a BrowserResult instead of throwing.
 */
using IdentityModel.OidcClient.Browser;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;


namespace TALMEVIO.OIDC
{
    public class SystemBrowser : IBrowser
    {
        readonly LoopbackHttpOptions _loopbackHttpOptions;
        readonly OidcLoginEvents _events;
        readonly ILoggerFactory _loggerFactory;

        public SystemBrowser(LoopbackHttpOptions loopbackHttpOptions, ILoggerFactory? loggerFactory = null, OidcLoginEvents? events = null)
        {
            _loopbackHttpOptions = loopbackHttpOptions;
            _events = events ?? new OidcLoginEvents();
            // This changes the caller's options object, so the chosen port is seen by the GetUri
            // call that builds the redirect URI.
            _loopbackHttpOptions.Port = _loopbackHttpOptions.Port ?? GetRandomUnusedPort();
            _loggerFactory = loggerFactory ?? new LoggerFactory();
        }

        public int Port => _loopbackHttpOptions.Port.GetValueOrDefault();

        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            var logger = _loggerFactory.CreateLogger<SystemBrowser>();
            using var logScope = logger.BeginScope(new Dictionary<string, string>
            {
                { "url", options.StartUrl }
            });

            logger.LogInformation("SystemBrowser.InvokeAsync called as part of OIDC login");

            try
            {
                var result = await LoopbackHttpListener.RunBrowserLoopback(
                    _loopbackHttpOptions
                    , onReadyForRequests: async () =>
                    {
                        OpenBrowser(options.StartUrl, _loggerFactory);
                        await _events.BrowserLaunched();
                    }
                    , loggerFactory: _loggerFactory
                    , onRedirectReceived: async result => await _events.RedirectReceived(result)
                    , onTimedOut: async () => await _events.TimedOut());

                // A blank result, e.g. an empty GET query, becomes UnknownError rather than
                // Success.
                return string.IsNullOrWhiteSpace(result)
                    ? new BrowserResult { ResultType = BrowserResultType.UnknownError, Error = "Empty response." }
                    : new BrowserResult { Response = result, ResultType = BrowserResultType.Success };
            }
            catch (TaskCanceledException ex)
            {
                // RunBrowserLoopback cancels its task on timeout, and awaiting a canceled task
                // throws TaskCanceledException, which maps here to Timeout.
                return new BrowserResult { ResultType = BrowserResultType.Timeout, Error = ex.Message };
            }
            catch (Exception ex)
            {
                // Listener construction failures, browser launch failures and any other exception
                // become UnknownError carrying the exception message.
                return new BrowserResult { ResultType = BrowserResultType.UnknownError, Error = ex.Message };
            }
        }

        /// <summary>
        /// Binding port 0 on loopback makes the OS assign a free port. That port is read from the
        /// local endpoint before the listener is stopped.
        /// </summary>
        internal static int GetRandomUnusedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Opens the URL with the platform's handler: shell execution on Windows, xdg-open on Linux
        /// and open on macOS; other platforms throw PlatformNotSupportedException. A launch failure
        /// is always rethrown, and is logged first with the URL and platform only when a logger
        /// factory is given.
        /// </summary>
        public static void OpenBrowser(string url, ILoggerFactory? loggerFactory = null)
        {
            // Only used for the log scope when launching fails.
            var browserPlatform = new OSPlatform();
            
            var psi = new ProcessStartInfo();

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                browserPlatform = OSPlatform.Windows;
                psi.FileName = url;
                // UseShellExecute lets Windows open the URL in its default browser; .NET Core sets
                // it to false by default.
                psi.UseShellExecute = true;
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                browserPlatform = OSPlatform.Linux;
                psi.FileName = "/usr/bin/xdg-open";
                // ArgumentList passes the URL as a single argument, so characters such as & in the
                // query need no manual quoting.
                psi.ArgumentList.Add(url);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                browserPlatform = OSPlatform.OSX;
                // hack because of this: https://github.com/dotnet/corefx/issues/10361
                psi.FileName = "/usr/bin/open";
                psi.ArgumentList.Add(url);
            }
            else
            {
                throw new PlatformNotSupportedException();
            }

            try
            {
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                if (loggerFactory == null)
                {
                    throw;
                }

                var logger = loggerFactory.CreateLogger<SystemBrowser>();
                using var logScope = logger.BeginScope(new Dictionary<string, string>
                {
                    { "url", url },
                    { "platform", browserPlatform.ToString() }
                });
                logger.LogError(ex, "Failed to launch browser for OIDC login");
                throw;
            }
        }
    }
}
