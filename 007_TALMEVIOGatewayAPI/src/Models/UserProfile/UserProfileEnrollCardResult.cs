using System;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents the result of a call to enroll a key card
    /// </summary>
    public class UserProfileEnrollCardResult
    {
        /// <summary>
        /// Card Id
        /// </summary>
        public string Card { get; set; }

        /// <summary>
        /// Card Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Card Expiration
        /// </summary>
        public DateTime? Expiration { get; set; }
    }
}
