namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// <para>
    /// Describes a named delivery destination in a user's Address Book profile.
    /// Each Destination holds information about a specific type of destination.
    /// Currently supported entries are:
    /// </para>
    /// <list type="bullet">
    ///    <item>
    ///       <term>email</term>
    ///       <description>Name of an email address.</description>
    ///    </item>
    /// </list>
    /// </summary>
    public class UserAddressBookEntryDestination
    {
        /// <summary>
        /// Supported destination type, "email"
        /// </summary>
        public const string EmailType = "email";

        /// <summary>
        /// Supported destination type, "folder"
        /// </summary>
        public const string FolderType = "folder";

        /// <summary>
        /// Supported destination type, "fax"
        /// </summary>
        public const string FaxType = "fax";

        /// <summary>
        /// Supported destination type, "box"
        /// </summary>
        public const string BoxType = "box";

        /// <summary>
        /// Set of supported types
        /// </summary>
        public static readonly string[] SupportedTypes = { EmailType, FolderType, FaxType, BoxType };

        /// <summary>
        /// ID of this entry.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Type of this destination, e.g. email or folder
        /// </summary>
        [CaseInsensitive]
        public string DestinationType { get; set; }

        /// <summary>
        /// Specifics of this destination
        /// </summary>
        [CaseInsensitive]
        public string Destination { get; set; }

        /// <summary>
        /// Extra data used by specific types of destinations, e.g. Folder Type may include a password field
        /// </summary>
        [CaseInsensitive]
        public string ExtraData { get; set; }
    }
}
