using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// <para>
    /// Describes a single physical Address Book entry.  Any given entry
    /// can have multiple destinations associated with it, e.g. a single AB entry
    /// for a named person could have both an email address and a fax number.
    /// </para>
    /// </summary>
    public class UserAddressBookEntry
    {
        /// <summary>
        /// <para>
        /// Unique ID for this address book entry.
        /// </para>
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// <para>
        /// The name for the contact, e.g. "John Doe"
        /// </para>
        /// </summary>
        [CaseInsensitive]
        public string Name { get; set; }

        /// <summary>
        /// <para>
        /// A collection of destination objects associated with this
        /// address book entry.
        /// </para>
        /// </summary>
        public virtual ICollection<UserAddressBookEntryDestination> Destinations { get; set; } = new List<UserAddressBookEntryDestination>();
    }
}
