using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents a user's delegates' configuration
    /// </summary>
    public class UserDelegateProfile
    {
        /// <summary>
        /// Defaults for the UserDelegateProfile object
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Whether or not usage of delegates are allowed
            /// </summary>
            public const bool IsAllowed = true;

            /// <summary>
            /// Default setting for whether delegates will or will not parse the proxy
            /// string specified in the print or scan job.  This setting can be overridden
            /// on a per-job basis by including a '/parse' or '/noparse' modifier to the
            /// username provided to the printer.
            /// </summary>
            public const UserDelegateMode DelegateMode = UserDelegateMode.Never;

            /// <summary>
            /// Default expiration mode for the delegate profile's time duration.
            /// </summary>
            public const UserDelegateExpirationMode ExpirationMode = UserDelegateExpirationMode.DoesNotExpire;

            /// <summary>
            /// Default duration expiration time duration, "Day"
            /// </summary>
            public const UserDelegateExpirationDurationType ExpirationDurationType = UserDelegateExpirationDurationType.Day;

            /// <summary>
            /// Default day-based delegation expiration duration value
            /// </summary>
            public const int ExpirationDuration = 7;
        }

        /// <summary>
        /// Whether or not usage of delegates are allowed
        /// </summary>
        public bool IsAllowed { get; set; } = true;

        /// <summary>
        /// Default setting for whether delegates will or will not parse the proxy
        /// string specified in the print or scan job.  This setting can be overridden
        /// on a per-job basis by including a '/parse' or '/noparse' modifier to the
        /// username provided to the printer.
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public UserDelegateMode DelegateMode { get; set; }

        /// <summary>
        /// Expiration mode for the delegate profile's time duration.
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public UserDelegateExpirationMode ExpirationMode { get; set; }

        /// <summary>
        /// Time duration expiration mode.
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public UserDelegateExpirationDurationType ExpirationDurationType { get; set; }

        /// <summary>
        /// If duration expiration mode is set to day-based, this is the number of days.
        /// </summary>
        public int ExpirationDuration { get; set; } = 7;
    }
}
