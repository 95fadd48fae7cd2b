using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace TALMEVIO.Gateway.API.Models.UserProfile
{
    /// <summary>
    /// Defines a supported date delimiter.
    /// </summary>
    public class DateDelimiter
    {
        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="value">Delimiter value.</param>
        public DateDelimiter(string value)
        {
            Value = value;
        }

        /// <summary>
        /// Value of the delimiter.
        /// </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// Attribute that requires that a property be set to a supported date delimiter.  Place this attribute on that property.
    /// </summary>
    public class DateDelimiterAttribute : ValidationAttribute
    {
        /// <inheritdoc/>
        public override bool IsValid(object value)
        {
            // A value that is not a string becomes null through the "as" cast, and null passes as
            // valid.
            return DateDelimiterValidation.IsValid(value as string);
        }
    }

    /// <summary>
    /// Provides methods for checking whether a value is a supported date delimiter.
    /// </summary>
    public static class DateDelimiterValidation
    {
        /// <summary>
        /// Check whether this string value matches a supported date delimiter value.
        /// </summary>
        /// <param name="valueToCheck">Value to check.</param>
        /// <returns>Returns true if the value matches a supported date delimiter value.</returns>
        public static bool IsValid(string valueToCheck)
        {
            // Null and empty mean no delimiter was chosen, and they are accepted.
            if (string.IsNullOrEmpty(valueToCheck))
                return true;

            // The match is ordinal and case-sensitive against the shared list, so adding entries
            // to that list widens what is accepted.
            var fmt = SupportedDateDelimiter.Delimiters.FirstOrDefault(d => d.Value == valueToCheck);

            return fmt?.Value == valueToCheck;
        }
    }

    /// <summary>
    /// List of supported date delimiters.
    /// </summary>
    public static class SupportedDateDelimiter
    {
        /// <summary>
        /// Default date delimiter value.
        /// </summary>
        public const string DefaultValue = DateFormat.BaseDelimiter;

        /// <summary>
        /// List of the <see cref="DateDelimiter"/> object supported by the login service.
        /// </summary>
        public static List<DateDelimiter> Delimiters = new()
        {
            new DateDelimiter(DateFormat.BaseDelimiter),
            new DateDelimiter("-"),
            new DateDelimiter("."),
            new DateDelimiter(" "),
        };
    }
}
