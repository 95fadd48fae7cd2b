using System;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents a user code.
    /// </summary>
    public class UserCode
    {
        /// <summary>
        /// The ID of this guid
        /// </summary>
        public string CodeId { get; set; }

        /// <summary>
        /// The user code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Flag that indicates whether the code's actual valus is concealed
        /// </summary>
        public bool IsRedacted { get; set; }

        /// <summary>
        /// Date/time when the code will expire
        /// </summary>
        public DateTime? ExpirationTime { get; set; }
    }
}
