/*
 * Runs an interactive OIDC login through the system browser and a local loopback listener,
 * returning IdentityModel's LoginResult. The simple overload builds client and loopback options
 * from plain arguments and forwards to the full overload. That overload attaches a SystemBrowser,
 * derives the redirect URI from the loopback options and passes extra front-channel parameters to
 * OidcClient.LoginAsync.
 */
using IdentityModel.OidcClient;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;


namespace TALMEVIO.OIDC
{
    public class OidcLogin
    {
        public static async Task<LoginResult> LoginAsync(string uri, string clientId, string clientSecret, string[] scopes, IEnumerable<KeyValuePair<string, string>> parameters, Func<Stream, int, Task>? streamResponse = null, string? wwwroot = null, int? port = null, ILoggerFactory? loggerFactory = null)
        {
            // Scopes are joined with single spaces, e.g. openid and profile give "openid profile";
            // an empty array gives an empty string.
            var clientOptions = new OidcClientOptions
            {
                Authority = uri,
                ClientId = clientId,
                ClientSecret = clientSecret,
                Scope = string.Join(" ", scopes),
            };

            if (loggerFactory != null)
            {
                clientOptions.LoggerFactory = loggerFactory;
            }
            var loopbackHttpOptions = new LoopbackHttpOptions
            {
                ResponseGenerator = streamResponse,
                WebRoot = wwwroot,
                Port = port,
            };

            return await LoginAsync(clientOptions, loopbackHttpOptions, parameters, null);
        }

        public static async Task<LoginResult> LoginAsync(OidcClientOptions clientOptions, LoopbackHttpOptions loopbackHttpOptions, IEnumerable<KeyValuePair<string, string>> parameters, OidcLoginEvents? events = null)
        {
            var loggerFactory = clientOptions.LoggerFactory ?? new LoggerFactory();

            // SystemBrowser must be built before GetUri runs: its constructor fills in a missing
            // port, and GetUri throws while Port is null.
            clientOptions.Browser = new SystemBrowser(loopbackHttpOptions, clientOptions.LoggerFactory, events);
            clientOptions.RedirectUri = loopbackHttpOptions.GetUri();

            var client = new OidcClient(clientOptions);
            var logger = loggerFactory.CreateLogger<OidcLogin>();

            using var logScope = logger.BeginScope(new Dictionary<string, string>
            {
                { "authority", clientOptions.Authority },
                { "clientId", clientOptions.ClientId },
                { "redirectUri", clientOptions.RedirectUri },
                { "scopes", clientOptions.Scope },
            });

            logger.LogDebug("Initiating OIDC login via external browser");
            
            var loginParameters = new LoginRequest
            {
                FrontChannelExtraParameters = new (parameters)
            };

            return await client.LoginAsync(loginParameters);
        }
    }
}
