/*
 * Plain data holder for a pending card enrollment, with no logic of its own.
 */
using System;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Information about a pending card enrollment
    /// </summary>
    public class PendingUserCard
    {
        public string Id { get; set; }
        public string Card { get; set; }
        public DateTime Initiation { get; set; }
        public DateTime EnrollmentExpiration { get; set; }
        /// <summary>
        /// Nullable, unlike the enrollment expiration, so a card may have no expiry.
        /// </summary>
        public DateTime? CardExpiration { get; set; }
        public string Email { get; set; }
        public string EnrollmentCode { get; set; }
    }
}
