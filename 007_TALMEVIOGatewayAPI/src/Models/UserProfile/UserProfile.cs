using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using HashTable = System.Collections.Generic.Dictionary<string, string>;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents a user's personal settings
    /// </summary>
    public class UserProfile
    {
        /// <summary>
        /// Represents a user's proxies
        /// </summary>
        public ICollection<UserDelegateEntry> Delegates { get; set; } = new List<UserDelegateEntry>();

        /// <summary>
        /// Represents a user's address book parameters
        /// </summary>
        public ICollection<UserAddressBookEntry> AddressBookEntries { get; set; } = new List<UserAddressBookEntry>();

        /// <summary>
        /// Represents a user's general settings
        /// </summary>
        public UserGeneralProfile General { get; set; }

        /// <summary>
        /// Represents a user's print settings
        /// </summary>
        public UserPrintProfile Print { get; set; }

        /// <summary>
        /// Represents a user's delegate settings
        /// </summary>
        public UserDelegateProfile Delegate { get; set; }

        /// <summary>
        /// Represents a user's scanning settings
        /// </summary>
        public UserScanProfile Scan { get; set; }

        /// <summary>
        /// Represents a user's masking settings
        /// </summary>
        public UserMaskingProfile Masking { get; set; }

        /// <summary>
        /// Whether or not the user should be able to view SecurePrint settings.
        /// </summary>
        [NotMapped]
        public bool ShowSecurePrint { get; set; } = true;

        /// <summary>
        /// Whether or not the user is allowed to see proxies.
        /// </summary>
        [NotMapped]
        public bool ShowDelegates { get; set; } = true;

        /// <summary>
        /// Whether the user sees the SecureScan tab
        /// </summary>
        [NotMapped]
        public bool ShowSecureScan { get; set; } = true;

        /// <summary>
        /// Whether the user sees the SecureScan Address Book tab
        /// </summary>
        [NotMapped]
        public bool ShowAddressBook { get; set; } = true;

        /// <summary>
        /// Whether the user see the SecureScan integration apps
        /// </summary>
        [NotMapped]
        public bool ShowAppIntegrations { get; set; } = true;

        /// <summary>
        /// The user's code value, if it is available.
        /// </summary>
        [JsonIgnore]
        public string Code { get; set; }

        /// <summary>
        /// The user's code hash value, if it is available.
        /// </summary>
        [JsonIgnore]
        public string CodeHash { get; set; }
    }
}
