using System.ComponentModel.DataAnnotations.Schema;
using TALMEVIO.Gateway.API.Models.Limits;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents a user's scan profile
    /// </summary>
    public class UserScanProfile
    {
        /// <summary>
        /// Defaults for the UserScanProfile object
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Default format to use when publishing scans, "pdf"
            /// </summary>
            public const string DefaultFormat = "pdf";

            /// <summary>
            /// Default destination folder identifier to use, none
            /// </summary>
            public const string DefaultFolder = null;

            /// <summary>
            /// Default scan destination type, "email"
            /// </summary>
            public const string DefaultScanDestination = UserAddressBookEntryDestination.EmailType;

            /// <summary>
            /// Default scabning destinations
            /// </summary>
            public static readonly string[] DefaultScanDestinations = UserAddressBookEntryDestination.SupportedTypes;
        }

        /// <summary>
        /// Default format of the scanned file type, e.g. PDF
        /// </summary>
        public string DefaultFormat { get; set; } = Defaults.DefaultFormat;

        /// <summary>
        /// Default destination folder identifier for the scans
        /// </summary>
        public string DefaultFolder { get; set; }

        /// <summary>
        /// Limit information for destinations that the user can scan to.
        /// </summary>
        [NotMapped]
        public StringChoiceValueLimits DestinationLimits { get; set; } = new(UserScanProfile.Defaults.DefaultScanDestinations)
        {
            DefaultValue = Defaults.DefaultScanDestination,
        };
    }
}
