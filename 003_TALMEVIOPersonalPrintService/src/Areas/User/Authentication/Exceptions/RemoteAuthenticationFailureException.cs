/*
 * Authentication error for failures reported by the remote authentication service itself. It uses
 * one fixed message with or without an inner exception, and only this assembly can construct it.
 */
using System;
using System.Security.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication.Exceptions
{
    public class RemoteAuthenticationFailureException
        : AuthenticationException
    {
        const string Msg = "Failed to perform an authentication attempt due to errors reported by the remote authentication service.";

        internal RemoteAuthenticationFailureException()
            : base(Msg)
        {
        }

        internal RemoteAuthenticationFailureException(Exception innerException)
            : base(Msg, innerException)
        {
        }
    }
}
