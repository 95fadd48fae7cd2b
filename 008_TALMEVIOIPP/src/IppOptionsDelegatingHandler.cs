/*
 * Applies HTTP options taken from an IPP Message to outgoing requests. Requests whose content is
 * not MessageContent pass straight through. Others get headers from the message, then the
 * message's own preparation callback, and an optional per-message timeout enforced through a
 * linked cancellation token.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.IPP
{
    public class IppOptionsDelegatingHandler : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            if (request.Content is not MessageContent msgContent)
            {
                return await base.SendAsync(request, cancellationToken);
            }

            ApplyOptions(request, msgContent.Message);

            // Runs after ApplyOptions, so the callback can override any header set there.
            if (msgContent.Message.PrepareRequestMessage != null)
            {
                await msgContent.Message.PrepareRequestMessage(request);
            }

            var timeout = msgContent.Message.Timeout;
            if (timeout == null)
            {
                return await base.SendAsync(request, cancellationToken);
            }

            // Both token sources are disposed when the send returns, which also stops the timer.
            using var delayCts = new CancellationTokenSource(timeout.Value);
            using var linkedCancellation = CancellationTokenSource.CreateLinkedTokenSource(
                cancellationToken, delayCts.Token);
            try
            {
                return await base.SendAsync(request, linkedCancellation.Token);
            }
            catch (OperationCanceledException ex)
            {
                // Only the timer's cancellation becomes a TimeoutException; if the caller's token
                // fired instead, the original exception is rethrown. For example, a 5 s Timeout
                // that expires before the caller cancels surfaces as a TimeoutException wrapping
                // the cancellation.
                if (delayCts.IsCancellationRequested)
                {
                    throw new TimeoutException("IPP request timed out.", ex);
                }
                
                throw;
            }
        }

        private static void ApplyOptions(HttpRequestMessage request, Message message)
        {
            request.Headers.ExpectContinue = message.ExpectContinue;
            request.Headers.ConnectionClose = message.ConnectionClose;
            
            request.Headers.Pragma.Add(new NameValueHeaderValue("no-cache"));
            request.Headers.CacheControl = new CacheControlHeaderValue {NoCache = true};

            if (message.UserAgent != null)
            {
                request.Headers.UserAgent.Add(message.UserAgent);
            }
        }
    }
}
