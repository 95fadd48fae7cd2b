/*
 * Authentication error carrying a caller-supplied message; its constructor is internal, so only
 * this assembly can create it.
 */
using System.Security.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication.Exceptions
{
    public class InvalidAuthenticationOperationException
        : AuthenticationException
    {
        internal InvalidAuthenticationOperationException(string message)
            : base(message)
        {
        }
    }
}
