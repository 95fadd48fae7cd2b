using System;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Specifies the mode of expiration for the delegated entry.
    /// </summary>
    public enum UserDelegateExpirationMode
    {
        /// <summary>
        /// Delegate such that it never expires.
        /// </summary>
        DoesNotExpire = 0,

        /// <summary>
        /// Expire in specific amount of time.
        /// </summary>
        Expires = 1
    }
}
