/*
 * Authentication error raised when the remote authentication service cannot be reached, with a
 * fixed message and the underlying failure kept as the inner exception.
 */
using System;
using System.Security.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication.Exceptions
{
    public class RemoteAuthenticationConnectivityException
        : AuthenticationException
    {
        internal RemoteAuthenticationConnectivityException(Exception innerException)
            : base("Failed to connect to the remote authentication service due to a connectivity issue.", innerException)
        {
        }
    }
}
