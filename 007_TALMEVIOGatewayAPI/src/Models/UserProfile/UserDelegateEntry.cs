using System;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents a delegate's entry.
    /// </summary>
    public class UserDelegateEntry
    {
        /// <summary>
        /// ID of this entry
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// User ID for this delegate and their proxy settings
        /// </summary>
        [CaseInsensitive]
        public string Identifier { get; set; }

        /// <summary>
        /// Display Name for this user
        /// </summary>
        [CaseInsensitive]
        public string DisplayName { get; set; }

        /// <summary>
        /// Email addresss for this delegate
        /// </summary>
        [CaseInsensitive]
        public string Email { get; set; }

        /// <summary>
        /// Date/time that this delegate expires
        /// </summary>
        public DateTimeOffset? Expiration { get; set; }

        /// <summary>
        /// Describes the record as referring to an individual or to a group, "user" or "group"
        /// </summary>
        public string EntryType { get; set; } = "user";
    }
}
