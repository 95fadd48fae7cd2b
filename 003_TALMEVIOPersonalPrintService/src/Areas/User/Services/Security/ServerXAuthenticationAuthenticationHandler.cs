/*
 * Authenticates users against a ServerX endpoint in one of two ways: a SOAP logon with a username
 * and password, or single sign-on that obtains a session id without credentials. Both paths first
 * look up the endpoint URI, open a log scope for it, and fail early when the URI is null. Each
 * path then reports progress to the caller's context before and after the remote call. On success
 * both paths build the same kind of claims ticket from a login ID, a language and a session id.
 * Any exception is turned into an authentication failure by one shared mapping helper. Logoff does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Claims;
using System.Threading.Tasks;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication.Exceptions;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.VPSX.Exceptions;
using TALMEVIO.VPSX.SOAP;
using Microsoft.AspNetCore.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security
{
    /// <summary>
    /// Handles ServerX logon.
    /// </summary>
    internal class ServerXAuthenticationAuthenticationHandler : ICredentialAuthenticationHandler, ILogoffAuthenticationHandler, ISingleSignOnAuthenticationHandler
    {
        private readonly IDefaultRemoteLoginIdProvider _defaultRemoteLoginIdProvider;
        private readonly ILogger<ServerXAuthenticationAuthenticationHandler> _logger;
        private readonly ISoapClient _soapClient;
        private readonly IServerXSingleSignOn _sso;
        private readonly IVpsxUriProvider _vpsxUriProvider;

        /// <summary>
        /// Constructor
        /// </summary>
        public ServerXAuthenticationAuthenticationHandler(
            ISoapClient soapClient,
            IVpsxUriProvider vpsxUriProvider,
            IDefaultRemoteLoginIdProvider defaultRemoteLoginIdProvider,
            IServerXSingleSignOn sso,
            ILogger<ServerXAuthenticationAuthenticationHandler> logger)
        {
            _soapClient = soapClient ?? throw new ArgumentNullException(nameof(soapClient));
            _vpsxUriProvider = vpsxUriProvider ?? throw new ArgumentNullException(nameof(vpsxUriProvider));
            _defaultRemoteLoginIdProvider = defaultRemoteLoginIdProvider ?? throw new ArgumentNullException(nameof(defaultRemoteLoginIdProvider));
            _sso = sso ?? throw new ArgumentNullException(nameof(sso));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <inheritdoc />
        public async Task<AuthenticateResult> AuthenticateAsync(UserAuthenticationContext context, string username, string password, string language)
        {
            var uri = await _vpsxUriProvider.GetUriAsync();

            // The scope covers the rest of the method, so every log entry below carries the
            // authority property, including on the null-URI path.
            using var logScope = _logger.WithProperty("authority", uri)
                .BeginScope();

            if (uri == null)
            {
                return AuthenticateResult.Fail(
                    "Failed to perform ServerX authentication due to the ServerX uri not being properly specified.");
            }

            try
            {
                await context.UpdateProgressAsync(AuthenticationProgress.ValidatingCredentials);
                _logger.LogDebug("Submitting logon request");

                // The session id placed in the ticket is read from the SOAP client only after this
                // call returns, so the logon must finish first. Any exception it raises goes to
                // Failure.
                await _soapClient.LogonAsync(uri, username, password);

                await context.UpdateProgressAsync(AuthenticationProgress.ProcessingResponse);
                
                return AuthenticateResult.Success(GenerateTicket(
                    username,
                    language,
                    _soapClient.SessionId));
            }
            catch (Exception ex)
            {
                return Failure(ex);
            }
        }

        /// <inheritdoc />
        public Task LogoffAsync() => Task.CompletedTask;

        /// <inheritdoc />
        public string Issuer => "TALMEVIO/ServerX";

        /// <inheritdoc />
        public string DisplayName => "ServerX";

        /// <inheritdoc />
        public AuthenticationMethod Method => AuthenticationMethod.ServerX;

        /// <inheritdoc />
        public async Task<AuthenticateResult> AttemptSingleSignOnAsync(UserAuthenticationContext context)
        {
            var uri = await _vpsxUriProvider.GetUriAsync();

            using var logContext = _logger.WithProperty("authority", uri)
                .BeginScope();

            if (uri == null)
            {
                return AuthenticateResult.Fail(
                    "Failed to perform ServerX single-sign-on due to the ServerX uri not being properly specified.");
            }

            try
            {
                await context.UpdateProgressAsync(AuthenticationProgress.AttemptingSso);
                // A null or empty session id means single sign-on yielded no session. It is
                // reported as invalid credentials rather than through the exception mapping.
                var sid = await _sso.AttemptAsync(uri);
                if (string.IsNullOrEmpty(sid))
                {
                    return AuthenticateResult.Fail(new InvalidCredentialException());
                }
                
                await context.UpdateProgressAsync(AuthenticationProgress.ProcessingResponse);
                // Single sign-on has no typed username, so the login ID comes from the default
                // remote login-ID provider and the language comes from the current UI culture.
                var defaultUser = await _defaultRemoteLoginIdProvider.GetDefaultRemoteLoginIdAsync();
                return AuthenticateResult.Success(GenerateTicket(
                    defaultUser,
                    CultureInfo.CurrentUICulture.Name,
                    sid));
            }
            catch (Exception ex)
            {
                return Failure(ex);
            }
        }

        /// <summary>
        /// Puts the same user value into both the distinguished-name claim and the login-ID claim.
        /// Issuer is passed as the identity's authentication type, not as each claim's issuer.
        /// </summary>
        private AuthenticationTicket GenerateTicket(string user, string language, string sid)
        {
            var identity = new ClaimsIdentity(
                new List<Claim>
                {
                    new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/x500distinguishedname", user),
                    new Claim("http://www.talmevio.com/schema/claims/loginid", user),
                    new Claim("http://www.talmevio.com/schema/claims/language", language),
                    new Claim("http://www.talmevio.com/schema/claims/sid", sid),
                },
                Issuer);


            var principal = new ClaimsPrincipal(identity);
            // The ticket's scheme name is the enum member name of Method, for example "ServerX".
            return new AuthenticationTicket(principal, Method.ToString());
        }

        /// <summary>
        /// Maps exceptions by type, checking the cases in order. Logon errors become
        /// invalid-credential failures that keep the message. HTTP request errors are converted by
        /// a shared helper. Security negotiation errors whose message mentions SSL or TLS, in any
        /// case, become TLS validation failures. Everything else is wrapped as unhandled.
        /// </summary>
        private static AuthenticateResult Failure(Exception exception)
        {
            AuthenticationException failureException = exception switch
            {
                LogonException logonEx => new InvalidCredentialException(logonEx.Message, logonEx),
                HttpRequestException httpRequestEx => AuthenticationExceptionHelpers.HandleHttpRequestExceptions(
                    httpRequestEx),
                System.ServiceModel.Security.SecurityNegotiationException securityNegotiationException when
                    securityNegotiationException.Message.Contains("SSL", StringComparison.OrdinalIgnoreCase) ||
                    securityNegotiationException.Message.Contains("TLS", StringComparison.OrdinalIgnoreCase) =>
                    new RemoteAuthenticationTlsValidationException(exception),
                _ => new UnhandledAuthenticationException(exception)
            };

            return AuthenticateResult.Fail(failureException);
        }
    }
}
