using TALMEVIO.Extensions;
using TALMEVIO.IPP;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;


namespace TALMEVIO.IPP
{

    /// <summary>
    /// Class defining an Raw TCP/IPP client.
    /// This is used when we want to connect to an IPP server via a normal TCP/IP socket, rather than HTTP
    /// </summary>
    public class RawTcpIppClient
    {

        /// <summary>
        /// Max length of HTTP headers return from an IPP server when we're communicating via raw TCP
        /// </summary>
        public const int MaxHttpHeaderLength = 16384;

        /// <summary>
        /// Encoder to use
        /// </summary>
        public Encoder Encoder { get; }

        /// <summary>
        /// Decoder to use
        /// </summary>
        public Decoder Decoder { get; }

        /// <summary>
        /// Timeout for the sending and receiving from the remote, in milliseconds.
        /// </summary>
        public int Timeout { get; }

        /// <summary>
        /// Create a new IPP client using a raw TCP socket
        /// </summary>
        /// <param name="encoder">An IPP protocol encoder</param>
        /// <param name="decoder">An IPP protocol decoder</param>
        /// <param name="timeout">Network timeout, in milliseconds.</param>
        public RawTcpIppClient(Encoder encoder, Decoder decoder, int timeout)
        {
            Encoder = encoder;
            Decoder = decoder;
            Timeout = timeout;
        }

        /// <summary>
        /// Send a request to an ipp server, and wait for a response
        /// If we do not get a response within <see cref="Timeout"/> milliseconds, throw an exception.
        /// </summary>
        /// <param name="req">Request to send to the IPP server</param>
        /// <param name="rsp">Response to message. This is always returned, even if it's indicated a failure, so must be examined.</param>
        /// <param name="cancellationToken">A token that can be used to cancel the operation</param>
        /// <returns>An async task</returns>
        public async Task SendRequest(Request req, Response rsp, CancellationToken cancellationToken)
        {
            var uri = req.OperationAttributes.Uri;

            // Raw TCP carries no TLS, so secure schemes are rejected before any connection is
            // opened.
            if (uri.Scheme == "https" || uri.Scheme == "ipps")
            {
                throw new InvalidOperationException("Cannot perform an IPP operation with a raw TCP socket and a URI scheme of '" + uri.Scheme + "'");
            }

            // Only attribute-only requests can be sent here; a request carrying document data is
            // refused.
            if (req is IMessageWithContent)
            {
                throw new InvalidOperationException("Cannot send a request with document content data using a raw TCP socket - Requests must be attributes only.");
            }

            // The whole request is built in memory first so it can be written to the socket in one
            // call.
            byte[] requestBytes = await BuildRequest(req, uri);

            cancellationToken.ThrowIfCancellationRequested();

            using (var tcpClient = new TcpClient())
            {
                tcpClient.SendTimeout = Timeout;
                tcpClient.ReceiveTimeout = Timeout;
                // NoDelay sends the request at once instead of letting small writes wait to be
                // merged.
                tcpClient.NoDelay = true;

                // With no port in the URI, the IPP default port 631 is used, matching the Host
                // header built in BuildRequest.
                int port = uri.Port != -1 ? uri.Port : 631;
                await tcpClient.ConnectAsync(uri.Host, port).TimeoutAfter(Timeout, cancellationToken, "Connection to IPP server has timed out.").ConfigureAwait(false);

                using (var stream = tcpClient.GetStream())
                {

                    await stream.WriteAsync(requestBytes, 0, requestBytes.Length, cancellationToken).TimeoutAfter(Timeout, cancellationToken, "Write of IPP request to the server has timed out.").ConfigureAwait(false);

                    cancellationToken.ThrowIfCancellationRequested();

                    // The response to an IPP request over HTTP effectively tunnelled over a TCP connection should contain an HTTP response first, so read and check that.
                    var httpHeaders = await ReadHttpHeader(stream, cancellationToken).TimeoutAfter(Timeout, cancellationToken, "Read of HTTP response headers from the server has timed out.").ConfigureAwait(false);

                    cancellationToken.ThrowIfCancellationRequested();

                    // Now the actual IPP response, do the decoding as normal
                    await this.Decoder.Decode(stream, rsp, false, false).TimeoutAfter(Timeout, cancellationToken, "Receive of IPP response from the server has timed out.");

                }
            }
        }


