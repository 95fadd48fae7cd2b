/*
 * Fluent builder over an IHttpClientBuilder: each ConfigureHandler overload takes a callback for
 * the HttpClientHandler, optionally with the service provider, and returns the builder so calls
 * can chain.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Net.Http;

namespace TALMEVIO.PersonalPrint.Service.Http
{
    public interface IHttpClientHandlerBuilder
    {
        IHttpClientBuilder ClientBuilder { get; }
        IHttpClientHandlerBuilder ConfigureHandler(Action<HttpClientHandler> action);
        IHttpClientHandlerBuilder ConfigureHandler(Action<HttpClientHandler, IServiceProvider> action);
    }
}
