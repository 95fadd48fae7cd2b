/*
 * Turns an HttpRequestException from a remote authentication call into an AuthenticationException,
 * chosen by the type of its inner exception.
 */
using System.Net.Sockets;
using System.Security.Authentication;
using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication.Exceptions
{
    internal static class AuthenticationExceptionHelpers
    {
        public static AuthenticationException HandleHttpRequestExceptions(HttpRequestException exception)
        {
            // TLS validation failures and socket errors get dedicated types. Any other inner
            // exception, or none, falls through to UnhandledAuthenticationException. Each result
            // wraps the original exception.
            return exception.InnerException switch
            {
                HttpRequestTlsValidationException => new RemoteAuthenticationTlsValidationException(exception),
                SocketException => new RemoteAuthenticationConnectivityException(exception),
                _ => new UnhandledAuthenticationException(exception)
            };
        }
    }
}
