using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Represents information about a supported language that will be stored in the user profile.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// Initializes the object.
        /// </summary>
        /// <param name="value">Value of the supported language.</param>
        /// <param name="text">Text for display.</param>
        public Language(string value, string text)
        {
            Value = value;
            Text = text;
        }

        /// <summary>
        /// The value of the language.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// The displayable text for the language.  Can be used in drop-down lists.
        /// </summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// Respresents languages supported by MyQ, and provides static arrays of the supported values.
    /// </summary>
    public class SupportedLanguages
    {
        /// <summary>
        /// This string value represents the option that tells the system to use browser settings to determine language.
        /// </summary>
        public const string AutomaticValue = "Automatic";

        /// <summary>
        /// This string text represents the option that tells the system to use browser settings to determine language.
        /// </summary>
        public const string AutomaticText = "Automatic";

        /// <summary>
        /// This string is used when no specific language is provided to the central gateway, and means that
        /// user profile data should stay in system default / English.
        /// </summary>
        public const string DefaultValue = "";

        /// <summary>
        /// Original supported languages
        /// </summary>
        public static readonly List<Language> OriginalLanguages = new()
        {
            new Language(AutomaticValue, AutomaticText),
            new Language("en-US", "English (United States)"),
            new Language("en-GB", "English (United Kingdom)"),
            new Language("de", "German"),
            new Language("ru", "Russian"),
            new Language("it", "Italian"),
            new Language("fr", "French"),
            new Language("es", "Spanish"),
        };

        /// <summary>
        /// List of the <see cref="Language"/> objects representing all supported languages.
        /// </summary>
        public static readonly List<Language> Languages = OriginalLanguages.Concat(new[]
        {
            new Language("ca", "Catalan"),
            new Language("cs", "Czech"),
            new Language("da", "Danish"),
            new Language("el", "Greek"),
            new Language("fi", "Finnish"),
            new Language("hu", "Hungarian"),
            new Language("ja", "Japanese"),
            new Language("ko", "Korean"),
            new Language("nl", "Dutch"),
            new Language("nb", "Norwegian"),
            new Language("pl", "Polish"),
            new Language("pt", "Portuguese"),
            new Language("ro", "Romanian"),
            new Language("sv", "Swedish"),
            new Language("tr", "Turkish"),
            new Language("zh-CN", "Chinese (Simplified)"),
            new Language("zh-TW", "Chinese (Traditional)"),
        }).ToList();
    }
}
