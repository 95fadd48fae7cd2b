/*
 * Authentication error for a failed SSL/TLS certificate validation when contacting the remote
 * authentication service; the fixed message is paired with the underlying exception.
 */
using System;
using System.Security.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication.Exceptions
{
    public class RemoteAuthenticationTlsValidationException
        : AuthenticationException
    {
        internal RemoteAuthenticationTlsValidationException(Exception innerException)
            : base("Failed to connect to the remote authentication service due to a failure in the SSL/TLS certificate validation.", innerException)
        {
        }
    }
}
