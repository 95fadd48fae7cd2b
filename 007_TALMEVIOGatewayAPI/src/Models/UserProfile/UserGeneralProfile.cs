using System.ComponentModel.DataAnnotations;
using TALMEVIO.Util.Validation;
using HashTable = System.Collections.Generic.Dictionary<string, string>;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents a user's general profile
    /// </summary>
    public class UserGeneralProfile
    {
        /// <summary>
        /// Defaults for the UserGeneralProfile object
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Default language of the user
            /// </summary>
            public const string Language = "";

            /// <summary>
            /// Default date format, "YYYY/MM/DD"
            /// </summary>
            public const string DateFormat = SupportedDateFormats.DefaultValue;

            /// <summary>
            /// Default date format delimiter, "/"
            /// </summary>
            public const string DateDelimiter = SupportedDateDelimiter.DefaultValue;
        }

        /// <summary>
        /// Maximum job count when "browsing" e.g. showing users which jobs they can print
        /// </summary>
        public int BrowseLimit { get; set; }

        /// <summary>
        /// Language of the user
        /// </summary>
        [CaseInsensitive]
        [IetfLanguageTag]
        public string Language { get; set; } = Defaults.Language;

        /// <summary>
        /// Date format. One of the supported date formats.
        /// </summary>
        [CaseInsensitive]
        [DateFormat]
        public string DateFormat { get; set; } = Defaults.DateFormat;

        /// <summary>
        /// Date format delimiter.
        /// </summary>
        [CaseInsensitive]
        [DateDelimiter]
        public string DateDelimiter { get; set; } = Defaults.DateDelimiter;
    }
}
