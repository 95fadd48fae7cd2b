/*
 * Registers every print submitter under IPrintSubmitter, so PrintSubmitterLocator receives them as
 * one sequence, along with the locator and an SNMP printer status provider. The two direct IPP
 * submitters get typed HTTP clients with no timeout. Their handler sends default credentials,
 * applies the "Printer" proxy settings, delegates certificate checks to IPPClient's per-request
 * callback, and adds IppOptionsDelegatingHandler to the pipeline. The other submitters are plain
 * transient services.
 */
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using TALMEVIO.Http;
using TALMEVIO.IPP;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.SNMP;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters
{
    /// <summary>
    /// Extension methods for adding printing implementations
    /// to the services collection.
    /// </summary>
    public static class PrintSubmittersServiceCollectionExtensions
    {
        /// <summary>
        /// Adds a collection of print submitters to the service collection
        /// </summary>
        /// <param name="services">Containing IServiceCollection</param>
        /// <param name="configuration">Configuration root</param>
        public static IServiceCollection AddPrintSubmitters(
            this IServiceCollection services,
            IConfiguration configuration)
        {
            // AddHttpMessageHandler<T> resolves the handler from the container, so it must be
            // registered. It is transient because each client pipeline needs its own handler
            // instance.
            services.AddTransient<IppOptionsDelegatingHandler>();

            services
                .AddPpmHttpClient<IPrintSubmitter, DirectIppSubmitter>(client =>
                {
                    // An infinite timeout removes HttpClient's default 100-second limit, so a
                    // submission runs until it completes or is cancelled.
                    client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
                })
                .WithDirectIppHandler(configuration);

            services
                .AddPpmHttpClient<IPrintSubmitter, DirectIppsSubmitter>(client =>
                {
                    client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
                })
                .WithDirectIppHandler(configuration);

            // The registration order here is the order the locator enumerates, which decides the
            // winner if two submitters share a protocol. Because the locator is transient, each
            // resolution builds fresh submitters.
            return services.AddTransient<IPrintSubmitter, DirectIpSubmitter>()
                .AddTransient<IPrintSubmitter, DirectLPRSubmitter>()
                .AddTransient<IPrintSubmitter, IPPSubmitter>()
                .AddTransient<IPrintSubmitter, IPPSSubmitter>()
                .AddTransient<IPrintSubmitter, LPRSubmitter>()
                .AddTransient<IPrintSubmitterLocator, PrintSubmitterLocator>()
                .AddTransient<ISnmpPrinterStatusProvider, SnmpPrinterStatusProvider>();
        }

        /// <summary>
        /// Configure the client for server certificate validation and proxy settings
        /// </summary>
        /// <param name="httpClientBuilder">IHttpClientBuilder</param>
        /// <param name="configuration">Configuration root</param> 
        private static IHttpClientBuilder WithDirectIppHandler(
            this IHttpClientBuilder httpClientBuilder,
            IConfiguration configuration)
        {
            // Both direct IPP clients share this setup: the handler configuration, the proxy
            // settings from the "Printer" section, and the IPP options handler added last through
            // the client builder.
            return httpClientBuilder
                .WithHttpClientHandler()
                .ConfigureHandler((handler) =>
                {
                    // Requests carry the service account's default credentials. PreAuthenticate
                    // lets later requests to the same URI send the Authorization header without
                    // waiting for a challenge.
                    handler.UseDefaultCredentials = true;
                    handler.PreAuthenticate = true;

                    handler.ServerCertificateCustomValidationCallback =
                        (HttpRequestMessage msg, X509Certificate2 cert, X509Chain chain, System.Net.Security.SslPolicyErrors errors) =>
                        {
                            // IPPClient's callback makes the decision. When it accepts a
                            // certificate despite policy errors, a warning is logged and the
                            // connection goes ahead.
                            var validated = IPPClient.PerRequestServerCertificateValidationCallback(msg, cert, chain, errors);

                            if (validated)
                            {
                                if (errors != System.Net.Security.SslPolicyErrors.None)
                                {
                                    // Both the IPP and IPPS clients log under the
                                    // DirectIppsSubmitter context.
                                    Log.ForContext<DirectIppsSubmitter>()
                                        .ForContext("errors", errors)
                                        .Warning("Ignoring SSL/TLS errors for Direct IPPS printer due to disabled peer certificate validation");
                                }

                                return true;
                            }

                            Log.ForContext<DirectIppsSubmitter>()
                                .ForContext("errors", errors)
                                .Error("SSL/TLS peer certificate validation failed for Direct IPPS printer - Please verify the printer SSL/TLS certificate is signed by a trusted certificate authority");

                            // Throwing instead of returning false surfaces the request,
                            // certificate, chain and policy errors in
                            // HttpRequestTlsValidationException.
                            throw new HttpRequestTlsValidationException(msg, cert, chain, errors);
                        };
                })
                .WithProxyConfiguration(configuration.GetEffectiveProxyConfig("Printer"))
                .ClientBuilder
                .AddHttpMessageHandler<IppOptionsDelegatingHandler>();
        }
    }
}
