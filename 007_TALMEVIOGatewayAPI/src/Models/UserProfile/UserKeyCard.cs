using System;
using System.ComponentModel.DataAnnotations;
using TALMEVIO.Gateway.API.Validation;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents a user's key card.
    /// </summary>
    public class UserKeyCard
    {
        /// <summary>
        /// ID number of the card
        /// </summary>
        [GuidString]
        public string CardId { get; set; }

        /// <summary>
        /// The card's UID
        /// </summary>
        [Unrestricted(reason: "There are no constraints on the value of Card")]
        public string Card { get; set; }

        /// <summary>
        /// Flag that indicates whether the value of the card is concealed by the system.
        /// </summary>
        public bool IsRedacted { get; set; }

        /// <summary>
        /// When the card was enrolled
        /// </summary>
        public DateTime EnrollmentTime { get; set; }

        /// <summary>
        /// When the card's enrollment expires.
        /// </summary>
        public DateTime? Expiration { get; set; }
    }
}
