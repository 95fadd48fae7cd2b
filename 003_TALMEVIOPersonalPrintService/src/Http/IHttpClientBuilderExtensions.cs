/*
 * Extension methods that shape HttpClient registrations: a handler builder for default credentials
 * and proxy settings, and Polly timeout and retry policies driven by the "Http" configuration
 * section. The gateway and audit entry points differ only in which section supplies the timeout;
 * both then go through WithRetryPolicy. If either retry flag is set, a per-attempt timeout is
 * nested inside status-code retries and, optionally, connection retries. Otherwise only
 * HttpClient.Timeout is set. Retry delays get up to 499 ms of random jitter, and each retry logs a
 * Serilog warning.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Polly;
using Polly.Wrap;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Http
{
    using Policy = Polly.Policy;
    internal static class IHttpClientBuilderExtensions
    {
        internal static IHttpClientHandlerBuilder WithHttpClientHandler(
            this IHttpClientBuilder builder)
        {
            // Wraps the client builder so handler settings can be chained onto it with
            // ConfigureHandler.
            return new HttpClientHandlerBuilder(builder);
        }

        internal static IHttpClientHandlerBuilder WithDefaultCredentials(
            this IHttpClientHandlerBuilder builder)
        {
            // PreAuthenticate lets the handler send credentials ahead of a challenge once a server
            // has asked for them.
            return builder.ConfigureHandler(
                handler =>
                {
                    handler.UseDefaultCredentials = true;
                    handler.PreAuthenticate = true;
                });
        }

        internal static IHttpClientHandlerBuilder WithProxyConfiguration(
            this IHttpClientHandlerBuilder builder,
            EffectiveProxyConfig proxyConfig)

        {
            return builder.ConfigureHandler(
                handler =>
                {
                    handler.Proxy = proxyConfig.Proxy;
                    // A null proxy turns proxy use off entirely rather than leaving the handler's
                    // own default in place.
                    handler.UseProxy = proxyConfig.Proxy != null;
                });
        }

        internal static IHttpClientBuilder WithGatewayAuditRetryPolicy(
            this IHttpClientBuilder builder,
            IConfiguration configuration)
        {
            // Only the Timeout of the audit section is used; a missing section falls back to a
            // default AuditConfiguration.
            var config = configuration.GetSection("System:Audit").Get<AuditConfiguration>() 
                         ?? new AuditConfiguration();
            return builder.WithRetryPolicy(configuration, config.Timeout);
        }

        internal static IHttpClientBuilder WithGatewayRetryPolicy(
            this IHttpClientBuilder builder,
            IConfiguration configuration)
        {
            var config = configuration.GetSection("Http").Get<HttpConfigModel>() 
                         ?? new HttpConfigModel();
            return builder.WithRetryPolicy(configuration, config.Timeout);
        }

        private static IHttpClientBuilder WithRetryPolicy(
            this IHttpClientBuilder builder,
            IConfiguration configuration,
            TimeSpan timeout)
        {
            builder = builder.SetHandlerLifetime(TimeSpan.FromMinutes(5));

            // Retry flags, intervals and status codes always come from "Http", even for the audit
            // client.
            var config = configuration.GetSection("Http").Get<HttpConfigModel>()
                         ?? new HttpConfigModel();

            // Without a policy the timeout covers the whole client call; with a policy,
            // HttpClient.Timeout is left unset here.
            if (config is { IsConnectionRetryEnabled: true } or { IsHttpStatusCodeRetryEnabled: true })
            {
                var policy = GetGatewayExceptionRetryPolicy(config, timeout);
                return builder.AddPolicyHandler(policy);
            }

            return builder.ConfigureHttpClient(c => c.Timeout = timeout);
        }

        private static IAsyncPolicy<HttpResponseMessage> GetGatewayExceptionRetryPolicy(
            HttpConfigModel config,
            TimeSpan timeout)
        {
            // Polly's timeout throws TimeoutRejectedException, which the connection policy below
            // treats as retryable.
            var timeoutPolicy = Policy.TimeoutAsync(timeout);

            // When status retries are off, this handles no result and retries zero times, so the
            // wrap shape stays the same.
            var httpStatusCodePolicy = config.IsHttpStatusCodeRetryEnabled
                ? Policy
                    .HandleResult<HttpResponseMessage>(r => (config.StatusCodesToRetry ?? Defaults.StatusCodesToRetry).Contains((int)r.StatusCode))
                    .WaitAndRetryAsync(
                        GetIntervalsWithJitter(config.RetryIntervals),
                        OnGatewayHttpRetry)
                : Policy
                    .HandleResult<HttpResponseMessage>(_ => false)
                    .WaitAndRetryAsync(
                        0,
                        _ => TimeSpan.Zero);

            if (!config.IsConnectionRetryEnabled)
            {
                // The status-code retry is outermost, so each attempt gets its own fresh timeout.
                return httpStatusCodePolicy.WrapAsync(timeoutPolicy);
            }
            
            // This covers client timeouts, socket failures and HttpRequestExceptions caused by a
            // socket error. Other HttpRequestExceptions are not retried.
            AsyncPolicyWrap connectionPolicy = Policy
                .Handle<TaskCanceledException>(IsConnectionException)
                .Or<Polly.Timeout.TimeoutRejectedException>()
                .Or<SocketException>()
                .Or<HttpRequestException>(e => e.InnerException is SocketException)
                .WaitAndRetryAsync(
                    GetIntervalsWithJitter(config.RetryIntervals),
                    OnGatewayExceptionRetry)
                .WrapAsync(timeoutPolicy);
            // The resulting order is connection retry, timeout, status retry, timeout, request.
            // The outer timeout therefore bounds a whole run of status retries. With 3 intervals,
            // up to 4 connection attempts can each contain up to 4 status attempts.
            return connectionPolicy.WrapAsync(httpStatusCodePolicy.WrapAsync(timeoutPolicy));
        }

        /// <summary>
        /// A cancellation counts as a connection failure if it came from System.Net.Http, names
        /// HttpClient.Timeout, or wraps a TimeoutException. A null exception gives false.
        /// </summary>
        private static bool IsConnectionException(TaskCanceledException e) =>
            "System.Net.Http".Equals(e?.Source) ||
            e?.Message.Contains("HttpClient.Timeout") == true ||
            e?.InnerException is TimeoutException;

        private static System.Collections.Generic.IEnumerable<TimeSpan> GetIntervalsWithJitter(
            System.Collections.Generic.IEnumerable<TimeSpan>? configured)
        {
            var jitter = new Random();

            // One retry per interval: null falls back to the three defaults, and an empty list
            // means no retries.
            var retryIntervals = configured ?? Defaults.RetryIntervals;
            foreach (var delay in retryIntervals)
            {
                // Next(0, 500) adds 0–499 ms, so a configured 1 s delay becomes somewhere from
                // 1000 to 1499 ms.
                yield return delay.Add(TimeSpan.FromMilliseconds(jitter.Next(0, 500)));
            }
        }

        private static void OnGatewayExceptionRetry(
            Exception e,
            TimeSpan delay,
            int retryNum,
            Context context)
        {
            Log.ForContext(typeof(IHttpClientBuilderExtensions))
                .ForContext("delay", delay)
                .ForContext("retryNum", retryNum)
                .ForContext("exception", e)
                .Warning("Waiting to retry Gateway request");
        }

        /// <summary>
        /// Either the exception or the result may be null, depending on what triggered the retry;
        /// both are logged.
        /// </summary>
        private static void OnGatewayHttpRetry(
            DelegateResult<HttpResponseMessage> msgResult,
            TimeSpan delay,
            int retryNum,
            Context context)
        {
            Log.ForContext(typeof(IHttpClientBuilderExtensions))
                .ForContext("delay", delay)
                .ForContext("retryNum", retryNum)
                .ForContext("exception", msgResult.Exception)
                .ForContext("httpStatusCode", msgResult.Result?.StatusCode)
                .ForContext("httpReasonPhrase", msgResult.Result?.ReasonPhrase)
                .Warning("Waiting to retry Gateway request");
        }

        internal static class Defaults
        {
            /// <summary>
            /// These are the waits before retries one to three, used whenever no intervals are
            /// configured.
            /// </summary>
            internal static readonly System.Collections.Generic.List<TimeSpan> RetryIntervals = [
                TimeSpan.FromSeconds(1),
                TimeSpan.FromSeconds(5),
                TimeSpan.FromSeconds(10)
            ];
            
            /// <summary>
            /// This covers 408, 423, 502, 503, 504 and 507. It applies only when StatusCodesToRetry
            /// is null.
            /// </summary>
            internal static readonly System.Collections.Generic.List<int> StatusCodesToRetry = [
                (int)HttpStatusCode.RequestTimeout,
                (int)HttpStatusCode.Locked,
                (int)HttpStatusCode.BadGateway,
                (int)HttpStatusCode.ServiceUnavailable,
                (int)HttpStatusCode.GatewayTimeout,
                (int)HttpStatusCode.InsufficientStorage
            ];
        }
    }
}
