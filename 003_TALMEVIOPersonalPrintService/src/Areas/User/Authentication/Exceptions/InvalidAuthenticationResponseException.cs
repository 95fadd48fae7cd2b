/*
 * Authentication error for credentials that failed validation. It always uses the same fixed
 * message, optionally wrapping the underlying exception, and only this assembly can construct it.
 */
using System;
using System.Security.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication.Exceptions
{
    public class InvalidAuthenticationResponseException
        : AuthenticationException
    {
        const string Msg = "Failed to validate the provided credentials for the user.";

        internal InvalidAuthenticationResponseException()
            : base(Msg)
        {
        }

        internal InvalidAuthenticationResponseException(Exception innerException)
            : base(Msg, innerException)
        {
        }
    }
}
