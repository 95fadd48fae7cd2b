/*
 * Catch-all authentication error whose message appends the inner exception's message, so a null
 * innerException throws while the message is built.
 */
using System;
using System.Security.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication.Exceptions
{
    public class UnhandledAuthenticationException
        : AuthenticationException
    {
        internal UnhandledAuthenticationException(Exception innerException)
            : base($"Failed to perform the authentication request: {innerException.Message}", innerException)
        {
        }
    }
}
