using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace TALMEVIO.PersonalPrint.Service.Http
{
    /// <summary>
    /// Makes the primary handler of a client an <see cref="HttpClientHandler"/> and applies every
    /// configured action to it, in the order they were added, each time the factory creates one.
    /// </summary>
    public class HttpClientHandlerBuilder : IHttpClientHandlerBuilder
    {
        private readonly List<Action<HttpClientHandler, IServiceProvider>> _actions = new();

        public HttpClientHandlerBuilder(IHttpClientBuilder clientBuilder)
        {
            ClientBuilder = clientBuilder ?? throw new ArgumentNullException(nameof(clientBuilder));
            ClientBuilder.ConfigurePrimaryHttpMessageHandler(CreateHandler);
        }

        public IHttpClientBuilder ClientBuilder { get; }

        public IHttpClientHandlerBuilder ConfigureHandler(Action<HttpClientHandler> action)
        {
            ArgumentNullException.ThrowIfNull(action);
            _actions.Add((handler, _) => action(handler));
            return this;
        }

        public IHttpClientHandlerBuilder ConfigureHandler(Action<HttpClientHandler, IServiceProvider> action)
        {
            ArgumentNullException.ThrowIfNull(action);
            _actions.Add(action);
            return this;
        }

        private HttpClientHandler CreateHandler(IServiceProvider serviceProvider)
        {
            var handler = new HttpClientHandler();
            foreach (var action in _actions)
            {
                action(handler, serviceProvider);
            }

            return handler;
        }
    }
}
