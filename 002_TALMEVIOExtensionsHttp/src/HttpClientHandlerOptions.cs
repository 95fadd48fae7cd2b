/*
 * Builds a SocketsHttpHandler whose certificate check and connection setup follow these options
 * and each request's extended options. Certificate errors pass only when the request disables
 * validation; otherwise they raise a typed exception or reject. With the custom connect callback
 * on, sockets open through SocketUtils using the request's socket options.
 */
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using TALMEVIO.Http;
using TALMEVIO.Net;

namespace TALMEVIO.Extensions.Http;

public class HttpClientHandlerOptions
{
    public bool UseDefaultCredentials { get; set; } = false;
    public bool EnableTlsValidationExceptions { get; set; } = false;
    public bool EnableCustomConnectCallback { get; set; } = true;

    public HttpMessageHandler CreateHandler()
    {
        var handler = new SocketsHttpHandler();

        if (UseDefaultCredentials)
        {
            handler.Credentials = CredentialCache.DefaultCredentials;
            handler.PreAuthenticate = true;
        }

        handler.SslOptions.RemoteCertificateValidationCallback =
            (msg, cert, chain, errors) =>
            {
                if (errors == SslPolicyErrors.None)
                {
                    return true;
                }

                var request = msg as HttpRequestMessage;

                // A missing options object counts as validation enabled, through the ?? false
                // fallback.
                if (request.GetHttpRequestExtendedOptions()?.DisableCertificateValidation ?? false)
                {
                    return true;
                }

                if (this.EnableTlsValidationExceptions)
                {
                    // Throwing carries the request, certificate, chain and errors to the caller,
                    // instead of a plain rejection.
                    throw new HttpRequestTlsValidationException(request, cert as X509Certificate2, chain, errors);
                }

                return false;
            };

        if (EnableCustomConnectCallback)
        {
            handler.ConnectCallback = async (context, token) =>
            {
                var socket = await SocketUtils.ConnectTcpAsync(
                    context.DnsEndPoint.Host, context.DnsEndPoint.Port, context.InitialRequestMessage.GetHttpRequestExtendedOptions()?.SocketOptions, token
                );

                // With ownsSocket set to true, disposing the stream also closes the socket.
                return new NetworkStream(socket, ownsSocket: true);
            };
        }

        return handler;
    }
}
