/*
 * Configures SignalR-style HTTP connection options so that both transports verify the system
 * service certificate through the custom validators. The HTTP handler and the WebSocket options
 * each get their own callback, because the two transports validate certificates through separate
 * hooks. A debug log records the certificate path read from configuration before anything is
 * wired.
 */
using System.Net.Http;
using System.Net.Security;
using System.Net.WebSockets;
using TALMEVIO.PersonalPrint.Service.Areas.User.Cryptography;
using TALMEVIO.PersonalPrint.Service.Extensions;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.Extensions.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

internal static class HttpConnectionOptionsExtensions
{
    internal static HttpConnectionOptions AddSystemServiceCertificateTrust(this HttpConnectionOptions options, IConfiguration configuration)
    {
        Serilog.Log.ForContext(typeof(HttpConnectionOptionsExtensions))
            .ForContext("path", configuration.GetSystemServicePublicCertificatePath())
            .Debug("Using custom system service certificate validation");
        
        // Only a handler that is an HttpClientHandler gets the callback; any other handler type
        // passes through unchanged with default validation.
        options.HttpMessageHandlerFactory = handler =>
        {
            if (handler is HttpClientHandler httpHandler)
            {
                httpHandler.ServerCertificateCustomValidationCallback = SystemServiceCertificateValidationHelper.BuildCustomServiceCertificateValidation(configuration);
            }
            return handler;
        };
        // WebSocket connections bypass the HTTP handler, so they need this separate callback.
        options.WebSocketConfiguration = socketOptions =>
        {
            socketOptions.RemoteCertificateValidationCallback = SystemServiceCertificateValidationHelper.BuildCustomWebSocketCertificateValidation(configuration);
        };
        return options;
    }
}