        /// <summary>
        /// This method reads response header, and check it to make sure its a valid IPP response over HTTP.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private async Task<List<string>> ReadHttpHeader(Stream stream, CancellationToken cancellationToken = default)
        {
            // Reads one byte at a time so no byte past the blank line that ends the headers is
            // taken from the stream, leaving the IPP body for the decoder.
            char ch = (char)0;
            StringBuilder sb = new StringBuilder();
            bool done = false;
            bool firstLine = true;
            bool firstLineChecked = false;

            List<string> result = new List<string>();
            int totalBytesRead = 0;
            byte[] oneByteBuffer = new byte[1];
            while (!done && !cancellationToken.IsCancellationRequested)
            {
                int headerBytesRead = await stream.ReadAsync(oneByteBuffer, 0, 1, cancellationToken).TimeoutAfter(Timeout, cancellationToken, "The operation has timed out.").ConfigureAwait(false);
                // A read of zero bytes means the server closed the connection before the headers
                // ended.
                if (headerBytesRead != 1)
                {
                    throw new HttpRequestException("Could not read HTTP response headers");
                }

                ch = (char)oneByteBuffer[0];
                totalBytesRead++;

                // Caps header size at MaxHttpHeaderLength bytes so a server that never sends a
                // blank line cannot grow the buffer without limit.
                if (totalBytesRead > MaxHttpHeaderLength)
                {
                    throw new HttpRequestException($"HTTP response headers exceed {MaxHttpHeaderLength} bytes");
                }

                // Bare line feeds are skipped; lines are split on carriage returns.
                if (ch == '\n')
                {
                    continue;
                }
                else if (ch == '\r')
                {
                    // A carriage return with an empty line so far is the blank line that ends the
                    // headers.
                    if (sb.Length == 0)
                    {
                        done = true;
                    }
                    else if (firstLine)
                    {
                        EnsureStatusCodeIsSuccess(sb.ToString());
                        sb.Clear();
                        firstLine = false;
                    }
                    else
                    {
                        result.Add(sb.ToString());
                        sb.Clear();
                    }

                    // Consumes the line feed after the carriage return; any other byte starts the
                    // next line. This synchronous read bypasses the header byte count and the
                    // timeout.
                    ch = (char)stream.ReadByte();
                    if (ch != '\n')
                    {
                        sb.Append(ch);
                    }

                    continue;
                }

                sb.Append(ch);
                // A status line longer than 128 characters is checked early, once, so a bad reply
                // fails before the whole line arrives.
                if (firstLine && sb.Length > 128 && !firstLineChecked)
                {
                    EnsureStatusCodeIsSuccess(sb.ToString());
                    firstLineChecked = true;
                }
            }

            return result;
        }


        /// <summary>
        /// Validate that the status code in the first line of the response indicates success.
        /// </summary>
        /// <param name="statusLine">Full first line of the HTTP response</param>
        /// <exception cref="HttpRequestException">If the status code indicates failure</exception>
        private static void EnsureStatusCodeIsSuccess(string statusLine)
        {
            // The status line must start with "HTTP/" and carry the code as its second
            // space-separated field, e.g. "HTTP/1.1 200 OK" gives 200.
            if (!statusLine.StartsWith("HTTP/"))
            {
                throw new HttpRequestException("First line of HTTP response does not specify HTTP");
            }


            string[] fields = statusLine.Split(' ');
            if (fields.Length < 2)
            {
                throw new HttpRequestException("Invalid HTTP status line received in IPP response - No space found.");
            }

            if (int.TryParse(fields[1], out int statusCode))
            {
                // Any code from 200 to 299 counts as success; everything else throws.
                if (statusCode < 200 || statusCode >= 300)
                {
                    throw new HttpRequestException($"IPP response indicated failure via HTTP status code ({statusCode})");
                }
            }
            else
            {
                throw new HttpRequestException("Invalid HTTP status code received in IPP response.");
            }
        }

        /// <summary>
        /// Create a byte array of our IPP request, so we can write it to the remote host in a single pass
        /// </summary>
        /// <param name="req"></param>
        /// <param name="uri"></param>
        /// <returns></returns>
        private async Task<byte[]> BuildRequest(Request req, Uri uri)
        {
            string host = uri.Host;
            int port = uri.Port != -1 ? uri.Port : 631;
            string path = uri.AbsolutePath;

            byte[] ippRequestBytes = null;
            using (var contentMs = new MemoryStream())
            {
                // The encoded IPP body is produced first because its length is needed for the
                // Content-Length header.
                await Encoder.Encode(contentMs, req, true, MaxHttpHeaderLength, false);
                ippRequestBytes = contentMs.ToArray();
            }

            using (var ms = new MemoryStream())
            {
                // "Connection: close" asks the server to close after one reply, since each request
                // uses its own TCP connection.
                byte[] buffer = Encoding.ASCII.GetBytes($"POST {path} HTTP/1.1\r\nPragma: no-cache\r\nContent-Type: application/ipp\r\nHost: {host}:{port}\r\nContent-Length: {ippRequestBytes.Length}\r\nConnection: close\r\n\r\n");
                ms.Write(buffer, 0, buffer.Length);

                ms.Write(ippRequestBytes, 0, ippRequestBytes.Length);

                return ms.ToArray();
            }
        }
    }
}
